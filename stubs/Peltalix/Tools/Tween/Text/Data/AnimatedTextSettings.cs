// Replacement of the maker's Peltalix.Tools.Tween.Text.Data: the settings a floating text starts from.
using System;
using UnityEngine;

namespace Peltalix.Tools.Tween.Text.Data
{
    [Serializable]
    public struct AnimatedTextSettings
    {
        public float Size;
    }

    public class DefaultAnimatedTextSettings : ScriptableObject
    {
        public AnimatedTextSettings AnimatedTextSettings;
    }
}

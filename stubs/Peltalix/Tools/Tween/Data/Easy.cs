// Replacement of the maker's Peltalix.Tools.Tween.Data: the easing curves the callers name.
using System;
using UnityEngine;

namespace Peltalix.Tools.Tween.Data
{
    public enum Easy
    {
        Linear,
        SineOut,
        SineInOut,
        OutCubic,
        OutExpo,
        OutFlash,
        SpringOut,
    }

    public static class EasyCurves
    {
        /// <summary>
        /// Maps a share of the duration (0..1) to a share of the change; SpringOut overshoots before settling.
        /// </summary>
        public static float Evaluate(this Easy easy, float t) => easy switch
        {
            Easy.SineOut => Mathf.Sin(t * Mathf.PI / 2),
            Easy.SineInOut => -(Mathf.Cos(Mathf.PI * t) - 1) / 2,
            Easy.OutCubic => 1 - Mathf.Pow(1 - t, 3),
            Easy.OutExpo => t >= 1 ? 1 : 1 - Mathf.Pow(2, -10 * t),
            Easy.OutFlash => 1 - (1 - t) * (1 - t),
            Easy.SpringOut => 1 - Mathf.Cos(t * Mathf.PI * 2.5f) * Mathf.Pow(2, -8 * t),
            _ => t,
        };
    }
}

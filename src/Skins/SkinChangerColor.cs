/*
 * Tints the UI Graphic on the same GameObject with a ColorSkinData color: InitGraphic caches the
 * Graphic and ApplySkinInternal then sets its color.
 */
using Peltalix.BrickPuzzle.CodeBase.Skins.Base;
using Peltalix.BrickPuzzle.CodeBase.Skins.Data;
using UnityEngine;
using UnityEngine.UI;

namespace Peltalix.BrickPuzzle.CodeBase.Skins
{
    [RequireComponent(typeof(Graphic))]
    public class SkinChangerColor : BaseSkinChanger<ColorSkinData>
    {
        private Graphic _graphic;

        protected override void InitGraphic()
        {
            _graphic = GetComponent<Graphic>();
        }

        protected override void ApplySkinInternal(ColorSkinData skin)
        {
            // _graphic is assigned only in InitGraphic, so this needs InitGraphic to have run
            // first.
            _graphic.color = skin.Color;
        }
    }
}

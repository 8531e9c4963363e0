/*
 * Tints the SpriteRenderer on the same GameObject with a ColorSkinData color: InitGraphic caches
 * the renderer and ApplySkinInternal then sets its color.
 */
using Peltalix.BrickPuzzle.CodeBase.Skins.Base;
using Peltalix.BrickPuzzle.CodeBase.Skins.Data;
using UnityEngine;

namespace Peltalix.BrickPuzzle.CodeBase.Skins
{
    [RequireComponent(typeof(SpriteRenderer))]
    public class SkinChangerColorSpiteRenderer : BaseSkinChanger<ColorSkinData>
    {
        private SpriteRenderer _spriteRenderer;

        protected override void InitGraphic()
        {
            _spriteRenderer = GetComponent<SpriteRenderer>();
        }

        protected override void ApplySkinInternal(ColorSkinData skin)
        {
            // _spriteRenderer is assigned only in InitGraphic, so this needs InitGraphic to have
            // run first.
            _spriteRenderer.color = skin.Color;
        }
    }
}

/*
 * Swaps the sprite of the SpriteRenderer on the same GameObject: InitGraphic caches the renderer
 * and ApplySkinInternal assigns the SpriteSkinData sprite.
 */
using Peltalix.BrickPuzzle.CodeBase.Skins.Base;
using Peltalix.BrickPuzzle.CodeBase.Skins.Data;
using UnityEngine;

namespace Peltalix.BrickPuzzle.CodeBase.Skins
{
    [RequireComponent(typeof(SpriteRenderer))]
    public class SkinChangerSpriteRenderer : BaseSkinChanger<SpriteSkinData>
    {
        private SpriteRenderer _spriteRenderer;

        protected override void InitGraphic()
        {
            _spriteRenderer = GetComponent<SpriteRenderer>();
        }

        protected override void ApplySkinInternal(SpriteSkinData skin)
        {
            // _spriteRenderer is assigned only in InitGraphic, so this needs InitGraphic to have
            // run first.
            _spriteRenderer.sprite = skin.Sprite;
        }
    }
}

/*
 * Swaps the sprite of the UI Image on the same GameObject: InitGraphic caches the Image and
 * ApplySkinInternal assigns the SpriteSkinData sprite.
 */
using Peltalix.BrickPuzzle.CodeBase.Skins.Base;
using Peltalix.BrickPuzzle.CodeBase.Skins.Data;
using UnityEngine;
using UnityEngine.UI;

namespace Peltalix.BrickPuzzle.CodeBase.Skins
{
    [RequireComponent(typeof(Image))]
    public class SkinChangerImage : BaseSkinChanger<SpriteSkinData>
    {
        private Image _image;

        protected override void InitGraphic()
        {
            _image = GetComponent<Image>();
        }

        protected override void ApplySkinInternal(SpriteSkinData skin)
        {
            // _image is assigned only in InitGraphic, so this needs InitGraphic to have run first.
            _image.sprite = skin.Sprite;
        }
    }
}

/*
 * One complete skin: an Id plus one typed entry per visual element, each created with its SkinType
 * tag. SkinService finds entries by scanning these public fields for a matching tag, so the tag,
 * not the field name, decides what a lookup returns.
 */
using System;
using UnityEngine;

namespace Peltalix.BrickPuzzle.CodeBase.Skins.Data
{
    [Serializable]
    public class Skin
    {
        /// <summary>
        /// Compared with SkinRepository.SelectedSkin to pick the active skin.
        /// </summary>
        public string Id;

        [SerializeField] public SpriteSkinData Brick = new SpriteSkinData(SkinType.Brick);
        [SerializeField] public ColorSkinData ColorProgressBrick = new ColorSkinData(SkinType.ColorProgressBrick);
        [SerializeField] public SpriteSkinData EmptyBrick = new SpriteSkinData(SkinType.EmptyBrick);
        [SerializeField] public SpriteSkinData Place = new SpriteSkinData(SkinType.Place);
        [SerializeField] public SpriteSkinData Background = new SpriteSkinData(SkinType.Background);
        [SerializeField] public SpriteSkinData GameIcon = new SpriteSkinData(SkinType.GameIcon);
        [SerializeField] public SpriteSkinData MenuButton = new SpriteSkinData(SkinType.MenuButton);
        [SerializeField] public SpriteSkinData BackgroundTitleGameplay = new SpriteSkinData(SkinType.BackgroundTitleGameplay);
        [SerializeField] public SpriteSkinData ProgerssLineBackground = new SpriteSkinData(SkinType.ProgressLineBackground);
        [SerializeField] public ColorSkinData ProgerssLineColor = new ColorSkinData(SkinType.ProgressLineColor);
        [SerializeField] public SpriteSkinData ProgerssLineContent = new SpriteSkinData(SkinType.ProgressLineContent);
        [SerializeField] public SpriteSkinData BackgroundPopup = new SpriteSkinData(SkinType.BackgroundPopup);
        /// <summary>
        /// ScoreHandler reads this as a color entry with SkinType.FontsIconsColor for the combo
        /// label.
        /// </summary>
        [SerializeField] public ColorSkinData FontsIconColor = new ColorSkinData(SkinType.FontsIconsColor);
        /// <summary>
        /// Must stay a PairColorsSkinData: a lookup of this tag as another class throws.
        /// </summary>
        [SerializeField] public PairColorsSkinData DestroyBirckParticlesColor = new PairColorsSkinData(SkinType.DestroyBrickParticles);
        [SerializeField] public ColorSkinData BackgroundParticlesColor = new ColorSkinData(SkinType.BackgroundParticleColor);
    }
}

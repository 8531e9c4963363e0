/*
 * Skin slots with explicit values 0 to 14, so reordering members keeps each value the same. They
 * cover bricks, backgrounds, particle colors, icons, the menu button, popups and the progress line
 * visuals.
 */
namespace Peltalix.BrickPuzzle.CodeBase.Skins.Data
{
    public enum SkinType
    {
        Brick = 0,
        EmptyBrick = 1,
        Place = 2,
        Background = 3,
        DestroyBrickParticles = 4,
        BackgroundParticleColor= 5,
        GameIcon = 6,
        FontsIconsColor = 7,
        MenuButton = 8,
        BackgroundTitleGameplay = 9,
        ProgressLineBackground = 10,
        ProgressLineContent = 11,
        BackgroundPopup = 12,
        ProgressLineColor = 13,
        ColorProgressBrick = 14,
    }
}

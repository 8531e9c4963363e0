/*
 * Particle effect kinds with fixed numeric values: line destruction and background.
 */
namespace Peltalix.BrickPuzzle.CodeBase.Particles.Data
{
    public enum ParticleType
    {
        DestroyLine = 0,
        Background = 1,
    }
}

/*
 * Project-wide installer that registers save, skin, level, preference, particle, animated-text and
 * sound services, mostly from inspector-assigned assets. Right after registering, it resolves
 * ParticlesController and SkinService to spawn the background particle. PlayParticles must
 * therefore stay after the registrations it depends on.
 */
using Peltalix.BrickPuzzle.CodeBase.GameStates;
using Peltalix.BrickPuzzle.CodeBase.Levels;
using Peltalix.BrickPuzzle.CodeBase.Levels.Data;
using Peltalix.BrickPuzzle.CodeBase.Particles;
using Peltalix.BrickPuzzle.CodeBase.Particles.Data;
using Peltalix.BrickPuzzle.CodeBase.Skins;
using Peltalix.BrickPuzzle.CodeBase.Skins.Data;
using Peltalix.BrickPuzzle.CodeBase.Sounds;
using Peltalix.DI;
using Peltalix.Tools.Tween.Text;
using Peltalix.Tools.Tween.Text.Data;
using UnityEngine;

namespace Peltalix.BrickPuzzle.CodeBase.DI
{
    public class ProjectInstaller : MonoInstaller
    {
        [SerializeField] private SkinRepository _skinRepository = null;
        [SerializeField] private LevelsRepository _levelsRepository = null;
        [SerializeField] private ParticlesRepository _particlesRepository = null;
        [SerializeField] private AnimatedText _prefabText;
        [SerializeField] private DefaultAnimatedTextSettings _defaultAnimatedTextSettings;
        [SerializeField] private SoundManager _soundManager;

        public override void Register()
        {
            Container.Register<GlobalSavesService>();
            Container.Register<SkinRepository>(_skinRepository);
            Container.Register<SkinService>();
            Container.Register<LevelsRepository>(_levelsRepository);
            Container.Register<LevelService>();
            Container.Register<GameplayPreferencesModel>();
            Container.Register<ParticlesRepository>(_particlesRepository);
            Container.Register<ParticlesController>();
            // Constructed by hand because the spawner takes the text prefab as a constructor
            // argument.
            Container.Register
            (
                new AnimatedTextSpawner(_prefabText)
            );
            Container.Register<DefaultAnimatedTextSettings>(_defaultAnimatedTextSettings);
            // Registered under the serialized field's type, SoundManager.
            Container.Register(_soundManager);

            PlayParticles();
        }

        private void PlayParticles()
        {
            // Spawns the background particle at the origin and tints it with the colour of the
            // selected BackgroundParticleColor skin. It is parented to this installer's transform,
            // so it moves with this object and is destroyed along with it.
            var particleController = Container.Resolve<ParticlesController>();

            var skinService = Container.Resolve<SkinService>();
            var color = skinService.GetSelectedSkin<ColorSkinData>(SkinType.BackgroundParticleColor);
            particleController
            .SpawnParticle(ParticleType.Background, Vector3.zero, true)
            .SetStartColor(color.Color)
            .SetParent(transform);
        }
    }
}

/*
 * Gameplay-scene installer that fills the DI container in three groups, global, gameplay and
 * boosters, in that order. The container builds some types itself, while others are scene objects
 * assigned in the inspector and registered as ready instances. A scene object can be registered
 * under more than one key, so a consumer that asks for an interface and one that asks for the
 * concrete class get the same instance.
 */
using Peltalix.BrickPuzzle.CodeBase.Boosters;
using Peltalix.BrickPuzzle.CodeBase.Boosters.Data;
using Peltalix.BrickPuzzle.CodeBase.Boosters.Signals;
using Peltalix.BrickPuzzle.CodeBase.Field.Figures;
using Peltalix.BrickPuzzle.CodeBase.Field.Figures.Data;
using Peltalix.BrickPuzzle.CodeBase.Field.Grid;
using Peltalix.BrickPuzzle.CodeBase.Field.Grid.Data;
using Peltalix.BrickPuzzle.CodeBase.Field.Interfaces;
using Peltalix.BrickPuzzle.CodeBase.Field.Signals;
using Peltalix.BrickPuzzle.CodeBase.GameStates;
using Peltalix.BrickPuzzle.CodeBase.Interactables;
using Peltalix.BrickPuzzle.CodeBase.Levels;
using Peltalix.BrickPuzzle.CodeBase.Particles;
using Peltalix.BrickPuzzle.CodeBase.Score;
using Peltalix.BrickPuzzle.CodeBase.Skins;
using Peltalix.BrickPuzzle.CodeBase.Sounds;
using Peltalix.BrickPuzzle.CodeBase.UI;
using Peltalix.DI;
using UnityEngine;

namespace Peltalix.BrickPuzzle.CodeBase.DI
{
    public class BrickPuzzleInstaller : MonoInstaller
    {
        /// <summary>
        /// These fields default to null and must be assigned in the inspector before Register runs.
        /// </summary>
        [SerializeField] private FieldGrid _fieldGrid = null;
        [SerializeField] private GridSettings _gridSettings = null;
        [SerializeField] private FiguresList _figuresList = null;
        [SerializeField] private FiguresRepository _figuresRepository = null;
        [SerializeField] private UIService _uiService = null;
        [SerializeField] private ScoreHandler _scoreHandler = null;
        [SerializeField] private FieldBrickController _fieldBrickController = null;
        [SerializeField] private BoostersRepository _boostersRepository = null;
        [SerializeField] private FigureListStatesController _figureListStatesController = null;

        public override void Register()
        {
            RegisterGlobalServices();
            RegisterGameplayServices();
            RegisterBoostersServices();
        }

        private void RegisterGlobalServices()
        {
            Container.Register<GameStateService>();
            // Built directly because its constructor needs the level number. That number is
            // resolved from GameplayPreferencesModel at this moment, so GameplayPreferencesModel
            // must be resolvable before this installer runs.
            Container.Register
            (
                new SessionSaveService
                (
                    Container.Resolve<GameplayPreferencesModel>().LevelNumber
                )
             );
            Container.Register<UIService>(_uiService);
            Container.Register<ScoreService>();
            Container.Register<ScoreHandler>(_scoreHandler);
            Container.Register<LevelScoreHandler>();
        }

        private void RegisterGameplayServices()
        {
            Container.RegisterSignal<DropFigureSignal>();
            Container.RegisterSignal<StartDragFigureSignal>();
            
            // The grid is exposed as ISizeFieldElement, which HorizontalWorldLayoutGroup injects
            // to redo its layout on size changes. It is registered again below as FieldGrid.
            Container.Register<ISizeFieldElement>(_fieldGrid);
            Container.Register<InteractableService>();
            Container.Register<CurrentGridData>();
            Container.Register<FieldGrid>(_fieldGrid);
            Container.Register<GridSettings>(_gridSettings);
            Container.Register<FiguresList>(_figuresList);
            Container.Register<FiguresRepository>(_figuresRepository);
            Container.Register<FieldBrickController>(_fieldBrickController);
            // The brick controller also serves as the IMovesCounter implementation.
            Container.Register<IMovesCounter>(_fieldBrickController);
            Container.Register<FigureListStatesController>(_figureListStatesController);
        }

        private void RegisterBoostersServices()
        {
            Container.RegisterSignal<RotateBoosterSignal>();
            // BoostersService injects this signal along with BoostersRepository, ScoreService,
            // GlobalSavesService and DIContainer, so all of them must be available to the
            // container.
            Container.RegisterSignal<ChangeAmountBoosterSignal>();
            
            // Registered under the serialized field's own type, BoostersRepository.
            Container.Register(_boostersRepository);
            Container.Register<BoostersService>();
        }
        
    }
}

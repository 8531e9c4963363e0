/*
 * Builds the field's bricks for the current level or endless mode, restores them from the session
 * save when one matches, and counts moves against the level's limit. Start subscribes to grid,
 * save and drop events and then runs Initialize. Initialize picks the grid layout, sets the move
 * limit and starts either FillGrid (from the save) or DefaultFill (from the layout). Both spawn
 * bricks one by one and turn input back on only when they finish. Each attached figure adds a
 * move, may set NoMoves and snapshots the grid into the session save, while a full line plays a
 * sound, spawns particles and destroys its bricks.
 */
using Peltalix.BrickPuzzle.CodeBase.Field.Abstractions;
using Peltalix.BrickPuzzle.CodeBase.Field.Figures;
using Peltalix.BrickPuzzle.CodeBase.Field.Grid.Data;
using Peltalix.BrickPuzzle.CodeBase.Field.Interfaces;
using Peltalix.BrickPuzzle.CodeBase.Field.Signals;
using Peltalix.BrickPuzzle.CodeBase.GameStates;
using Peltalix.BrickPuzzle.CodeBase.GameStates.Data;
using Peltalix.BrickPuzzle.CodeBase.Levels;
using Peltalix.BrickPuzzle.CodeBase.Levels.Data;
using Peltalix.BrickPuzzle.CodeBase.Particles;
using Peltalix.BrickPuzzle.CodeBase.Particles.Data;
using Peltalix.BrickPuzzle.CodeBase.Skins;
using Peltalix.BrickPuzzle.CodeBase.Skins.Data;
using Peltalix.BrickPuzzle.CodeBase.Sounds;
using Peltalix.BrickPuzzle.CodeBase.Interactables;
using Peltalix.DI;
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

namespace Peltalix.BrickPuzzle.CodeBase.Field.Grid
{
    public class FieldBrickController : MonoBehaviour, IMovesCounter
    {
        public event Action OnGridLoaded;
        public event Action<int> OnChangeMoves;
        public int MoveLimit => _movesLimit;
        public int MovesCount => _movesCount;
        /// <summary>
        /// Remaining moves: a limit of 20 with 7 moves made gives 13. In endless mode the limit is
        /// -1, so this value is negative.
        /// </summary>
        public int MovesLost => _movesLimit - _movesCount;
        /// <summary>
        /// Set to true once a fill coroutine has spawned every brick, just before OnGridLoaded is
        /// raised.
        /// </summary>
        public bool GridLoaded; 
        
        [Inject] private FieldGrid _fieldGrid;
        [Inject] private GridSettings _settings;
        [Inject] private LevelService _levelService;
        [Inject] private ISizeFieldElement _sizeFieldElement;
        [Inject] private SessionSaveService _sessionSaveService;
        [Inject] private DIContainer _diContainer;
        [Inject] private GameplayPreferencesModel _gameplayPreferencesModel;
        [Inject] private CurrentGridData _currentGridData;
        [Inject] private LevelsRepository _levelsRepository;
        [Inject] private GameStateService _gameStateService;
        [Inject] private ParticlesController _particlesController;
        [Inject] private SkinService _skinService;
        [Inject] private InteractableService _interactableService;
        [Inject] private DropFigureSignal _dropFigureSignal;
        [Inject] private SoundManager _soundManager;
        
        [SerializeField] private Brick _brickPrefab;
        /// <summary>
        /// One shared instance is yielded after each spawned brick, which puts a 0.01 s gap between
        /// bricks.
        /// </summary>
        private YieldInstruction _waitForSpawn = new WaitForSeconds(0.01f);
        private int _movesCount;
        private int _movesLimit;
        
        private void Start()
        {
            _fieldGrid.OnFullLine += OnFullLineGrid;
            _fieldGrid.OnAttachFigure += OnAttachFigure;
            // A loaded save or an undo rebuilds the field through Initialize, and the event's flag
            // becomes the instant argument.
            _sessionSaveService.OnLoadSave += Initialize;
            _dropFigureSignal.Subscribe(OnDropFigure);

            // Builds the first field with the staggered spawn; a later OnLoadSave can rebuild it
            // again.
            Initialize(false);
        }
        private void OnDestroy()
        {
            _fieldGrid.OnFullLine -= OnFullLineGrid;
            _fieldGrid.OnAttachFigure -= OnAttachFigure;
            _sessionSaveService.OnLoadSave -= Initialize;
            _dropFigureSignal.Unsubscribe(OnDropFigure);

        }
        
        private void Initialize(bool instant)
        {
            // Input stays off from here until the chosen fill coroutine finishes.
            _interactableService.SetState(false);
            
            InitGrid();
            // The cell layout has to exist before any brick is spawned, because
            // SpawnAndAttachBrick indexes into its GridItems.
            _fieldGrid.SpawnGrid(_currentGridData.Grid);
            
            // Session saves are tagged with this number, and endless mode uses -1. A level 5
            // session only restores a save whose LevelNumber is 5.
            int levelOfLoadData = _gameplayPreferencesModel.IsInfinity ? -1 : _gameplayPreferencesModel.LevelNumber;

            if (!_gameplayPreferencesModel.IsInfinity)
            {
                _movesLimit = _levelsRepository.GetLevelData(_gameplayPreferencesModel.LevelNumber).MovesAmount;
            }
            else
            {
                _movesLimit = -1;
            }
            
            // When this returns true, CanLoadGridSaves has already restored _movesCount from the
            // save.
            if (CanLoadGridSaves(levelOfLoadData))
            {
                StartCoroutine(FillGrid(_sessionSaveService.GetCurrentLevelSaves(),instant));
                _sessionSaveService.SaveLevelNumber(levelOfLoadData);
                // Raised at once, before the coroutine has spawned any brick.
                OnChangeMoves?.Invoke(MovesLost);
                return;
            }

            // With no usable save, only the Fill cells of the layout get bricks, and the level
            // number is saved when that finishes.
            StartCoroutine(DefaultFill(levelOfLoadData));
        }

        private void InitGrid()
        {
            // Endless mode takes its grid and spacing from settings. Otherwise both come from the
            // level, which is looked up separately for each value.
            var grid = _gameplayPreferencesModel.IsInfinity ? _settings.Grid : _levelService.GetLevel(_gameplayPreferencesModel.LevelNumber).Grid;
            var spacingFactor = _gameplayPreferencesModel.IsInfinity ? _settings.SpacingFactor : _levelService.GetLevel(_gameplayPreferencesModel.LevelNumber).GridData.SpacingFactor;
            _currentGridData.Grid = grid;
            _currentGridData.SpacingFactor = spacingFactor;
        }

        /// <summary>
        /// Returns false when the saved grid is missing or empty. It also returns false for a save
        /// from another level and removes that save from storage: a save tagged 3 is cleared when
        /// level 5 starts. Only the true path changes _movesCount.
        /// </summary>
        private bool CanLoadGridSaves(int levelNumber)
        {
            SessionSave gridSaves = _sessionSaveService.GetCurrentLevelSaves();
            
            if (gridSaves.Grid == null || gridSaves.Grid.Length == 0)
            {
                return false;
            }

            if (gridSaves.LevelNumber != levelNumber)
            {
                _sessionSaveService.ClearSave();
                return false;
            }

            _movesCount = gridSaves.MovesCount;
            return true;
        }

        /// <summary>
        /// Restores a saved field: Fill and Brick cells get bricks and every other cell stays
        /// empty. With instant set to true, all bricks spawn in one frame without waiting.
        /// </summary>
        private IEnumerator FillGrid(SessionSave gridSaves, bool instant)
        {
            BrickData[,] gridState = gridSaves.Grid;

            for (int i = 0; i < gridState.GetLength(0); i++)
            {
                for (int j = 0; j < gridState.GetLength(1); j++)
                {
                    if (gridState[i, j] != null)
                    {
                        BrickType type = gridState[i, j].Type;

                        if (type == BrickType.Fill || type == BrickType.Brick)
                        {
                            SpawnAndAttachBrick(gridState, i, j,instant);
                            
                            if (!instant)
                            {
                                yield return _waitForSpawn;
                            }
                        }
                    }
                }
            }
            GridLoaded = true;
            OnGridLoaded?.Invoke();
            _interactableService.SetState(true);
        }

        /// <summary>
        /// Spawns a brick for each Fill cell of the level layout and waits _waitForSpawn after each
        /// one; Brick cells in the layout get no brick here.
        /// </summary>
        private IEnumerator DefaultFill(int levelNumber)
        {
            BrickData[,] grid = _currentGridData.Grid;
            int gridSize = grid.GetLength(0);
            
            for (int i = 0; i < gridSize; i++)
            {
                for (int j = 0; j < gridSize; j++)
                {
                    if (grid[i, j] != null && grid[i, j].Type == BrickType.Fill)
                    {
                        SpawnAndAttachBrick(grid, i, j);
                        yield return _waitForSpawn;
                    }
                }
            }
            GridLoaded = true;
            // Tags the session save with this level, so CanLoadGridSaves accepts it on the next
            // start.
            _sessionSaveService.SaveLevelNumber(levelNumber);
            OnGridLoaded?.Invoke();
            OnChangeMoves?.Invoke(MovesLost);
            _interactableService.SetState(true);
        }

        /// <summary>
        /// Dependencies are injected into the new brick before Initialize, so they are already
        /// there while it runs. The cell at [i, j] is expected to be a FieldGridItem.
        /// </summary>
        private void SpawnAndAttachBrick(BrickData[,] grid, int i, int j,bool instant = false)
        {
            var brick = Instantiate(_brickPrefab, _fieldGrid.FieldTransform);
            // Scales the brick to the current cell size.
            brick.transform.localScale = Vector3.one * _sizeFieldElement.Size;
            _diContainer.InjectGameObject(brick.gameObject);
            brick.Initialize(grid[i, j]);
            (_fieldGrid.GridItems[i, j] as FieldGridItem).AttachBrick(brick,instant);
        }
        
        /// <summary>
        /// Clears the placement preview on every cell whenever a figure is dropped, whether or not
        /// the figure attached.
        /// </summary>
        private void OnDropFigure(DropFigureSignalData signalData)
        {
            GridItem[,] gridItems = _fieldGrid.GridItems;
            
            for (int i = 0; i < gridItems.GetLength(0); i++)
            {
                for (int j = 0; j < gridItems.GetLength(1); j++)
                {
                    if (gridItems[i, j] != null)
                    {
                        (gridItems[i, j] as FieldGridItem)?.DestroyPreview();
                    }
                }
            }
        }
        
        /// <summary>
        /// Runs after each figure is placed; this handler does not read either parameter.
        /// </summary>
        private void OnAttachFigure(int amountBrokenLine, Vector3 destroyedPosition)
        {
            // The move count is saved before anything else, so it stays current even when the grid
            // snapshot below is not saved.
            _movesCount++;
            
            _sessionSaveService.SaveMoves(_movesCount);
            OnChangeMoves?.Invoke(MovesLost);
            
            // Endless mode never ends on moves. With a limit of 20, the twentieth move sets
            // NoMoves.
            if (!_gameplayPreferencesModel.IsInfinity && _movesLimit != -1 && _movesCount >= _movesLimit)
            {
                _gameStateService.GameState = GameState.NoMoves;
            }

            // The snapshot has the same size as the field. Cells without a brick stay null, and
            // FillGrid skips them on restore.
            BrickData[,] gridState = new BrickData[_fieldGrid.GridItems.GetLength(0), _fieldGrid.GridItems.GetLength(1)];
            for (int i = 0; i < gridState.GetLength(0); i++)
            {
                for (int j = 0; j < gridState.GetLength(1); j++)
                {
                    if (_fieldGrid.GridItems[i, j] != null)
                    {
                        FieldGridItem fieldGridItem = (FieldGridItem)_fieldGrid.GridItems[i, j];
                        
                        if (fieldGridItem.HasBrick && fieldGridItem.BrickData != null)
                        {
                            // Keeps the brick's type and its remaining AmountForDestroy, so a
                            // damaged brick restores with the same hits left.
                            gridState[i, j] = new BrickData(fieldGridItem.BrickData.Type, fieldGridItem.Brick.AmountForDestroy);
                        }
                        else if (fieldGridItem.HasBrick)
                        {
                            // A brick without data is saved as a plain Brick that needs one hit.
                            gridState[i, j] = new BrickData(BrickType.Brick,1);
                        }
                    }
                }
            }

            // Once the state leaves Gameplay, for example on NoMoves set just above, the grid from the
            // final move is not saved.
            if (_gameStateService.GameState == GameState.Gameplay)
            {
                _sessionSaveService.SaveGridStates(gridState);
            }

        }
        
        /// <summary>
        /// The sound and particle effect come first; then every present cell in the line is asked
        /// to destroy its brick.
        /// </summary>
        private void OnFullLineGrid(FieldGridItem[] line, LineType lineType)
        {
            _soundManager.Play(SoundType.BrockLine);
            SpawnParticle(line, lineType);
            
            foreach (var gridItem in line)
            {
                if (gridItem != null)
                    gridItem.TryDestroyBrick();
            }
        }

        /// <summary>
        /// Places a box-shaped particle burst at the mean position of the line's cells and sizes it
        /// to span the line.
        /// </summary>
        private void SpawnParticle(FieldGridItem[] line, LineType lineType)
        {
            Vector3 totalPosition = Vector3.zero;
            foreach (var gridItem in line)
            {
                if (gridItem != null)
                {
                    totalPosition += gridItem.transform.position;
                }
            }

            // Divides by the items present, so missing cells do not pull the average toward the
            // world origin.
            Vector3 avgPosition = totalPosition / line.Count(item => item != null);

            // For a Row of 8 cells with Size 1 and RelativeSpacing 0.1, width is 1 and height is
            // 8.8; a Column swaps the two values.
            float width = lineType == LineType.Row ? _sizeFieldElement.Size : (_sizeFieldElement.Size + _sizeFieldElement.RelativeSpacing) * line.Length;
            float height = lineType == LineType.Column ? _sizeFieldElement.Size : (_sizeFieldElement.Size + _sizeFieldElement.RelativeSpacing) * line.Length;

            // The two start colours come from the selected particle skin.
            var particleSkinData = _skinService.GetSelectedSkin<PairColorsSkinData>(SkinType.DestroyBrickParticles);
            
            _particlesController.SpawnParticle(ParticleType.DestroyLine, avgPosition, true)
                .SetSizeBoxShape(height, width)
                .SetStartColor(particleSkinData.ColorOne, particleSkinData.ColorSecond)
                .Play();
        }
    }
}

/*
 * Keeps three figure slots and one temporary place, deals random figures into them, restores them
 * from the session save and writes them back after each change. _figures holds the slot figures by
 * place index, with null for an empty slot. _figuresSaves and _figureSaveInTempPlace hold the id,
 * place and direction that SaveFigures passes on. Loading starts when the field brick controller
 * reports its grid loaded. Figures then report drops and rotations through their events, and a new
 * set is dealt once every slot is empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Peltalix.BrickPuzzle.CodeBase.Boosters.Data;
using Peltalix.BrickPuzzle.CodeBase.Boosters.Signals;
using Peltalix.BrickPuzzle.CodeBase.Field.Figures.Data;
using Peltalix.BrickPuzzle.CodeBase.Field.Grid;
using Peltalix.BrickPuzzle.CodeBase.Field.Interfaces;
using Peltalix.BrickPuzzle.CodeBase.GameStates;
using Peltalix.BrickPuzzle.CodeBase.GameStates.Data;
using Peltalix.BrickPuzzle.CodeBase.Interactables;
using Peltalix.BrickPuzzle.CodeBase.Levels;
using Peltalix.BrickPuzzle.CodeBase.Utils;
using Peltalix.DI;
using Peltalix.Tools.Tween;
using Peltalix.Tools.Tween.Data;
using UnityEngine;

namespace Peltalix.BrickPuzzle.CodeBase.Field.Figures
{
    public class FiguresList : MonoBehaviour
    {
        [Inject] private FiguresRepository _figuresRepository;
        [Inject] private FieldGrid _fieldGrid;
        [Inject] private ISizeFieldElement _sizeFieldElement;
        [Inject] private DIContainer _diContainer;
        [Inject] private GameStateService _gameStateService;
        [Inject] private SessionSaveService _sessionSaveService;
        [Inject] private FieldBrickController _fieldBrickController;
        
        [Inject] private RotateBoosterSignal _rotateBoosterSignal;
        [Inject] private ChangeAmountBoosterSignal _changeAmountBoosterSignal;
        
        [Inject] private GameplayPreferencesModel _gameplayPreferences;
        [Inject] private InteractableService _interactableService;
        
        [SerializeField] private Figure _figurePrefab;
        [SerializeField] private FigurePlaceholder[] _places;
        [SerializeField] private FigurePlaceholder _tempPlace;
        
        /// <summary>
        /// Figure held in the temporary place, or null. It is kept apart from _figures, and its
        /// save lives in _figureSaveInTempPlace, which is null while the place is empty.
        /// </summary>
        private Figure _figureInTempPlace;
        private FigureSave? _figureSaveInTempPlace;

        /// <summary>
        /// Mirrors whether the rotate booster is on. _tempRotateDirections is the snapshot of all
        /// directions taken when it turns on and compared when it turns off.
        /// </summary>
        private bool _isRotating;
        private List<RotateDirection> _tempRotateDirections;
        
        /// <summary>
        /// Three slots, one per place index. Slots are set to null rather than removed, so indices
        /// stay aligned with _places.
        /// </summary>
        private List<Figure> _figures = new (3);
        /// <summary>
        /// Save of each figure currently in a slot, keyed by the figure. A figure leaves this map
        /// when it is dropped from its slot or moved to the temporary place.
        /// </summary>
        private Dictionary<Figure, FigureSave> _figuresSaves = new ();

        /// <summary>
        /// Figures are first dealt only once the field grid reports it has loaded; both
        /// subscriptions are undone in OnDestroy.
        /// </summary>
        private void Start()
        {
            _fieldBrickController.OnGridLoaded += LoadFigures;
            _rotateBoosterSignal.Subscribe(OnRotateBooster);
        }

        private void OnDestroy()
        {
            _fieldBrickController.OnGridLoaded -= LoadFigures;
            _rotateBoosterSignal.Unsubscribe(OnRotateBooster);
        }

        /// <summary>
        /// Marks each slot figure and the temporary figure by whether it fits anywhere on the
        /// field, and calls the level lost only if none fits. Exactly one slot figure with an empty
        /// temporary place never counts as lost. Example: two slot figures that both don't fit,
        /// with nothing in the temporary place, set Loose in infinity mode and NoMoves otherwise.
        /// </summary>
        public void CheckStates()
        {
            // With every slot empty, nothing is marked and no state is set.
            if (FiguresIsEmpty()) return;

            var loss = true;

            foreach (var figure in _figures.Where(f => f != null))
            {
                var canFit = _fieldGrid.CanPlaceFigureAnywhere(figure.Grid);
                figure.SetNotPlaceState(canFit);
                if (canFit) loss = false;
            }
            
            if (_figureInTempPlace != null)
            {
                var canFit = _fieldGrid.CanPlaceFigureAnywhere(_figureInTempPlace.Grid);
                _figureInTempPlace.SetNotPlaceState(canFit);
                if (canFit) loss = false;
            }

            if (_figures.Count(f => f != null) == 1 && _figureInTempPlace == null) loss = false;
        
            if (loss)
            {
                if (_gameplayPreferences.IsInfinity) _gameStateService.GameState = GameState.Loose;
                else _gameStateService.GameState = GameState.NoMoves;
            }
        }

        /// <summary>
        /// Turning the booster on snapshots the directions of the slot figures, followed by the
        /// temporary figure if there is one. Turning it off compares the two and spends one rotate
        /// booster if they differ.
        /// </summary>
        private void OnRotateBooster(bool isRotation)
        {
            _isRotating = isRotation;
            
            // This is a lazy query that reads the saves when enumerated. After the booster turns
            // off, it therefore sees the directions written by rotations made in the meantime.
            var figuresDirections = _figuresSaves.Select(f => f.Value.Rotate);
            
            if (_figureSaveInTempPlace is not null)
                figuresDirections = figuresDirections.Append(_figureSaveInTempPlace.Value.Rotate);

            if (_isRotating)
            {
                _tempRotateDirections = figuresDirections.ToList();
                return;
            }
            
            // Compares piece by piece, so a piece turned into a direction another piece has
            // still counts as a change.
            if (!figuresDirections.SequenceEqual(_tempRotateDirections))
            {
                _changeAmountBoosterSignal.Fire(BoosterType.Rotate, -1);
            }
            _tempRotateDirections = null;
        }
        
        /// <summary>
        /// Runs on grid load. It deals a new set when the save has no slot figures, otherwise it
        /// rebuilds the saved ones; in both cases it then writes the save back and checks for
        /// moves.
        /// </summary>
        private void LoadFigures()
        {
            var sessionSave = _sessionSaveService.GetCurrentLevelSaves();
            // Only the slot list decides this branch; RespawnNewFigures does not read the saved
            // temporary figure.
            if (sessionSave.FiguresList == null || sessionSave.FiguresList.Length == 0)
            {
                RespawnNewFigures();
            }
            else
            {
                // Slots are padded to three first, because SpawnFigure writes into _figures by
                // index.
                InitListFigures();
                LoadSavedFigures(sessionSave);
                ResortFigures();
            }
            
            SaveFigures();
            CheckStates();
        }

        /// <summary>
        /// Destroys any figures already in the slots or the temporary place. It then spawns each
        /// saved figure at its stored place and direction, with the saved temporary figure last.
        /// </summary>
        private void LoadSavedFigures(SessionSave sessionSave)
        {
            for (int i = 0; i < _figures.Count; i++)
            {
                if (_figures[i] != null)
                {
                    // Unity destroys the object at the end of the frame, so UpdateFigure can still
                    // find this reference, null its slot and drop its save.
                    Destroy(_figures[i].gameObject);
                    UpdateFigure(_figures[i], null);
                }
            }

            if (_figureInTempPlace != null)
            {
                Destroy(_figureInTempPlace.gameObject);
                _figureInTempPlace = null;
            }
            
            foreach (var figureSave in sessionSave.FiguresList)
            {
                var figureData = _figuresRepository.FiguresData.FirstOrDefault(f => f.Id == figureSave.FigureId);
                // An id missing from the repository abandons the restore: a fresh random set is
                // dealt, and the saved temporary figure is skipped.
                if (figureData == null)
                {
                    RespawnNewFigures();
                    return;
                }
                SpawnFigure(figureData, figureSave.Rotate, figureSave.PlaceIndex);
            }
            
            if (sessionSave.TempFigure.HasValue)
            {
                var figureData = _figuresRepository.FiguresData.FirstOrDefault(f => f.Id == sessionSave.TempFigure.Value.FigureId);
                // A missing temporary figure id throws instead of falling back to a fresh set.
                if (figureData == null) throw new KeyNotFoundException($"Figure id {sessionSave.TempFigure.Value.FigureId} not found");
                
                // Index -1 makes InstantiateFigure spawn the figure at the temporary place.
                SpawnFigure(figureData, sessionSave.TempFigure.Value.Rotate, -1, true).SetPlaceFigure(_tempPlace);
            }
        }
        
        /// <summary>
        /// Also callable from the component's context menu in the editor. Replaces every slot with
        /// a random figure in a random starting direction and leaves the temporary figure as it is.
        /// </summary>
        [ContextMenu("Add figures")]
        private void RespawnNewFigures()
        {
            ClearFigures();
            InitListFigures();
            
            for (var i = 0; i < _places.Length; i++)
            {
                var data = GetRandomFigureData();
                
                var rotateDirection = RotateDirection.None;
                
                if (data.Semetric)
                {
                    // The float Range includes both ends, so the cast gives 0, 1 or 2, and gives 3
                    // only when exactly 3.0 is drawn.
                    rotateDirection = (RotateDirection) (int) UnityEngine.Random.Range(0f, 3f);
                }
                else
                {
                    // For other figures the direction value is one of 0, 1 and 3. The integer
                    // Range excludes its upper bound, so each of the three indices can be drawn.
                    int[] allowedRotateDirections = { 0, 1, 3 };
                    rotateDirection = (RotateDirection) allowedRotateDirections[UnityEngine.Random.Range(0, allowedRotateDirections.Length)];
                }
                
                SpawnFigure(data, rotateDirection, i);
            }
            
            CheckStates();
            
            ResortFigures();
            SaveFigures();
        }

        /// <summary>
        /// Destroys the slot figures and empties both the slot list and the save map.
        /// InitListFigures must run afterwards to restore three null slots.
        /// </summary>
        private void ClearFigures()
        {
            foreach (var figure in _figures)
            {
                if (figure != null)
                {
                    Destroy(figure.gameObject);
                }
            }
            _figures.Clear();
            _figuresSaves.Clear();
        }

        private FigureData GetRandomFigureData()
        {
            // The integer Range excludes the count, so any index can be picked; an empty
            // repository makes the indexer throw.
            return _figuresRepository.FiguresData[UnityEngine.Random.Range(0, _figuresRepository.FiguresData.Count)];
        }

        /// <summary>
        /// Spawns a figure and records its save. With isTempFigure set, the save goes to the
        /// temporary place; otherwise it goes to the slot at index, which must already exist in
        /// _figures.
        /// </summary>
        private Figure SpawnFigure(FigureData figureData, RotateDirection rotate, int index, bool isTempFigure = false)
        {
            var figure = InstantiateFigure(figureData, rotate, index);
            var save = new FigureSave()
            {
                FigureId = figureData.Id,
                Rotate = rotate,
                PlaceIndex = index,
            };
            
            if (isTempFigure)
            {
                _figureSaveInTempPlace = save;
                _figureInTempPlace = figure;
                _tempPlace.AttachFigure(figure);
            }
            else SetFigure(index, figure, save);

            return figure;
        }

        private Figure InstantiateFigure(FigureData figureData, RotateDirection rotate, int index)
        {
            var position = Vector3.zero;
            // Any index outside _places, such as -1 for the temporary figure, spawns the figure at
            // the temporary place.
            if (index >= 0 && index < _places.Length) position = _places[index].transform.position;
            else position = _tempPlace.transform.position;

            var figure = Instantiate(_figurePrefab, position, Quaternion.identity);
            // Dependencies are injected right after instantiation, before DrawFigure uses the
            // figure.
            _diContainer.InjectDependencies(figure);
        
            // A figure that cannot rotate keeps its stored grid, whatever direction was saved.
            var grid = figureData.CanRotate ? BrickUtils.RotateGrid(figureData.Grid, rotate) : figureData.Grid;

            figure.DrawFigure(grid, new FigureData(figureData, grid), _isRotating, _sizeFieldElement.Size, _sizeFieldElement.RelativeSpacing, rotate);
            
            if (figureData.CanRotate)
            {
                // The field transform gets the negated Euler angles of the direction and the root
                // gets the angles themselves, with UpdateGrid applied in between using a zero
                // offset.
                figure.FieldTransform.rotation =
                    Quaternion.Euler(-rotate.GetRotateDirectionVector());
                
                figure.UpdateGrid(grid, new FigureData(figureData, grid), rotate, Vector3.zero);
                figure.transform.rotation = Quaternion.Euler(rotate.GetRotateDirectionVector());
            }
            
            // HandleDropFigure removes all three handlers; OnDropToTempPlaceHandler removes only
            // the temp-drop one.
            figure.OnDrop += OnDropFigureHandler;
            figure.OnDropToTempPlace += OnDropToTempPlaceHandler;
            figure.OnRotate += OnRotate;
        
            return figure;
        }

        private void OnRotate(Figure figure)
        {
            RotateFigure(figure);
            SaveFigures();
        }

        /// <summary>
        /// Turns a figure one step Right. Input is disabled and the figure shrinks to a tenth of
        /// its scale in 0.1 s. Its grid is then swapped for the rotated one, and it springs back to
        /// its old scale and new rotation in 0.5 s. Only after that are the save updated, moves
        /// checked and input enabled again.
        /// </summary>
        private void RotateFigure(Figure figure)
        {
            _interactableService.SetState(false);
            var isTempFigure = figure == _figureInTempPlace;
            // The temp flag and slot index are taken before the animation, so the save goes to the
            // place the figure held when the rotation started.
            var index = isTempFigure ? -1 : GetFigureIndex(figure);
             
            var rotatedGrid = BrickUtils.RotateGrid(figure.Data.Grid, RotateDirection.Right);
            // This advances the figure's own rotation; the saved direction is advanced separately
            // in UpdateFigureSave.
            var newDirection = figure.CurrentRotation.AddRotateDirection(RotateDirection.Right);
            var newRotation = newDirection.GetRotateDirectionVector();
            var defaultScale = figure.transform.localScale;
            
            figure.transform.ToLocalScale(Vector3.one * 0.1f, 0.1f).OnComplete(() =>
            {
                figure.UpdateGrid(rotatedGrid, new FigureData(figure.Data, rotatedGrid),
                    newDirection, new Vector3(0, 0, 90));

                
                figure.transform.ToTransform(0.5f).ToScale(defaultScale).ToRotate(newRotation).SetEasy(Easy.SpringOut).OnComplete(() =>
                {
                    // The save is updated only after the animation; the save made by OnRotate still
                    // holds the previous direction, so it is written again here.
                    UpdateFigureSave(figure, isTempFigure, index, RotateDirection.Right);
                    SaveFigures();
                    CheckStates();
                    _interactableService.SetState(true);
                });
            });
        }
        
        /// <summary>
        /// Builds a new save by adding rotation to the stored direction. A temporary figure needs
        /// _figureSaveInTempPlace to have a value, and a slot figure needs an entry in
        /// _figuresSaves, or the read throws.
        /// </summary>
        private void UpdateFigureSave(Figure figure, bool isTempFigure, int index, RotateDirection rotation)
        {
            var newFigureSave = new FigureSave()
            {
                FigureId = figure.Data.Id,
                Rotate = isTempFigure ? _figureSaveInTempPlace.Value.Rotate.AddRotateDirection(rotation) : _figuresSaves[figure].Rotate.AddRotateDirection(rotation),
                PlaceIndex = index,
            };
            if (isTempFigure) _figureSaveInTempPlace = newFigureSave;
            else
                _figuresSaves[figure] = newFigureSave;
        }

        /// <summary>
        /// Moves the dragged slot figure's save to the temporary place and empties its slot. The
        /// figure stays subscribed to OnDrop and OnRotate, so it can still be dropped or turned
        /// from the temporary place. A fresh set is dealt only if this emptied the last slot.
        /// </summary>
        private void OnDropToTempPlaceHandler(Figure figure)
        {
            _figureSaveInTempPlace = _figuresSaves[figure];
            _figureInTempPlace = figure;
            _figuresSaves.Remove(figure);
            UpdateFigure(figure, null);

            figure.OnDropToTempPlace -= OnDropToTempPlaceHandler;
            
            Respawn();
            SaveFigures();
        }

        private void OnDropFigureHandler(Figure figure)
        {
            HandleDropFigure(figure);

            Respawn();
            SaveFigures();
            CheckStates();
        }

        /// <summary>
        /// A slot figure that no longer has a placeholder loses its slot and its save; in every
        /// other case the temporary records are cleared. All three handlers are then removed, so
        /// the figure reports nothing further.
        /// </summary>
        private void HandleDropFigure(Figure figure)
        {
            if (figure != _figureInTempPlace && figure.FigurePlaceholder == null)
            {
                UpdateFigure(figure, null);
                _figuresSaves.Remove(figure);
            }
            else
            {
                _figureInTempPlace = null;
                _figureSaveInTempPlace = null;
            }

            figure.OnDrop -= OnDropFigureHandler;
            figure.OnDropToTempPlace -= OnDropToTempPlaceHandler;
            figure.OnRotate -= OnRotate;
        }
        
        private bool FiguresIsEmpty()
        {
            return _figures.All(f => f == null);
        }
        
        /// <summary>
        /// Re-seats each slot figure in the place with the same index, and stops early if the list
        /// is shorter than _places.
        /// </summary>
        private void ResortFigures()
        {
            for (var i = 0; i < _places.Length; i++)
            {
                if (_figures.Count <= i)
                    return;

                if (_figures[i] != null)
                {
                    _figures[i].SetPlaceFigure(_places[i]);
                }
            }
        }
        
        /// <summary>
        /// Pads the list with null slots up to three; entries already present are kept.
        /// </summary>
        private void InitListFigures()
        {
            while (_figures.Count < 3)
            {
                _figures.Add(null);
            }
        }

        private int GetFigureIndex(Figure figure) => _figures.IndexOf(figure);

        private void SetFigure(int index, Figure figure, FigureSave save)
        {
            _figures[index] = figure;
            _places[index].AttachFigure(figure);
            if (figure != null)
            {
                _figuresSaves[figure] = save;
            }
        }

        /// <summary>
        /// Replaces a slot's figure, and also removes the slot's save when to is null. from must be
        /// in _figures; otherwise IndexOf returns -1 and the indexer throws.
        /// </summary>
        private void UpdateFigure(Figure from, Figure to)
        {
            if (to == null) _figuresSaves.Remove(from);
            _figures[GetFigureIndex(from)] = to;
        }

        /// <summary>
        /// Deals a new set only when every slot is empty, for example after the last figure of a
        /// set leaves its slot.
        /// </summary>
        private void Respawn()
        {
            if (FiguresIsEmpty()) RespawnNewFigures();
        }
        
        private void SaveFigures()
        {
            // Slot saves are passed in the dictionary's enumeration order, and each one carries
            // its own PlaceIndex.
            _sessionSaveService.SaveFigures(_figuresSaves.Values.ToArray(), _figureSaveInTempPlace);
        }
    }
}

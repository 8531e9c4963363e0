/*
 * Drives one draggable puzzle piece made of bricks, from being drawn in a slot to being dropped on
 * the field. DrawFigure has to set Data before Start runs, because Start and OnDestroy read
 * Data.CanRotate to decide whether to listen to the rotate booster signal. While dragging, the
 * piece scales up to field size and mirrors preview bricks into the field cells its bricks would
 * occupy. On drop it tries three outcomes in order: a free temporary holder found by raycast,
 * placement of every brick on the field, or a return to its previous placeholder. Rotation mode
 * turns dragging off and turns clicks into OnRotate events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Peltalix.BrickPuzzle.CodeBase.Boosters.Signals;
using Peltalix.BrickPuzzle.CodeBase.DragAndDrop;
using Peltalix.BrickPuzzle.CodeBase.Field.Abstractions;
using Peltalix.BrickPuzzle.CodeBase.Field.Figures.Data;
using Peltalix.BrickPuzzle.CodeBase.Field.Grid;
using Peltalix.BrickPuzzle.CodeBase.Field.Grid.Data;
using Peltalix.BrickPuzzle.CodeBase.Field.Interfaces;
using Peltalix.BrickPuzzle.CodeBase.Field.Signals;
using Peltalix.BrickPuzzle.CodeBase.GameStates;
using Peltalix.BrickPuzzle.CodeBase.Interactables;
using Peltalix.BrickPuzzle.CodeBase.Sounds;
using Peltalix.BrickPuzzle.CodeBase.Utils;
using Peltalix.DI;
using Peltalix.Tools.Tween;
using UnityEngine;

namespace Peltalix.BrickPuzzle.CodeBase.Field.Figures
{
    /// <summary>
    /// Awake fetches DragAndDropObject with GetComponent, so the attribute guarantees that
    /// component is present.
    /// </summary>
    [RequireComponent(typeof(DragAndDropObject))]
    public class Figure : AdaptiveGrid, IInteractableItem
    {
        /// <summary>
        /// Brick size and spacing used when the figure sits in a placeholder; CalculateTargetScale
        /// divides the field cell size by this value, so a field Size of 1.127 gives a drag scale
        /// of about 2.0.
        /// </summary>
        public const float SquareSizeInPlace = 0.5635135f;
        public const float SpacingInPlace = -0.165f;
        public event Action<Figure> OnDrop;
        public event Action<Figure> OnDropToTempPlace;
        public event Action<Figure> OnRotate;

        [Inject]
        private ISizeFieldElement _sizeFieldElement;

        [Inject]
        private RotateBoosterSignal _rotateBoosterSignal;

        [Inject]
        private DropFigureSignal _dropFigureSignal;

        [Inject]
        private StartDragFigureSignal _startDragFigureSignal;

        [Inject]
        private SessionSaveService _sessionSaveService;

        [Inject]
        private InteractableService _interactableService;

        [Inject]
        private SoundManager _soundManager;

        [SerializeField]
        private LayerMask _targetLayer;

        [SerializeField]
        private SpriteRenderer _rotateSprite;

        [SerializeField]
        private AspectRatioScaler _aspectRatioScaler;

        [SerializeField]
        private GameObject _previewBrick;

        /// <summary>
        /// Preview bricks keyed by field cell coordinates, so OnDrag can tell whether the cells
        /// being targeted have changed since the last frame.
        /// </summary>
        private Dictionary<(int x, int y), GameObject> _figurePreview = new();

        private Brick[] _bricks;
        private BoxCollider _collider;
        private Tween _selectSizeTween;
        /// <summary>
        /// When true, dragging is switched off and a mouse click raises OnRotate instead.
        /// </summary>
        private bool _isRotating;

        public bool IsInteractable { get; set; }

        public FigureData Data { get; private set; }
        public RotateDirection CurrentRotation { get; private set; }
        public FigurePlaceholder FigurePlaceholder { get; private set; }
        public DragAndDropObject DragAndDropObject { get; private set; }

        protected override float Spacing => _sizeFieldElement.RelativeSpacing;

        private void Awake()
        {
            _collider = GetComponent<BoxCollider>();
            DragAndDropObject = GetComponent<DragAndDropObject>();
        }

        private void OnEnable()
        {
            DragAndDropObject.OnStartDrag += OnStartDrag;
            DragAndDropObject.OnDrag += OnDrag;
            DragAndDropObject.OnDrop += OnDropObject;
        }

        /// <summary>
        /// SetRotationMode is called with isInit true so startup only clears rotation state and
        /// leaves the drag component's state alone.
        /// </summary>
        protected void Start()
        {
            if (Data.CanRotate)
            {
                _rotateBoosterSignal.Subscribe(OnActiveRotationMode);
            }

            ((IInteractableItem)this).Register(_interactableService);

            SetRotationMode(false, true);
        }

        private void OnDisable()
        {
            DragAndDropObject.OnDrop -= OnDropObject;
            DragAndDropObject.OnDrag -= OnDrag;
            DragAndDropObject.OnStartDrag -= OnStartDrag;
        }

        /// <summary>
        /// Uses the same CanRotate check as Start, so it unsubscribes only when Start subscribed.
        /// </summary>
        private void OnDestroy()
        {
            if (Data.CanRotate)
            {
                _rotateBoosterSignal.Unsubscribe(OnActiveRotationMode);
            }

            ((IInteractableItem)this).Unregister(_interactableService);
        }

        /// <summary>
        /// Clicks count as rotate requests only in rotation mode and only while the interactable
        /// service allows interaction.
        /// </summary>
        private void OnMouseDown()
        {
            if (_isRotating && _interactableService.IsInteractable)
            {
                OnRotate?.Invoke(this);
            }
        }

        /// <summary>
        /// Entry point for building the piece: stores the data, applies rotation mode, lays out the
        /// grid, then caches the Brick children that exist after layout and fits the collider to
        /// the occupied cells.
        /// </summary>
        public void DrawFigure(BrickData[,] grid, FigureData data, bool isRotating, float squareSize, float spacing,
            RotateDirection rotationDirection)
        {
            name = data.Id;
            Data = data;
            OnActiveRotationMode(isRotating);
            SetCustomGrid(grid, squareSize, spacing);

            CurrentRotation = rotationDirection;
            _bricks = GetComponentsInChildren<Brick>().ToArray();

            ResizeColliderToFitGrid(grid, Vector3.one * squareSize, spacing, rotationDirection);
        }

        /// <summary>
        /// Refreshes data and grid without rebuilding: the existing cached bricks only get their
        /// world rotation reset, and neither _bricks nor the collider size is recalculated.
        /// </summary>
        public void UpdateGrid(BrickData[,] grid, FigureData data, RotateDirection rotationDirection, Vector3 rotation)
        {
            Data = data;

            CurrentRotation = rotationDirection;

            foreach (var brick in _bricks)
            {
                if (brick != null)
                {
                    brick.transform.rotation = Quaternion.Euler(rotation);
                }
            }

            UpdateGridWithoutRedraw(grid);
        }

        /// <summary>
        /// The tint is applied after a 0.1 s wait; true shows bricks in white, false in gray, and
        /// destroyed bricks or bricks without a sprite are skipped.
        /// </summary>
        public void SetNotPlaceState(bool state)
        {
            PeltalixTween.ToWait(0.1f).OnComplete(() =>
            {
                foreach (var brick in _bricks)
                {
                    if (brick != null && brick.Sprite != null)
                    {
                        brick.Sprite.color = state ? Color.white : Color.gray;
                    }
                }
            });
        }

        public Vector3 GetScaleInPlace()
        {
            return Vector3.one * (FiguresConstants.FigureInPlaceSizeMultiplier * _aspectRatioScaler.GetScale());
        }

        /// <summary>
        /// Redraws with the in-place brick size and spacing while keeping the current grid, data
        /// and rotation, then hands the figure to the placeholder.
        /// </summary>
        public void SetPlaceFigure(FigurePlaceholder place)
        {
            DrawFigure(Grid, Data, _isRotating, SquareSizeInPlace, SpacingInPlace, CurrentRotation);

            place.AttachFigure(this);

            FigurePlaceholder = place;
        }

        /// <summary>
        /// Returns a new injected copy of the _field object at unit scale with every brick set to
        /// its preview state; the figure keeps no reference to it.
        /// </summary>
        public GameObject GetPreviewFigure()
        {
            var figure = Instantiate(_field.gameObject);
            _container.InjectGameObject(figure);
            figure.transform.localScale = Vector3.one;

            var bricks = figure.GetComponentsInChildren<Brick>();

            foreach (var brick in bricks)
            {
                brick.SetPreviewState();
            }

            return figure;
        }

        public Quaternion GetFieldRotation()
        {
            return _field.rotation;
        }

        /// <summary>
        /// Drag is ignored entirely while IsInteractable is false.
        /// </summary>
        private void OnStartDrag()
        {
            if (!IsInteractable)
            {
                return;
            }

            if (FigurePlaceholder != null)
            {
                FigurePlaceholder.DeAttachFigure();
            }

            // Stops any running scale tween so two tweens don't fight over the scale. Bricks stay
            // non-interactable for the 0.1 s it takes to grow to field size.
            _selectSizeTween?.Stop();
            var targetScale = CalculateTargetScale();

            SetBricksInteractable(false);

            _selectSizeTween = PeltalixTween.ToLocalScale(transform, targetScale, 0.1f).OnComplete(() =>
            {
               SetBricksInteractable(true);
            });

            _startDragFigureSignal?.Fire(new FigureSignalData()
            {
                Figure = this
            });
        }

        /// <summary>
        /// Previews are rebuilt only when the target cells change. For example, with three bricks
        /// over cells (2,4), (3,4) and (4,4), small moves within those cells return early, while a
        /// shift of one column destroys all three previews and creates new ones.
        /// </summary>
        private void OnDrag()
        {
            var bricks = _bricks.Where(b => b != null);

            if (CanAttachFigure(bricks, out var figurePlaceholders))
            {
                if (figurePlaceholders.Select(item => (item.Value.X, item.Value.Y)).All(coordinate =>
                        _figurePreview.ContainsKey(coordinate)))
                {
                    return;
                }

                DestroyPreview();

                // If anything in the loop throws, such as a duplicate coordinate key, the previews
                // created so far are destroyed so no partial outline is left.
                try
                {
                    foreach (var element in figurePlaceholders)
                    {
                        var preview = Instantiate(_previewBrick, element.Value.transform);
                        _container.InjectGameObject(preview);
                        element.Value.AttachPreview(preview);
                        _figurePreview.Add((element.Value.X, element.Value.Y), preview);
                    }
                }
                catch
                {
                    DestroyPreview();
                }
            }
            else
            {
                DestroyPreview();
            }
        }

        private void DestroyPreview()
        {
            foreach (var item in _figurePreview)
            {
                Destroy(item.Value);
            }

            if (_figurePreview.Count > 0)
            {
                _figurePreview.Clear();
            }
        }

        /// <summary>
        /// The temporary holder check runs first, so a free holder under the figure wins over field
        /// placement even if every brick could attach.
        /// </summary>
        private void OnDropObject()
        {
            var bricks = _bricks.Where(b => b != null);
            var figurePlaceholders = new Dictionary<Brick, FieldGridItem>();

            // Casts from the figure's position along +Z against _targetLayer only.
            if (Physics.Raycast(new Ray(transform.position, Vector3.forward), out var hit, float.PositiveInfinity,
                    _targetLayer))
            {
                if (hit.collider.TryGetComponent<TempFigurePlaceholder>(out var holder) && holder.HasFigure == false)
                {
                    holder.AttachFigure(this);
                    _dropFigureSignal?.Fire(
                        new DropFigureSignalData(this, true));
                    FigurePlaceholder = holder;

                    _sessionSaveService.AddCheckpoint();

                    OnDropToTempPlace?.Invoke(this);

                    return;
                }
            }

            // Field placement hands each brick to its cell, saves a checkpoint, fires the drop
            // signal with true, clears the previews and destroys the figure's own GameObject.
            if (CanAttachFigure(bricks, out figurePlaceholders))
            {
                _soundManager.Play(SoundType.SetFigure);

                foreach (var element in figurePlaceholders)
                {
                    element.Value.AttachBrick(element.Key, false);
                }


                _sessionSaveService.AddCheckpoint();
                _dropFigureSignal?.Fire(new DropFigureSignalData(this, true));

                FigurePlaceholder = null;
                OnDrop?.Invoke(this);
                DestroyPreview();

                Destroy(gameObject);
                return;
            }
            else
            {
                // If placement fails, a figure that has a placeholder animates back to it and
                // fires the drop signal with false; without a placeholder it stays where it was
                // dropped.
                if (FigurePlaceholder != null)
                {
                    _sessionSaveService.AddCheckpoint();
                    FigurePlaceholder.AttachFigure(this, false);
                    _dropFigureSignal?.Fire(new DropFigureSignalData(this, false));
                }
            }

            _selectSizeTween?.Stop();
        }

        /// <summary>
        /// All-or-nothing: it returns false at the first brick that cannot attach, leaving
        /// gridElements partly filled, and an empty brick set returns true with an empty map.
        /// </summary>
        private bool CanAttachFigure(IEnumerable<Brick> bricks,
            out Dictionary<Brick, FieldGridItem> gridElements)
        {
            gridElements = new Dictionary<Brick, FieldGridItem>();

            foreach (var brick in bricks)
            {
                if (brick.CanAttach(out var element))
                {
                    gridElements.Add(brick, element);
                }
                else
                {
                    return false;
                }
            }

            return true;
        }

        private Vector3 CalculateTargetScale()
        {
            return _sizeFieldElement.Size / SquareSizeInPlace * Vector3.one;
        }

        /// <summary>
        /// Builds the bounding box of the non-empty cells. With a step of 0.5635 - 0.165 = 0.3985,
        /// three columns span 2 × 0.3985 + 0.5635 ≈ 1.36 wide and two rows span 0.3985 + 0.5635 ≈
        /// 0.96 high, before scaling.
        /// </summary>
        private void ResizeColliderToFitGrid(BrickData[,] grid, Vector3 blockSize, float spacing,
            RotateDirection rotateDirection)
        {
            var rows = grid.GetLength(0);
            var cols = grid.GetLength(1);

            var figureMin = Vector3.zero;
            var figureMax = Vector3.zero;
            var first = true;

            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < cols; j++)
                {
                    if (grid[i, j].Type != BrickType.Empty)
                    {
                        var pos = new Vector3(j * (blockSize.x + spacing), -i * (blockSize.y + spacing), 0f);

                        if (first)
                        {
                            figureMin = pos;
                            figureMax = pos + blockSize;
                            first = false;
                        }
                        else
                        {
                            figureMin = Vector3.Min(figureMin, pos);
                            figureMax = Vector3.Max(figureMax, pos + blockSize);
                        }
                    }
                }
            }

            var figureSize = figureMax - figureMin;

            // The in-place size × aspect scale matches GetScaleInPlace, and the collider multiplier
            // enlarges the collider beyond it.
            figureSize *= FiguresConstants.FigureInPlaceSizeMultiplier * _aspectRatioScaler.GetScale() * FiguresConstants.SizeColliderMultiplier;

            // A quarter turn swaps width and height so the collider follows the rotated shape.
            if (rotateDirection == RotateDirection.Left || rotateDirection == RotateDirection.Right)
            {
                figureSize = new Vector3(figureSize.y, figureSize.x, figureSize.z);
            }

            if (_collider != null)
            {
                _collider.size = figureSize;
            }
        }

        /// <summary>
        /// Rotation mode disables dragging and re-enabling it restores drag, except during init.
        /// </summary>
        private void SetRotationMode(bool isRotation, bool isInit = false)
        {
            _isRotating = isRotation;

            FigurePlaceholder?.SetRotationState(isRotation);

            if (!isInit && DragAndDropObject != null)
            {
                DragAndDropObject.SetState(!isRotation);
            }
        }

        private void OnActiveRotationMode(bool isRotation)
        {
            SetRotationMode(isRotation);
        }

        /// <summary>
        /// While rotating, the drag component stays off whatever state is passed in; only
        /// IsInteractable is updated.
        /// </summary>
        public void OnChangeInteractableState(bool state)
        {
            IsInteractable = state;

            if (!_isRotating)
            {
                DragAndDropObject.SetState(state);
            }
        }

        /// <summary>
        /// Unlike the other brick loops, this one does not skip destroyed bricks.
        /// </summary>
        private void SetBricksInteractable(bool interactable)
        {
            foreach (var brick in _bricks)
            {
                brick.SetInteractable(interactable);
            }
        }
    }
}

/*
 * Keeps one "Dot" figure waiting in a placeholder; when the player drops it, one Dot charge is
 * spent and a fresh figure is spawned. Spawning waits for the field grid: Start subscribes to the
 * grid-loaded event and also spawns at once if the grid is already loaded, so the figure appears
 * in either order. Every raise of that event spawns one more figure. Each figure is injected,
 * drawn unrotated with the field's cell size and spacing, and put on the placeholder.
 */
using System.Linq;
using Peltalix.BrickPuzzle.CodeBase.Boosters.Data;
using Peltalix.BrickPuzzle.CodeBase.Boosters.Signals;
using Peltalix.BrickPuzzle.CodeBase.Field.Figures;
using Peltalix.BrickPuzzle.CodeBase.Field.Figures.Data;
using Peltalix.BrickPuzzle.CodeBase.Field.Grid;
using Peltalix.BrickPuzzle.CodeBase.Field.Interfaces;
using Peltalix.DI;
using UnityEngine;

namespace Peltalix.BrickPuzzle.CodeBase.Boosters.BoostersImpl
{
    public class BrickBoosterPlace : MonoBehaviour
    {
        [Inject] private FiguresRepository _figuresRepository;
        [Inject] private ISizeFieldElement _sizeFieldElement;
        [Inject] private DIContainer _diContainer;
        [Inject] private FieldBrickController _fieldBrickController;
        [Inject] private ChangeAmountBoosterSignal _changeAmountBoosterSignal;
        [Inject] private FiguresList _figuresList;
        [SerializeField] private Figure _figurePrefab;
        [SerializeField] private FigurePlaceholder _place;

        private void Start()
        {
            // The event covers grid loads that happen later, and the GridLoaded check covers a
            // grid that is already loaded.
            _fieldBrickController.OnGridLoaded += Respawn;

            if (_fieldBrickController.GridLoaded)
            {
                Respawn();
            }
        }

        private void OnDestroy()
        {
            _fieldBrickController.OnGridLoaded -= Respawn;
        }

        private void SpawnFigure(FigureData figureData)
        {
            Figure figure = Instantiate(_figurePrefab, transform);
            // Dependencies are injected before drawing and before handlers attach, so the figure's
            // injected fields are set before it uses them.
            _diContainer.InjectDependencies(figure);

            if (figure.DragAndDropObject != null)
            {
                figure.DragAndDropObject.SetState(false);
            }

            // The figure uses the field's shared cell size and relative spacing, so the spare dot
            // matches cells on the board.
            figure.DrawFigure(figureData.Grid, figureData, false, _sizeFieldElement.Size, _sizeFieldElement.RelativeSpacing, RotateDirection.None);
            figure.OnDrop += OnDropFigureHandler;
            figure.SetPlaceFigure(_place);
        }

        private void OnDropFigureHandler(Figure figure)
        {
            // Unsubscribing first means a dropped figure can never charge the booster a second
            // time.
            figure.OnDrop -= OnDropFigureHandler;
            _changeAmountBoosterSignal.Fire(BoosterType.Dot, -1);
            Respawn();
            // Runs after the replacement is spawned, so the list's states are checked against the
            // new figure.
            _figuresList.CheckStates();
        }

        private void Respawn()
        {
            // Takes the first figure data whose Id is "Dot"; the repository must hold such an
            // entry, since SpawnFigure reads its Grid.
            SpawnFigure(_figuresRepository.FiguresData.FirstOrDefault(d => d.Id == "Dot"));
        }
    }
}

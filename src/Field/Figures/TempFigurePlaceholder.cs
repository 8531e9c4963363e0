/*
 * Placeholder for the spare figure. Its icon is opaque while it holds a figure and faded to 0.6
 * alpha while it is empty. When a drag starts and the place is free, or the dragged figure is the
 * one it holds, it shows a reduced preview of that figure at its center. The preview is removed on
 * any drop.
 */
using Peltalix.BrickPuzzle.CodeBase.Field.Figures.Data;
using Peltalix.BrickPuzzle.CodeBase.Field.Signals;
using Peltalix.DI;
using UnityEngine;

namespace Peltalix.BrickPuzzle.CodeBase.Field.Figures
{
    public class TempFigurePlaceholder : FigurePlaceholder
    {
        [Inject] private StartDragFigureSignal _startDragFigureSignal;
        [Inject] private DropFigureSignal _dropFigureSignal;

        [Inject] private GameObject _previewFigure;

        private void Awake() {
            _placeholderIcon.color = new Color(1, 1, 1, 0.6f);
        }

        private void Start() {
            _startDragFigureSignal.Subscribe(OnStartDragFigure);
            _dropFigureSignal.Subscribe(OnDropFigure);
        }

        private void OnDestroy() {
            _startDragFigureSignal.Unsubscribe(OnStartDragFigure);
            _dropFigureSignal.Unsubscribe(OnDropFigure);
        }

        public override void AttachFigure(Figure figure, bool instantPosition = true) {
            base.AttachFigure(figure, instantPosition);
            _placeholderIcon.color = new Color(1, 1, 1, 1f);
        }

        public override void DeAttachFigure() {
            base.DeAttachFigure();
            _placeholderIcon.color = new Color(1, 1, 1, 0.6f);
        }

        /// <summary>
        /// Dragging some other figure while this place is occupied shows no preview.
        /// </summary>
        private void OnStartDragFigure(FigureSignalData figureData) {
            if (HasFigure && !IsThisFigure(figureData.Figure)) {
                return;
            }

            _placeholderIcon.color = new Color(1, 1, 1, 1f);

            if (_previewFigure != null) {
                Destroy(_previewFigure);
            }

            var previewFigure = figureData.Figure.GetPreviewFigure();

            // The preview is 0.6 of the figure's in-place scale, centered on this placeholder and
            // turned to the figure's field rotation.
            previewFigure.transform.localScale = figureData.Figure.GetScaleInPlace() * FiguresConstants.FigurePreviewInTempPlaceSizeMultiplier;
            previewFigure.transform.SetParent(transform);
            previewFigure.transform.localPosition = Vector3.zero;
            previewFigure.transform.rotation = figureData.Figure.GetFieldRotation();

            _previewFigure = previewFigure;
        }

        /// <summary>
        /// After a drop, the icon fades again only if the place is still empty; the preview is
        /// removed either way.
        /// </summary>
        private void OnDropFigure(DropFigureSignalData figure) {
            if (!HasFigure) {
                _placeholderIcon.color = new Color(1, 1, 1, 0.6f);
            }

            if (_previewFigure != null) {
                Destroy(_previewFigure);
            }
        }
    }
}

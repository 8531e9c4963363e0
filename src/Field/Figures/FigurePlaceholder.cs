/*
 * Holds at most one Figure and animates it into place, disabling its dragging during the tween and
 * re-enabling it afterward. It also shows a pulsing, rotating icon while rotation mode is on.
 */
using Peltalix.BrickPuzzle.CodeBase.Sounds;
using Peltalix.DI;
using Peltalix.Tools.Tween;
using Peltalix.Tools.Tween.Data;
using UnityEngine;

namespace Peltalix.BrickPuzzle.CodeBase.Field.Figures
{
    public class FigurePlaceholder : MonoBehaviour
    {
        [Inject]
        private SoundManager _soundManager;

        [SerializeField]
        private SpriteRenderer _rotationIcon;

        [SerializeField]
        protected SpriteRenderer _placeholderIcon;

        private Figure _figure;

        private Tween _tween;
        private Tween _rotationTween;
        private Tween _colorTween;

        public bool HasFigure => _figure != null;

        /// <summary>
        /// Two modes: instant parents the figure at once and tweens only its scale, while the other
        /// plays a sound, tweens scale and position, and reparents only when the tween completes.
        /// </summary>
        public virtual void AttachFigure(Figure figure, bool instantPosition = true)
        {
            _figure = figure;

            if (figure != null && figure.DragAndDropObject)
            {
                figure.DragAndDropObject.SetState(false);
            }

            // Stops the previous placement tween so an earlier completion callback cannot move a
            // figure that has since been reattached.
            _tween?.Stop(false);

            if (instantPosition)
            {
                figure.transform.SetParent(transform);
                figure.transform.localPosition = Vector3.zero;

                _tween = PeltalixTween.ToTransform(figure.transform, 0.5f)
                    .ToScale(figure.GetScaleInPlace())
                    .SetEasy(Easy.SineOut)
                    .OnComplete(() =>
                    {
                        // The figure may be destroyed before the tween ends, so the callback
                        // checks it first.
                        if (figure != null)
                        {
                            figure.transform.localPosition = Vector3.zero;

                            if (figure.DragAndDropObject != null)
                            {
                                figure.DragAndDropObject.SetState(true);
                                figure.IsInteractable = true;
                            }
                        }
                    });
            }
            else
            {
                _soundManager.Play(SoundType.SetFigure);
                _tween = PeltalixTween.ToTransform(figure.transform, 0.2f)
                    .ToScale(figure.GetScaleInPlace())
                    .ToLocalPosition(transform.position)
                    .SetEasy(Easy.SineOut)
                    .OnComplete(() =>
                    {
                        if (figure != null)
                        {
                            figure.transform.SetParent(this.transform);
                            figure.transform.localPosition = Vector3.zero;
                            figure.transform.localScale = figure.GetScaleInPlace();

                            if (figure.DragAndDropObject != null)
                            {
                                figure.DragAndDropObject.SetState(true);
                            }
                        }
                    });
            }
        }

        /// <summary>
        /// Unparents the figure and clears the reference so HasFigure turns false; it does nothing
        /// if the slot is empty.
        /// </summary>
        public virtual void DeAttachFigure()
        {
            if (_figure != null)
            {
                _figure.transform.SetParent(null);
                _figure = null;
            }
        }

        /// <summary>
        /// Turning on starts two repeating tweens, a gray color pulse on the placeholder icon and a
        /// -90° swing of the rotation icon; turning off stops both, resets the icon color to white
        /// and drops the tween references.
        /// </summary>
        public void SetRotationState(bool state)
        {
            _rotationIcon.transform.rotation = Quaternion.identity;
            _rotationIcon.gameObject.SetActive(state);

            if (state)
            {
                Color targetColor = new Color(0.6f, 0.6f, 0.6f, 1f);
                _colorTween = PeltalixTween.ToColor(_placeholderIcon, targetColor, 1f)
                    .SetCycle(true)
                    .OnComplete(() =>
                    {
                        _placeholderIcon.color = Color.white;
                    });

                var targetRoot = _rotationIcon.transform.rotation;
                var target = new Vector3(targetRoot.x, targetRoot.y, targetRoot.z - 90);
                _rotationTween = PeltalixTween.ToRotation(_rotationIcon.transform, target, 1f)
                    .SetCycle(true)
                    .SetEasy(Easy.SineInOut);
            }
            else
            {
                _colorTween?.Stop(true);
                _rotationTween?.Stop();

                _rotationIcon.color = Color.white;

                _colorTween = null;
                _rotationTween = null;
            }
        }

        public bool IsThisFigure(Figure figure)
        {
            return _figure == figure;
        }
    }
}

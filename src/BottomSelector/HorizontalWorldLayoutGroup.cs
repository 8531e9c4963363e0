/*
 * Lays out this object's children in a row along local X, using each child's localScale.x as its
 * width and _spacing as the gap. The row either starts at 0 or is centred on the origin. Layout
 * runs on Start, every frame when _updateInRuntime is set, in the editor because of
 * ExecuteInEditMode, and at the end of the frame after the injected field reports a size change.
 * The child list is cached in Awake in sibling order and is fetched again only when it is empty.
 */
using System.Collections;
using System.Linq;
using Peltalix.BrickPuzzle.CodeBase.Field.Interfaces;
using Peltalix.DI;
using UnityEngine;

namespace Peltalix.BrickPuzzle.CodeBase.BottomSelector
{
    [ExecuteInEditMode]
    public class HorizontalWorldLayoutGroup : MonoBehaviour
    {
        [Inject] private ISizeFieldElement _sizeFieldElement;
        
        [SerializeField] private float _spacing = 1.0f;
        [SerializeField] private bool _alignToLeft = true;
        [SerializeField] private bool _updateInRuntime;

        private Transform[] _children;

        private void Awake()
        {
            _children = GetChildTransforms();
        }

        private void Start()
        {
            ArrangeElements();
            
            if (_sizeFieldElement != null)
            {
                _sizeFieldElement.OnSizeChanged += size =>
                {
                    // StartCoroutine needs an active, enabled behaviour, so size changes that
                    // arrive while this object is disabled are ignored.
                    if (isActiveAndEnabled) StartCoroutine(WaitRedraw());
                };
            }
        }

        private void Update()
        {
            if (_updateInRuntime) ArrangeElements();
        }

        private IEnumerator WaitRedraw()
        {
            yield return new WaitForEndOfFrame();
            ArrangeElements();
        }

        private void ArrangeElements()
        {
            if (_children == null || _children.Length == 0) _children = GetChildTransforms();

            var totalWidth = 0.0f;
            foreach (var child in _children)
            {
                if(child == transform) continue;
                totalWidth += child.localScale.x + _spacing;
            }

            // Drops the spacing added after the last child. Two children of width 1 and 2 with
            // spacing 0.5 give a total of 3.5. Centred, the row starts at -1.75, and the children
            // land at x = -1.25 and x = 0.75.
            totalWidth -= _spacing;
            var initialX = _alignToLeft ? 0.0f : -totalWidth / 2.0f;
            foreach (var child in _children)
            {
                if(child == transform) continue;
                
                var width = Mathf.Round(child.localScale.x * 100) / 100.0f;
                var x = Mathf.Round((initialX + width / 2.0f) * 100) / 100.0f;
                var newPosition = new Vector3(x, child.localPosition.y, child.localPosition.z);
                child.localPosition = newPosition;
                initialX += width + _spacing;
            }
        }

        private Transform[] GetChildTransforms()
        {
            return transform.Cast<Transform>().OrderBy(child => child.GetSiblingIndex()).ToArray();
        }
    }
}

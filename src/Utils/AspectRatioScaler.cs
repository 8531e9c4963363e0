/*
 * Sets its transform to a uniform scale from GetScale, either at Start when _updateFromStart is
 * set or whenever UpdateScale is called; GetScale returns 1, which gives a scale of (1, 1, 1).
 */
using UnityEngine;

namespace Peltalix.BrickPuzzle.CodeBase.Utils
{
    public class AspectRatioScaler : MonoBehaviour
    {
        [SerializeField] private Vector2 _baseResolution = new Vector2(1170, 2532);
        [SerializeField] private bool _updateFromStart;
        private Vector3? _baseScale;

        private void Start()
        {
            InitBaseScale();
            if (_updateFromStart)
            {
                UpdateScale();
            }
        }

        private void InitBaseScale()
        {
            // The first local scale is stored once, and later calls keep that value.
            _baseScale ??= transform.localScale;
        }

        public void UpdateScale()
        {
            var scale = GetScale();
            transform.localScale = new Vector3(scale, scale, scale);
        }

        public float GetScale()
        {
            return 1f;
        }
    }
}

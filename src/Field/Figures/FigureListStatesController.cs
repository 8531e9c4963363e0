/*
 * Switches between two views of the figure list, so only one of them is active at a time.
 */
using Peltalix.BrickPuzzle.CodeBase.Field.Figures.Data;
using UnityEngine;

namespace Peltalix.BrickPuzzle.CodeBase.Field.Figures
{
    public class FigureListStatesController : MonoBehaviour
    {
        [SerializeField]
        private GameObject _defaultState;

        [SerializeField]
        private GameObject _boosterState;

        private void Start()
        {
            SetState(FigureListStates.Default);
        }

        /// <summary>
        /// Both views are hidden first; Default shows the default view and any other state shows
        /// the booster view.
        /// </summary>
        public void SetState(FigureListStates state)
        {
            _defaultState.SetActive(false);
            _boosterState.SetActive(false);

            if (state == FigureListStates.Default)
            {
                _defaultState.SetActive(true);
                return;
            }

            _boosterState.SetActive(true);
        }
    }
}

/*
 * Menu-scene installer that registers only the inspector-assigned UIService instance with the DI
 * container.
 */
using Peltalix.BrickPuzzle.CodeBase.UI;
using Peltalix.DI;
using UnityEngine;

namespace Peltalix.BrickPuzzle.CodeBase.DI
{
    public class MenuInstaller : MonoInstaller
    {
        [SerializeField] private UIService _uiService;
        public override void Register()
        {
            Container.Register<UIService>(_uiService);
        }
    }
}

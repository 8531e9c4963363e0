/*
 * Base for components that apply one skin entry to their graphic. In Start, a subclass first
 * prepares its graphic through InitGraphic. It then receives the selected skin's entry for the
 * inspector-set SkinType, as TSkin. If no entry of that type exists, or the entry is another
 * class, the lookup throws.
 */
using Peltalix.BrickPuzzle.CodeBase.Skins.Data;
using Peltalix.DI;
using UnityEngine;

namespace Peltalix.BrickPuzzle.CodeBase.Skins.Base
{
    public abstract class BaseSkinChanger<TSkin> : MonoBehaviour where TSkin : SkinData
    {
        [Inject] private SkinService _skinService;

        [field: SerializeField] protected SkinType SkinType { get; set; }

        private void Start()
        {
            InitGraphic();

            TSkin selectedSkin = _skinService.GetSelectedSkin<TSkin>(SkinType);
            ApplySkin(selectedSkin);
        }

        private void ApplySkin(TSkin skin)
        {
            ApplySkinInternal(skin);
        }

        protected abstract void InitGraphic();

        protected abstract void ApplySkinInternal(TSkin skin);
    }
}

/*
 * Resolves the active skin once in Initialize, then serves its entries by SkinType through
 * reflection over the skin's public fields. Initialize must run before any lookup.
 */
using Peltalix.BrickPuzzle.CodeBase.Skins.Data;
using Peltalix.DI;
using Peltalix.DI.Interfaces;
using System;
using System.Linq;
using System.Reflection;

namespace Peltalix.BrickPuzzle.CodeBase.Skins
{
    public class SkinService : IInitializable
    {
        [Inject] private SkinRepository _skinRepository;
        private Skin _selectedSkin;

        public void Initialize()
        {
            // First throws if no skin has the selected Id.
            _selectedSkin = _skinRepository.SkinData.First(s => s.Id == _skinRepository.SelectedSkin);
        }

        public TSkin GetSelectedSkin<TSkin>(SkinType skinType)
            where TSkin : SkinData
        {
            foreach (FieldInfo skinTypeFieldInfo in _selectedSkin.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                // IsSubclassOf excludes SkinData itself, so only fields declared as a derived
                // entry type are checked. The Id string is skipped as well.
                if (!skinTypeFieldInfo.FieldType.IsSubclassOf(typeof(SkinData)))
                    continue;

                SkinData skinData = (SkinData)skinTypeFieldInfo.GetValue(_selectedSkin);

                bool findSkin = skinData != null && skinData.Type == skinType;

                if (!findSkin)
                    continue;

                // A matching tag on another class, e.g. asking for a sprite entry with
                // FontsIconsColor, throws instead of searching further.
                if (skinData is not TSkin skin)
                    throw new InvalidOperationException(string.Format("SkinData of type {0} not found in the selected skin.", skinType));

                return skin;
            }

            throw new InvalidOperationException(string.Format("SkinData of type {0} not found in the selected skin.", skinType));
        }
    }
}

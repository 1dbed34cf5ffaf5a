/*
 * Shows a randomly picked donater name on every registered controller. A new name is chosen at
 * construction and on each Refresh, and Hide leaves the name as it is.
 */
using GUI.AdBlock;
using UnityEngine;

namespace Advertisement
{
    public class AdBlockDonater : AdBlockBase
    {
        private string _currentName;

        public AdBlockDonater(AdModule module) : base(module)
        {
            RefreshName();
        }

        private void RefreshName()
        {
            var donaters = _.DataProvider.DataRaw.Donaters;
            // Unity's integer Random.Range excludes its upper bound, so with three names the index
            // is 0, 1 or 2.
            _currentName = donaters[Random.Range(0, donaters.Length)];
        }

        public override void Refresh()
        {
            RefreshName();
        }

        public override void Show()
        {
            if (Module.CurrentControllers.Count > 0)
            {
                Module.CurrentControllers.ForEach(c => c.ShowName(_currentName));
            }
        }

        public override void Hide()
        {
        }
    }
}

/*
 * A block that has nothing to reload and simply switches the boomstarter element on or off in
 * every registered controller.
 */
using GUI.AdBlock;

namespace Advertisement
{
    public class AdBlockBoomstarter : AdBlockBase
    {
        public AdBlockBoomstarter(AdModule module) : base(module)
        {
        }

        public override void Refresh()
        {
        }

        public override void Show()
        {
            // With no controllers enabled there is nothing to switch, so Show has no visible
            // effect until one registers.
            if (Module.CurrentControllers.Count > 0)
            {
                Module.CurrentControllers.ForEach(c => c.SetActiveBoomstarterBlock(true));
            }
        }

        public override void Hide()
        {
            if (Module.CurrentControllers.Count > 0)
            {
                Module.CurrentControllers.ForEach(c => c.SetActiveBoomstarterBlock(false));
            }
        }
    }
}

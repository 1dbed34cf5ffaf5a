/*
 * Common base for rotating ad blocks: each keeps its owning module and implements Refresh, Show
 * and Hide, while Dispose does nothing unless overridden.
 */
using System;

namespace Advertisement
{
    public abstract class AdBlockBase : IDisposable
    {
        protected readonly AdModule Module;

        public bool IsActive;

        public abstract void Refresh();

        public abstract void Show();

        public abstract void Hide();

        protected AdBlockBase(AdModule module)
        {
            Module = module;
        }

        public virtual void Dispose()
        {
        }
    }
}

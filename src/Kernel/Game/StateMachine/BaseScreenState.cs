/*
 * Ties a game state to one GUI screen. The screen is created and hidden when the state is
 * constructed. It is shown on activation before the subclass's hook runs, and hidden only once the
 * subclass's deactivation callback fires.
 */
using System;
using GUI.Base;
using Helpers.Extension;

namespace Kernel.Game.StateMachine
{
    /// <summary>
    /// A state owning one screen, created hidden with the state and shown while it is active.
    /// </summary>
    public abstract class BaseScreenState<T> : IState where T : GUIComponentBase
    {
        protected readonly T Screen;

        protected BaseScreenState()
        {
            Screen = _.GUIManager.InitializeComponent<T>();
            Screen.SetActive(false);
        }

        public void Activate(Action callback)
        {
            Screen.SetActive(true);
            OnActivate(callback);
        }

        public void Deactivate(Action callback)
        {
            OnDeactivate(() =>
            {
                Screen.SetActive(false);
                callback.SafeInvoke();
            });
        }

        public void Dispose()
        {
            OnDispose();
            // OnDispose runs first, so a subclass can still use Screen there.
            _.GUIManager.DisposeScreen(Screen);
        }

        protected abstract void OnActivate(Action callback);
        protected abstract void OnDeactivate(Action callback);

        protected virtual void OnDispose()
        {
        }
    }
}

/*
 * Common base for GUI components. It holds the manager and the view, gives shortcuts to the global
 * game controller and coroutine manager, and handles visibility and disposal.
 */
using System;
using UnityEngine;

namespace GUI.Base
{
    public abstract class GUIComponentBase : IDisposable
    {
        protected readonly GUIManager GUIManager;
        protected readonly GameObject View;

        protected static GameController GameController => _.GameController;
        protected static CoroutineManager CoroutineManager => _.CoroutineManager;
    
        protected GUIComponentBase(GUIManager guiManager, GameObject view)
        {
            View = view;
            GUIManager = guiManager;
        }

        protected virtual void OnSetActive(bool isActive)
        {
        }

        public void SetActive(bool isActive)
        {
            View.SetActive(isActive);
            // The view is toggled before the hook runs, so overrides see the new active state.
            OnSetActive(isActive);
        }

        public abstract void OnDispose();
    
        public void Dispose()
        {
            // Subclass cleanup runs while the view still exists; the view is destroyed afterwards.
            OnDispose();
            UnityEngine.Object.Destroy(View);
        }
    }
}

/*
 * Main menu state that forwards data loading progress to the screen's SetProgress while active.
 * The screen's OnActivate decides when the activation callback runs, and deactivating unsubscribes
 * before calling back.
 */
using System;
using Game.Session;
using Helpers;
using Helpers.Extension;
using Kernel.Game.StateMachine;

namespace Game.States
{
    [State(StateType.MainMenu)]
    public class MainMenuState : BaseScreenState<GUI.MainMenu.MainMenuScreen>
    {
        protected override void OnActivate(Action callback)
        {
            DataProvider.DataProvider.OnDataLoading += Screen.SetProgress;
            Screen.OnActivate(callback);
        }

        protected override void OnDeactivate(Action callback)
        {
            DataProvider.DataProvider.OnDataLoading -= Screen.SetProgress;
            callback.SafeInvoke();
        }

        protected override void OnDispose()
        {
        }
    }
}

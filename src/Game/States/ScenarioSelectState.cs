/*
 * Shows the scenario selection screen while active and starts a game session for the scenario the
 * player clicks. Activate creates and wires up the screen; Deactivate unwires it, disposes it
 * through the GUI manager and clears the field.
 */
using DataProvider.Entries;
using GUI.ScenarioSelect;
using Helpers.Extension;
using Kernel.Game.StateMachine;

namespace Game.States
{
    [State(StateType.ScenarioSelect)]
    public class ScenarioSelectState : IState
    {
        private ScenarioSelectScreen _screen;

        private void OnScenarioClick(ScenarioEntry scenarioEntry)
        {
            _.GameController.StartSession(scenarioEntry);
        }

        public void Activate(System.Action callback)
        {
            _screen = _.GUIManager.InitializeComponent<ScenarioSelectScreen>();
            _screen.Initialize();
            _screen.OnScenarioClick += OnScenarioClick;
            _screen.SetActive(true);

            callback.SafeInvoke();
        }

        public void Deactivate(System.Action callback)
        {
            _screen.OnScenarioClick -= OnScenarioClick;
            _screen.SetActive(false);
            _.GUIManager.DisposeScreen<ScenarioSelectScreen>(_screen);
            _screen = null;

            callback.SafeInvoke();
        }

        public void Dispose()
        {
            // A null screen means the state was never activated or is already deactivated, so
            // there is nothing to release.
            if (_screen == null)
                return;

            Deactivate(null);
        }
    }
}

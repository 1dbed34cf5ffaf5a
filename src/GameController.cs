/*
 * Runs the game's top-level state machine. Every switch happens behind the loading screen: the old
 * state deactivates, then it is disposed. After that an optional step swaps the session data, and
 * the new state is built from its StateType and activated. The loading screen closes once
 * activation reports back. StartSession, RestoreSession and EndGame create or drop the session and
 * scenario controller in that step, and choose the music.
 */
using System;
using System.Reflection;
using Audio;
using DataProvider.Entries;
using DataProvider.Save;
using Game;
using Game.Manager;
using Game.Session;
using Helpers.Extension;
using Helpers.Modules;
using Kernel.Game.AttributeFactory;
using Kernel.Game.StateMachine;

/// <summary>
/// Switches the game states behind the loading screen and owns the running session.
/// </summary>
public class GameController : IModule
{
    /// <summary>
    /// Builds a state object for each StateType from classes in this assembly that are marked with
    /// StateAttribute.
    /// </summary>
    private static readonly BaseElementFactory<StateType, StateAttribute, IState> StateFactory =
        new BaseElementFactory<StateType, StateAttribute, IState>(Assembly.GetExecutingAssembly());

    private IState _state;

    public static GameController Instance => _.GameController;

    public bool IsInitialized { get; set; }

    public Session CurrentSession { get; private set; }
    public ScenarioController ScenarioController { get; private set; }
    public HelpAdviceManager HelpAdviceManager { get; private set; }
    public GameCompleteManager GameCompleteManager { get; private set; }

    /// <summary>
    /// Ready once the main menu shows, so it receives the data loading progress.
    /// </summary>
    public void Initialize()
    {
        HelpAdviceManager = new HelpAdviceManager(this);
        GameCompleteManager = new GameCompleteManager(this);
        // Both managers exist before the first state is set, so the main menu can use them.
        SetState(StateType.MainMenu, null, () => IsInitialized = true);
    }

    public void StartGame()
    {
        SetState(StateType.ScenarioSelect);
    }

    public void StartSession(ScenarioEntry entry)
    {
        // The play time is stored as whole Unix seconds in an int.
        _.DataProvider.GlobalData.PlayedTimestamp = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        SetState(StateType.Game, () =>
        {
            // Set before Initialize: the nations reach the session while they are built.
            CurrentSession = new Session();
            CurrentSession.Initialize(entry);
            ScenarioController = new ScenarioController(null);
        });
        _.AudioManager.Play(MusicType.GamePlay);
    }

    public void RestoreSession()
    {
        SetState(StateType.Game, () =>
        {
            CurrentSession = new Session();
            // The scenario controller is built only in the load callback, after the session holds
            // its saved data.
            SaveController.Load(CurrentSession, () => ScenarioController = new ScenarioController(null));
        });
        _.AudioManager.Play(MusicType.GamePlay);
    }

    public void EndGame()
    {
        SetState(StateType.MainMenu, () =>
        {
            // The controller is disposed before the session is dropped.
            ScenarioController.Dispose();
            ScenarioController = null;
            CurrentSession = null;
        });
        _.AudioManager.Play(MusicType.MainMenu);
    }

    /// <summary>
    /// Behind the loading screen: the old state goes, onSwitch runs, then the new state is activated.
    /// </summary>
    private void SetState(StateType type, Action onSwitch = null, Action callback = null)
    {
        var loadingScreen = _.GUIManager.LoadingScreen;
        loadingScreen.StartLoading(() =>
        {
            var oldState = _state;
            // A local copy of the old state keeps this closure independent of later changes to
            // _state.
            Action activate = () =>
            {
                if (oldState != null)
                {
                    oldState.Dispose();
                    _state = null;
                }
                onSwitch.SafeInvoke();
                _state = StateFactory.GetFactoryElement<IState>(type);
                // The callback runs only after the loading screen finishes, which is how
                // Initialize marks this module ready late.
                _state.Activate(() => loadingScreen.FinishLoading(callback));
            };
            if (oldState == null)
            {
                // On the first switch there is nothing to deactivate, so activation runs at once.
                activate();
                return;
            }
            // The new state is built only after the old one finishes deactivating and calls
            // activate.
            oldState.Deactivate(activate);
        });
    }

    public void Dispose()
    {
        if (_state != null)
        {
            // No continuation is passed, so shutdown does not wait for the state's deactivation.
            _state.Deactivate(null);
            _state.Dispose();
        }
        IsInitialized = false;
    }
}

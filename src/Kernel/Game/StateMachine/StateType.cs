/*
 * Names the states that the game's state machine can switch between.
 */
namespace Kernel.Game.StateMachine
{
    public enum StateType
    {
        MainMenu,
        ScenarioSelect,
        Game
    }
}

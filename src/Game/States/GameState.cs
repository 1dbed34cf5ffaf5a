/*
 * Game state that does no work of its own: activating and deactivating only call the callback, and
 * disposing does nothing.
 */
using Helpers.Extension;
using Kernel.Game.StateMachine;

namespace Game.States
{
    [State(StateType.Game)]
    public class GameState : IState
    {
        public void Activate(System.Action callback)
        {
            callback.SafeInvoke();
        }

        public void Deactivate(System.Action callback)
        {
            callback.SafeInvoke();
        }

        public void Dispose()
        {
        }
    }
}

/*
 * Base class for screen states that also hold the ScenarioController, which they use to switch to
 * other screens.
 */
using GUI.Base;
using Kernel.Game.StateMachine;

namespace Game.Controller
{
    public abstract class BaseGameController<T> : BaseScreenState<T> where T : GUIComponentBase
    {
        protected ScenarioController Controller;

        public BaseGameController(ScenarioController controller)
        {
            Controller = controller;
        }
    }
}

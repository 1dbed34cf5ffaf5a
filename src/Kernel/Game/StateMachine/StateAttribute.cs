using System;
using Kernel.Game.AttributeFactory;

namespace Kernel.Game.StateMachine
{
    /// <summary>
    /// Registers a state class for its StateType.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class StateAttribute : Attribute, IFactoryAttribute<StateType>
    {
        public StateAttribute(StateType code)
        {
            Code = code;
        }

        public StateType Code { get; private set; }
    }
}

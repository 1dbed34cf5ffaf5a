using System;

namespace Kernel.Game.StateMachine
{
    /// <summary>
    /// A game state; each call completes through its callback.
    /// </summary>
    public interface IState : IDisposable
    {
        void Activate(Action callback);
        void Deactivate(Action callback);
    }
}

/*
 * Lists the kinds of tasks that game entries can carry.
 */
namespace Game.Task.Base
{
    public enum TaskType
    {
        BrachConcrete,
        BrachConcreteSet,
        BrachRandom,
        Diplomacy,
        Money
    }
}

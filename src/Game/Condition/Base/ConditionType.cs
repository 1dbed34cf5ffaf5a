/*
 * Lists the kinds of conditions, including And and Or.
 */
namespace Game.Condition.Base
{
    public enum ConditionType
    {
        And,
        Or,
        BrachConcrete,
        Money,
        RegionCount,
        Relation,
        Turn
    }
}

/*
 * Passes when either child condition passes. Right is checked only if Left fails, and each child
 * rolls its own Chance.
 */
using System;
using Game.Condition.Base;

namespace Game.Condition
{
    [Condition(ConditionType.Or)]
    [Serializable]
    public class OrCondition : BaseCondition
    {
        public BaseCondition Left;
        public BaseCondition Right;

        protected override bool InnerCheck()
        {
            return Left.Check() || Right.Check();
        }
    }
}

/*
 * Passes when both child conditions pass. Right is not checked when Left fails, and each child
 * rolls its own Chance after passing its own test.
 */
using System;
using Game.Condition.Base;

namespace Game.Condition
{
    [Condition(ConditionType.And)]
    [Serializable]
    public class AndCondition : BaseCondition
    {
        public BaseCondition Left;
        public BaseCondition Right;

        protected override bool InnerCheck()
        {
            return Left.Check() && Right.Check();
        }
    }
}

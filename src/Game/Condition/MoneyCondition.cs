/*
 * Passes when the current session's money compares to Amount as the operand requires.
 */
using System;
using Game.Condition.Base;
using Game.Controller;
namespace Game.Condition
{
    [Condition(ConditionType.Money)]
    [Serializable]
    public class MoneyCondition : EqualityCondition
    {
        public int Amount;

        protected override bool InnerCheck()
        {
            return Check(_.GameController.CurrentSession.Money, Amount);
        }
    }
}

/*
 * Passes when the current session's turn number compares to Amount as the operand requires.
 */
using System;
using Game.Condition.Base;
using Game.Controller;
namespace Game.Condition
{
    [Condition(ConditionType.Turn)]
    [Serializable]
    public class TurnCondition : EqualityCondition
    {
        public int Amount;

        protected override bool InnerCheck()
        {
            return Check(_.GameController.CurrentSession.Turn, Amount);
        }
    }
}

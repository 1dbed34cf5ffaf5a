/*
 * Compares the amount held in branch BranchId of the current session against Amount, using the
 * inherited operand.
 */
using System;
using Game.Condition.Base;
using Game.Controller;
namespace Game.Condition
{
    [Condition(ConditionType.BrachConcrete)]
    [Serializable]
    public class BrachConcreteCondition : EqualityCondition
    {
        public int BranchId;
        public int Amount;

        protected override bool InnerCheck()
        {
            // BranchId is used as a direct index into Branches.
            return Check(_.GameController.CurrentSession.Branches[BranchId].Amount, Amount);
        }
    }
}

/*
 * Compares how many regions a nation currently holds against Amount, using the chosen operand.
 */
using System;
using System.Linq;
using Game.Condition.Base;
using Game.Controller;
using Game.Logic;
namespace Game.Condition
{
    [Condition(ConditionType.RegionCount)]
    [Serializable]
    public class RegionCountCondition : EqualityCondition
    {
        public int NationId;
        public int Amount;

        protected override bool InnerCheck()
        {
            Nation nation;
            // A NationId missing from the session fails the condition instead of throwing.
            if (!_.GameController.CurrentSession.Nations.TryGetValue(NationId, out nation))
            {
                return false;
            }

            return Check(nation.CurrentRegions.Count, Amount);
        }
    }
}

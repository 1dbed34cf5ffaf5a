/*
 * Compares a nation's relation toward another nation with a target relation value, using the
 * chosen operand.
 */
using DataProvider.Entries;
using Game.Condition.Base;
using Game.Controller;
using Game.Logic;
using System;
namespace Game.Condition
{
    [Condition(ConditionType.Relation)]
    [Serializable]
    public class RelationCondition : EqualityCondition
    {
        public int NationId;
        public NationEntry.Relations Relation;
        /// <summary>
        /// The default of -1 skips the existence check for the other nation, but -1 is still passed
        /// to GetRelationWith.
        /// </summary>
        public int TargetRelationWith = -1;

        protected override bool InnerCheck()
        {
            Nation nation;
            if (!_.GameController.CurrentSession.Nations.TryGetValue(NationId, out nation))
            {
                return false;
            }
            
            Nation target;
            // A non-negative id that is not in the session makes the condition fail.
            if (TargetRelationWith >= 0 && !_.GameController.CurrentSession.Nations.TryGetValue(TargetRelationWith, out target))
            {
                return false;
            }


            // Relations compare by their enum order, so GreaterThan means a relation declared
            // after Relation.
            return Check(nation.GetRelationWith(TargetRelationWith), Relation);
        }
    }
}

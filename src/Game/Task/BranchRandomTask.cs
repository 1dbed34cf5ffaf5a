/*
 * Task that adds Amount to up to TimesCount different branches picked at random.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using Game.Task.Base;
using UnityEngine;

namespace Game.Task
{
    using Helpers;
    [Serializable]
    [Task(TaskType.BrachRandom)]
    public class BranchRandomTask : BaseTask
    {
        public int Amount;
        public int TimesCount;

        [IgnoreDataMember]
        public override TaskType Type
        {
            get { return TaskType.BrachRandom; }
        }

        public override void Run()
        {
            // Copies the keys, so picked ids can be removed without touching the session's
            // dictionary.
            int[] branchIds = _.GameController.CurrentSession.Branches.Keys.ToList().ToArray();

            for (int i = 0; i < TimesCount && branchIds.Length > 0; i++)
            {
                // Random.Range with int arguments excludes the upper bound, so every index of the
                // array can be chosen.
                int id = branchIds[UnityEngine.Random.Range(0, branchIds.Length)];
                // Dropping the picked id stops a branch from being chosen twice; the loop ends
                // once all are used, so TimesCount 5 with 3 branches changes 3.
                branchIds = branchIds.Where(b => b != id).ToArray();

                _.GameController.CurrentSession.IncreaseBranchLevel(id, Amount);
            }
        }

        public override bool Check()
        {
            return true;
        }
        
        public override Tuple<int, Sprite> GetData()
        {
            // No single branch is known in advance, so no sprite is returned.
            return Tuple.Create(Amount, (Sprite)null);
        }

        public override string ToString()
        {
            // The custom format shows positive values with a plus sign, negative ones with a minus
            // sign, and zero as 0.
            return String.Format("{0} to {1} random branches", Amount.ToString("+##;-##;0"), TimesCount);
        }
    }
}

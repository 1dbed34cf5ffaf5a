/*
 * Task that sets one branch to an exact amount by passing the difference to the session, so the
 * usual branch-updated event still fires.
 */
using System;
using System.Runtime.Serialization;
using Game.Task.Base;
using Helpers.Extension;
using UnityEngine;

namespace Game.Task
{
    using Helpers;
    [Serializable]
    [Task(TaskType.BrachConcreteSet)]
    public class BrachConcreteSetTask : BaseTask
    {
        public int BranchId;
        public int Amount;

        [IgnoreDataMember]
        public override TaskType Type
        {
            get { return TaskType.BrachConcreteSet; }
        }

        public override void Run()
        {
            int prevAmount = _.GameController.CurrentSession.Branches[BranchId].Amount;
            // Example: a current amount of 4 with Amount 7 adds 3; a current amount of 9 adds -2.
            _.GameController.CurrentSession.IncreaseBranchLevel(BranchId, Amount - prevAmount);
        }

        public override bool Check()
        {
            // Setting an exact amount is always allowed.
            return true;
        }

        public override Tuple<int, Sprite> GetData()
        {
            return Tuple.Create(Amount, _.GameController.CurrentSession.Branches[BranchId].Entry.IconBig.Sprite);
        }

        public override string ToString()
        {
            return String.Format("set {0} to {1}", _.GameController.CurrentSession.Branches[BranchId].Entry.Name, Amount);
        }
    }
}

/*
 * Task that adds a fixed, possibly negative, amount to one branch through the session.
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
    [Task(TaskType.BrachConcrete)]
    public class BrachConcreteTask : BaseTask
    {
        public int BranchId;
        public int Amount;

        [IgnoreDataMember]
        public override TaskType Type
        {
            get { return TaskType.BrachConcrete; }
        }

        public override void Run()
        {
            _.GameController.CurrentSession.IncreaseBranchLevel(BranchId, Amount);
        }

        public override bool Check()
        {
            int prevAmount = _.GameController.CurrentSession.Branches[BranchId].Amount;
            // Allowed only if the branch would not drop below zero: with a current 3, Amount -5
            // fails and -3 passes.
            return prevAmount + Amount >= 0;
        }

        public override Tuple<int, Sprite> GetData()
        {
            // Reports the signed amount with the branch's large icon.
            return Tuple.Create(Amount, _.GameController.CurrentSession.Branches[BranchId].Entry.IconBig.Sprite);
        }

        public override string ToString()
        {
            return String.Format("{0} to {1}", Amount.ToSignString(), _.GameController.CurrentSession.Branches[BranchId].Entry.Name);
        }
    }
}

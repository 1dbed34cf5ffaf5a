/*
 * Task that adds a possibly negative amount to the session's money.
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
    [Task(TaskType.Money)]
    public class MoneyTask : BaseTask
    {
        public int Amount;

        [IgnoreDataMember]
        public override TaskType Type
        {
            get { return TaskType.Money; }
        }

        public override void Run()
        {
            _.GameController.CurrentSession.IncreaseMoney(Amount);
        }

        public override bool Check()
        {
            // Allowed only if money stays at zero or above: with 100 money, Amount -100 passes and
            // -101 fails.
            return _.GameController.CurrentSession.Money + Amount >= 0;
        }

        public override Tuple<int, Sprite> GetData()
        {
            // Shows the signed amount with the shared money icon.
            return Tuple.Create(Amount, _.DataProvider.DataRaw.MoneyIcon);
        }

        public override string ToString()
        {
            return Amount.ToSignString() + " money";
        }
    }
}

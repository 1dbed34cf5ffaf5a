/*
 * Task that changes one nation's relation with another to NewRelation, passing Force along; it
 * does nothing when the nation is not in the current session.
 */
using System;
using System.Runtime.Serialization;
using DataProvider.Entries;
using Game.Task.Base;
using UnityEngine;

namespace Game.Task
{
    using Helpers;
    [Serializable]
    [Task(TaskType.Diplomacy)]
    public class DiplomacyTask : BaseTask
    {
        public int NationId;
        /// <summary>
        /// The other side of the relation change, handed as it is to ChangeRelation; defaults to
        /// -1.
        /// </summary>
        public int ChangeRelationWith = -1;
        public NationEntry.Relations NewRelation;
        public bool Force;

        [IgnoreDataMember]
        public override TaskType Type
        {
            get { return TaskType.Diplomacy; }
        }

        public override void Run()
        {
            Logic.Nation nation;

            if (_.GameController.CurrentSession.Nations.TryGetValue(NationId, out nation))
                nation.ChangeRelation(ChangeRelationWith, NewRelation, Force);
        }

        public override bool Check()
        {
            return true;
        }

        public override Tuple<int, Sprite> GetData()
        {
            Logic.Nation nation;

            // An absent nation yields an empty tuple instead of throwing.
            if (!_.GameController.CurrentSession.Nations.TryGetValue(NationId, out nation))
                return new Tuple<int, Sprite>();

            // The relation enum is reported as its number, together with the nation's flag.
            return Tuple.Create((int)NewRelation, _.GameController.CurrentSession.Nations[NationId].Entry.FlagIcon.Sprite);
        }

        public override string ToString()
        {
            return NationId + " will change relation to " + NewRelation;
        }
    }
}

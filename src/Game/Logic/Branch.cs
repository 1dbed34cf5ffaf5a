/*
 * Tracks one branch's amount and prison countdown, and runs the data-driven tasks tied to them.
 * The constructor resolves the entry's task ids through _.DataProvider.TaskEntries, grouping the
 * amount-keyed ones so OnTurnEnd can fetch the tasks for the current Amount. SolveConspiracy sends
 * the current session a level delta for Entry.Id, and then either starts a prison countdown of
 * Entry.PrisonTurns (violent) or runs the peaceful tasks. While PrisonTurns is above zero,
 * IncreaseAmount is ignored and OnTurnEnd counts down instead of running amount tasks. Load copies
 * only Amount and PrisonTurns, so the task collections must already come from the entry
 * constructor.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.Serialization;
using DataProvider.Entries;
using Game.Controller.Map;
using Helpers.EditorHelper;
using Helpers.Extension;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

namespace Game.Logic
{
    public class Branch
    {
        #region FIELDS
        [IgnoreDataMember] public readonly BranchEntry Entry;

        /// <summary>
        /// Keyed by an exact amount value; at turn end only the tasks under the key equal to Amount
        /// run, and amounts with no key run nothing.
        /// </summary>
        [IgnoreDataMember] public Dictionary<int, ReadOnlyCollection<TaskEntry>> TasksByAmount;
        [IgnoreDataMember] public ReadOnlyCollection<TaskEntry> ResolveConspiracyPeacefulTasks;
        [IgnoreDataMember] public ReadOnlyCollection<TaskEntry> InPrisonTurnTasks;
        #endregion
        
        #region LIFECYCLE
        public Branch() { }

        public Branch(BranchEntry entry, int initialAmount)
        {
            Entry = entry;
            Amount = initialAmount;            
            
            // GroupBy on Item0 gathers every pair sharing an amount, so several tasks can sit
            // under one key, in the entry's order.
            TasksByAmount = Entry.TaskByAmount
                .GroupBy(p => p.Item0)
                .ToDictionary(g => g.Key, g => g.Select(p => _.DataProvider.TaskEntries[p.Item1]).ToList().AsReadOnly());
            
            ResolveConspiracyPeacefulTasks = Entry.ResolveConspiracyPeacefulTasks
                .Select(p => _.DataProvider.TaskEntries[p]).ToList().AsReadOnly();
            
            InPrisonTurnTasks = Entry.InPrisonTurnTasks
                .Select(p => _.DataProvider.TaskEntries[p]).ToList().AsReadOnly();
        }
        #endregion
        
        #region PROPERTIES
        public int Amount { get; private set; }
        public int PrisonTurns { get; private set; }
        
        /// <summary>
        /// PrisonTurns only decreases while above zero, so the branch turns active exactly when the
        /// countdown reaches zero.
        /// </summary>
        [IgnoreDataMember] public bool IsActive => PrisonTurns <= 0;
        #endregion
        
        #region PRIVATE
        private void SetAmount(int amount)
        {
            // Clamps at zero, e.g. Amount 3 plus -5 gives 0 rather than -2.
            Amount = Math.Max(0, amount);
        }
        #endregion
        
        #region PUBLIC
        public void IncreaseAmount(int amount)
        {
            if (!IsActive) return;
            
            SetAmount(Amount + amount);
        }

        public void SolveConspiracy(bool violent)
        {
            if (violent)
            {
                // The delta -Amount is the change that would bring the level to zero, and it is
                // sent before PrisonTurns is set.
                _.GameController.CurrentSession.IncreaseBranchLevel(Entry.Id, -Amount);
                
                PrisonTurns = Entry.PrisonTurns;
            }
            else
            {
                // Delta is target minus current, e.g. ConspiracyAmountPeacful 2 with Amount 5
                // sends -3.
                _.GameController.CurrentSession.IncreaseBranchLevel(Entry.Id, Entry.ConspiracyAmountPeacful - Amount);
                
                ResolveConspiracyPeacefulTasks.RunTasks();
            }
        }

        public void OnTurnEnd()
        {
            if (IsActive)
            {
                ReadOnlyCollection<TaskEntry> collection;
                if (!TasksByAmount.TryGetValue(Amount, out collection)) return;
                
                collection.RunTasks();
            }
            else
            {
                if (PrisonTurns > 0)
                {
                    PrisonTurns--;

                    // Prison tasks run after the decrement, so they also run on the last prison
                    // turn.
                    InPrisonTurnTasks.RunTasks();
                    
                    // Release pushes the level toward Entry.ConspiracyAmountViolent, e.g.
                    // PrisonTurns 1 becomes 0, and Amount 1 with violent amount 4 sends +3.
                    if (IsActive)
                        _.GameController.CurrentSession.IncreaseBranchLevel(Entry.Id, Entry.ConspiracyAmountViolent - Amount);
                }
            }
        }

        public void Load(Branch value)
        {
            Amount = value.Amount;
            PrisonTurns = value.PrisonTurns;
        }
        #endregion
    }
}

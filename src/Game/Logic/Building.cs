/*
 * Holds one building's level with the tasks tied to it: tasks run at each turn end at the current
 * level, and price tasks that must all pass to reach the next level. The constructor turns the
 * entry's (level, task id) pairs into per-level collections, and UpdateLevel then picks
 * EndTurnTasks for Level and CurrentPrice for Level + 1. UpdateLevel has to follow every change to
 * Level, which the constructor, TryIncreaseLevel and Load each do. A negative level leaves the
 * building inactive, so its turn-end tasks are skipped.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.Serialization;
using DataProvider.Entries;
using Game.Controller.Map;
using Helpers.EditorHelper;
using Helpers.Extension;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Game.Logic
{
    public class Building
    {
        #region FIELDS
        [IgnoreDataMember] public readonly BuildingEntry Entry;

        /// <summary>
        /// Keyed by the level being bought: the price under key 3 is paid to go from level 2 to 3.
        /// </summary>
        [IgnoreDataMember] public Dictionary<int, ReadOnlyCollection<TaskEntry>> TaskPriceByLevel { get; private set; }
        [IgnoreDataMember] public Dictionary<int, ReadOnlyCollection<TaskEntry>> TaskByLevel { get; private set; }
        [IgnoreDataMember] public ReadOnlyCollection<TaskEntry> EndTurnTasks;
        [IgnoreDataMember] public ReadOnlyCollection<TaskEntry> CurrentPrice;
        #endregion
        
        #region LIFECYCLE
        public Building() { }

        public Building(BuildingEntry entry, int initialLevel)
        {
            Entry = entry;
            
            // Both maps must exist before UpdateLevel runs below, since it reads them.
            TaskByLevel = Entry.TaskByLevel
                .GroupBy(p => p.Item0)
                .ToDictionary(g => g.Key, g => g.Select(p => _.DataProvider.TaskEntries[p.Item1]).ToList().AsReadOnly());
            
            TaskPriceByLevel = Entry.TaskPriceByLevel
                .GroupBy(p => p.Item0)
                .ToDictionary(g => g.Key, g => g.Select(p => _.DataProvider.TaskEntries[p.Item1]).ToList().AsReadOnly());            
            
            Level = initialLevel;
            UpdateLevel();
        }
        #endregion
        #region PROPERTIES
        public int Level { get; private set; }
        [IgnoreDataMember] public bool IsActive => Level >= 0;
        #endregion
        
        #region PRIVATE
        private void UpdateLevel()
        {
            // An unknown level gets an empty collection, so OnTurnEnd can run it with no null
            // check.
            if(!TaskByLevel.TryGetValue(Level, out EndTurnTasks))
                EndTurnTasks = new ReadOnlyCollection<TaskEntry>(new List<TaskEntry>());

            // On a miss TryGetValue writes null into CurrentPrice, which is the value
            // TryIncreaseLevel tests first.
            TaskPriceByLevel.TryGetValue(Level + 1, out CurrentPrice);
        }
        #endregion
        
        #region PUBLIC
        public bool TryIncreaseLevel()
        {
            // A null price marks the highest level: there is no next level to pay for.
            if(CurrentPrice == null)
                return false;

            // Every price task must pass Check before any is run, so none of the price runs when
            // one check fails.
            if(CurrentPrice.Any(p => !p.Check()))
            {
                _.GUIManager.MessageBoxPanel.Show("Не хватает ресурсов", "Понятно", null);
                return false;
            }
            
            CurrentPrice.RunTasks();
        
            // Level goes up only after the price has run, and UpdateLevel then moves both the
            // end-turn tasks and the next price forward.
            Level++;
            UpdateLevel();
            
            _.AnalyticsController.BuildingUpgraded(this);
            return true;
        }

        public void OnTurnEnd()
        {
            if (!IsActive) return;
            
            EndTurnTasks.RunTasks();
        }

        public void Load(Building value)
        {
            // Rebuilds EndTurnTasks and CurrentPrice from the loaded level, using the maps this
            // instance built in its constructor.
            Level = value.Level;
            UpdateLevel();
        }
        #endregion
    }
}

/*
 * Runs a timed event's tasks once per completed turn until Entry.Duration turns have passed. Start
 * resets the counter and activates the event, refusing only when it has completed and is not
 * repeatable. CompleteTurn invokes its callback exactly once whether or not the event is active,
 * running the tasks and advancing the counter first when it is. Load restores the counter and both
 * flags.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.Serialization;
using DataProvider.Entries;
using Game.Controller.Map;
using Helpers.Extension;
using UnityEngine;

namespace Game.Logic
{
    public class GameEvent
    {
        #region FIELDS
        [IgnoreDataMember] public readonly GameEventEntry Entry;

        [IgnoreDataMember] public ReadOnlyCollection<TaskEntry> Tasks;
        #endregion
        
        #region LIFECYCLE
        public GameEvent() { }
        public GameEvent(GameEventEntry entry)
        {
            CurrentTurn = 0;
            Entry = entry;
            
            Tasks = Entry.TaskIds
                .Select(id => _.DataProvider.TaskEntries[id]).ToList().AsReadOnly();
        }
        #endregion
        #region PROPERTIES
        public int CurrentTurn { get; private set; }
        public bool IsActive { get; private set; }
        public bool IsCompleted { get; private set; }
        #endregion
        #region PUBLIC
        public void Start()
        {
            // A running, not yet completed event can be started again, which resets its counter to
            // zero.
            if (IsCompleted && !Entry.IsRepeatable)
            {
                Debug.Log($"[GameEvent] Start :: Can't start event IsCompleted={IsCompleted} or IsRepeatable={Entry.IsRepeatable}");
                return;
            }

            CurrentTurn = 0;
            IsCompleted = false;
            IsActive = true;
        }

        public void CompleteTurn(Action callback)
        {
            if(!IsActive)
            {
                callback();
                return;
            }
            
            Tasks.RunTasks();
            
            CurrentTurn++;
            
            // With Duration 3 the event stays active after turns 1 and 2, and after the third
            // CurrentTurn 3 is not below 3. A Duration of 0 or less still gives one turn of tasks.
            IsActive = CurrentTurn < Entry.Duration;

            // Completed is set only by running out of turns, never by an inactive call.
            IsCompleted = !IsActive;
            
            callback();
        }

        public void Load(GameEvent value)
        {
            CurrentTurn = value.CurrentTurn;
            IsActive = value.IsActive;
            IsCompleted = value.IsCompleted;
        }
        #endregion
    }
}

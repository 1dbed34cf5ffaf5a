/*
 * Builds a question's two answers: button texts fall back to defaults when the entry's keys are
 * empty, and each answer's task list is resolved from task ids. A failure while resolving is
 * logged instead of thrown.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using DataProvider.Entries;
using Game.Controller.Map;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Game.Logic
{
    public class Question
    {
        #region FIELDS
        public readonly QuestionEntry Entry;

        public string PositiveText;
        public string NegativeText;
        
        public ReadOnlyCollection<TaskEntry> Positive;
        public ReadOnlyCollection<TaskEntry> Negative;
        #endregion
        
        public Question(QuestionEntry entry)
        {
            Entry = entry;
            
            // A non-empty key is used as the button text as it stands.
            PositiveText = string.IsNullOrEmpty(Entry.PositiveTextKey) ? "Да" : Entry.PositiveTextKey;
            NegativeText = string.IsNullOrEmpty(Entry.NegativeTextKey) ? "Нет" : Entry.NegativeTextKey;

            // If resolving Positive throws, both lists stay null; if only Negative throws,
            // Positive is kept and Negative stays null.
            try
            {
                Positive = Entry.PositiveTaskIds
                    .Select(id => _.DataProvider.TaskEntries[id]).ToList().AsReadOnly();
                Negative = Entry.NegativeTaskIds
                    .Select(id => _.DataProvider.TaskEntries[id]).ToList().AsReadOnly();
            }
            catch (Exception e)
            {
                Debug.LogError($"[Question] Exception in Question#{Entry.Id}");
                Debug.LogException(e);
            }
        }
    }
}

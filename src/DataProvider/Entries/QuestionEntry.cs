/*
 * Serializable question tied to a turn index and a branch, with a body key and the text keys and
 * task ids for positive and negative answers.
 */
using System;

namespace DataProvider.Entries {
    [Serializable]
    public class QuestionEntry : BaseEntry {
        public int TurnIndex; 
        public int BranchId;

        public string BodyKey;
        
        public string PositiveTextKey;
        public int[] PositiveTaskIds;
        
        public string NegativeTextKey;
        public int[] NegativeTaskIds;

        public int Year = 999;

    }
}

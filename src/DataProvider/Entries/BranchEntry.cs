/*
 * Serializable settings for one branch: icons, description, tasks keyed by amount, an army flag,
 * and conspiracy and prison settings. Its task-id arrays default to empty rather than null, and
 * prison lasts three turns unless overridden.
 */
using System;
using Helpers.EditorHelper;
using UnityEngine;

namespace DataProvider.Entries
{
    [Serializable]
    public class BranchEntry : BaseEntry
    {
        public EditorHelper.SpriteJson Icon;
        public EditorHelper.SpriteJson IconBig;
        public string Description;
        public EditorHelper.PairIntInt[] TaskByAmount;
        public bool IsArmyBranch;
        
        public int[] ResolveConspiracyPeacefulTasks = new int[0];                                                                                                                 
        public int[] InPrisonTurnTasks = new int[0];
        public int PrisonTurns = 3;
        public int ConspiracyAmountPeacful = 5;
        public int ConspiracyAmountViolent = 3;

    }
}

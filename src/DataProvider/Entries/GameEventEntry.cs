/*
 * Serializable settings for a game event: its image, background colour and duration, whether it
 * fires at turn start or end, whether it repeats, a gating condition, and task ids.
 */
using System;
using Game.Condition.Base;
using Helpers.EditorHelper;
using UnityEngine;

namespace DataProvider.Entries
{
    [Serializable]
    public class GameEventEntry : BaseEntry
    {
        public enum TriggerPoint
        {
            AtStartOfTurn,
            AtEndOfTurn
        }

        public EditorHelper.SpriteJson Image;
        public EditorHelper.ColorJson BackgroundColor;
        public int Duration;
        public TriggerPoint Trigger;
        public bool IsRepeatable;
        public BaseCondition Condition;


        public int[] TaskIds;
    }
}

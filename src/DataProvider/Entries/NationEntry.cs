/*
 * Serializable settings for a foreign nation: leader and flag icons, texts, a proposal delay that
 * defaults to four, the starting army and its increment, trade task ids, and four conditions for
 * trade and peace.
 */
using System;
using Game.Condition.Base;
using Helpers.EditorHelper;

namespace DataProvider.Entries
{
    [Serializable]
    public class NationEntry : BaseEntry
    {
        public enum Relations
        {
            Neutral,
            Friendly,
            Enemy
        }

        public EditorHelper.SpriteJson LeaderIcon;
        public EditorHelper.SpriteJson FlagIcon;
        public string Description;
        public string LeaderName;
        public int ProposalDelay = 4;

        public int ArmyStartingCount;
        public int ArmyIncrementSpeed;
        public int[] TradeTaskIds;
        public BaseCondition TradeCondition;
        public BaseCondition PeaceCondition;
        public BaseCondition WillMakeTradeCondition;
        public BaseCondition WillMakePeaceCondition;

    }
}

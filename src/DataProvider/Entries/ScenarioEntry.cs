/*
 * Serializable definition of a whole scenario. It holds the activation and lock state, win targets
 * and score, starting money, and the branches, buildings, events and nations it uses. It also
 * holds the map position and regions, fort price and defence per level, help screen content,
 * end-of-turn tasks, and the texts shown for winning, losing, locking and sharing.
 */
using System;
using Helpers.EditorHelper;
using Helpers.EditorHelper.Attributes;
using UnityEngine;

namespace DataProvider.Entries
{
    [Serializable]
    public class ScenarioEntry : BaseEntry
    {
        public bool IsActive = true;
        public bool IsLocked;
        public bool IsPremium;
        public int WinTurnCount = 10;
        public int WinScore = 300;

        /// <summary>
        /// Both per-slot target arrays default to six entries, each set to 1.
        /// </summary>
        public int[] WinTargetBranches = {1, 1, 1, 1, 1, 1};
        public int[] WinTargetBuildings = {1, 1, 1, 1, 1, 1};
        public int WinTargetCapturedRegions = 3;
        public int WinTargetFortLevels = 10;

        public string WinTargetOpponentName = "ЛИДЕР_9000";
        public int WinScoreEqual = 5;
        public int LockedByScenarioId = -1;
        public string GooglePlayIAPId;
        public EditorHelper.SpriteJson FlagIcon;

        public EditorHelper.SpriteJson Image;
        public int InitialMoney;
        public int[] BranchIds;
        public int[] BuildingIds;
        public int[] GameEventIds;
        public EditorHelper.NationHelper[] Nations;

        [Label("Building Id", "Starting amount")]
        public EditorHelper.PairIntInt[] InitialBranchAmounts;

        [Label("Building Id", "Starting level")]
        public EditorHelper.PairIntInt[] InitialBuildingLevels;

        public float MapInitialPositionX;
        public float MapInitialPositionY;
        public EditorHelper.ColorJson Color;

        [Label("Level", "Price")]
        public EditorHelper.PairIntInt[] FortTaskPriceByLevel;

        public int[] FortDefenceByLevel;

        public MapRegionEntry[] MapRegionEntries;

        [Multiline]
        public string[] WinTextByReasons = new string[2];

        [Multiline]
        [Label("0:money, 1:capital, 2:reg, 3:br20+, 4:br0")]
        public string[] LoseTextByReasons = new string[5];

        [Multiline]
        public string QuestionTreatment = "Чем будем руководить, товарищ Сталин?";
        
        public int FreeSessionHelpAdvice = 3;

        public EditorHelper.SpriteJson[] HelpImages;

        [Multiline]
        public string HelpDescription;

        public string HelpTopText;
        public string HelpTopDate;

        public EditorHelper.AudioClipJson HelpSound;

        /// <summary>
        /// Question ids are kept as bracketed text, unlike EndTurnTasks, which is an int array that
        /// defaults to empty.
        /// </summary>
        public string QuestionIds = "[20-343]";
        public int[] EndTurnTasks = new int[0];

        public string StartingRegions = "[2-2][5-5][8-40]";
        public string MapPath = "Map/Map";
        public string OurNationName = "HORDE";
        public float HelpDescriptionScrollSpeed = 100;


        /// <summary>
        /// There is one flag per lose reason, matching the five LoseTextByReasons labels. Only
        /// CanLoseByBranch0 is off by default.
        /// </summary>
        public bool CanLoseByMoney = true;
        public bool CanLoseByCapital = true;
        public bool CanLoseByRegions = true;
        public bool CanLoseByBranch0;
        public bool CanLoseByBranch20 = true;

        public bool LockButtonToUrl = false;
        public bool LockButtonToCustomUrl = false;
        public string LockText = "СКОРО";
        public string LockButtonCustomUrl = "http://shop.example";

        public string SharingText = "Я был ИМЯ\nи набрал {0} очков";        
    }
}

/*
 * Serializable settings for one building: an icon and info image, multiline texts, task id and
 * task price per level as labelled int pairs, and a score multiplier that defaults to 20.
 */
using System;
using Helpers.EditorHelper;
using Helpers.EditorHelper.Attributes;
using UnityEngine;

namespace DataProvider.Entries
{
    [Serializable]
    public class BuildingEntry : BaseEntry
    {
        public EditorHelper.SpriteJson Icon;
        public EditorHelper.SpriteJson InfoImage;
        
        [Multiline]
        public string InfoName;
        
        [Multiline]
        public string Description;
        
        [Label("Level", "TaskId")]
        public EditorHelper.PairIntInt[] TaskByLevel;
        
        [Label("Level", "Price")]
        public EditorHelper.PairIntInt[] TaskPriceByLevel;
        
        public int ScoreMultiplier = 20;
    }
}

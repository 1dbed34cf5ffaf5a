/*
 * Serializable settings for a map region: priority, base defence, fort level (default -1), capture
 * and lose task ids, and a capital flag.
 */
using System;

namespace DataProvider.Entries
{
    [Serializable]
    public class MapRegionEntry : BaseEntry
    {
        public int Prioruty;
        public int BaseDefence = 1;
        public int DefaultFortLevel = -1;
        public int[] CaptureTaskIds;
        public int[] LoseTaskIds;
        public bool IsCapital;
    }
}

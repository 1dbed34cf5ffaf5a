using Assets.Scripts.IAP;
using UnityEngine;

namespace DataProvider
{
    /// <summary>
    /// Assets and settings shared by the whole game, loaded from Data/DataRaw.
    /// </summary>
    public class DataRaw : ScriptableObject
    {
        public string[] Donaters;
        public Sprite MoneyIcon;
        /// <summary>
        /// Indexed by NationEntry.Relations.
        /// </summary>
        public Sprite[] RelationIcons;
        public int[] BannerTurnIndex;
        public string ShareAndroid;
        public IAPProductInfo[] IAPProducts;
    }
}

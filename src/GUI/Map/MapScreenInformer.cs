/*
 * Holds the map screen's scene references, which are assigned on the prefab.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GUI.Map
{
    /// <summary>
    /// The map goes under MapHolder.
    /// </summary>
    public class MapScreenInformer : MonoBehaviour
    {
        public Transform MapHolder;
        public RegionInfoInformer RegionInfo;
        public Button BackButton;
        public Button SettingsButton;
        public ArmyCountInformer ArmyCountInformer;
    }
}

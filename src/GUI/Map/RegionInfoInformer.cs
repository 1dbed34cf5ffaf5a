using Helpers.UI;
using UnityEngine;
using UnityEngine.UI;

namespace GUI.Map
{
    /// <summary>
    /// The selected region's panel on the map screen.
    /// </summary>
    public class RegionInfoInformer : MonoBehaviour
    {
        public Text RegionName;
        public Text OwnerName;
        public Text DefenceText;
        public Text FortLevelText;
        public Button BuildFortButton;
        public UIBranchText FortPriceText;
        public Button AttackButton;
    }
}

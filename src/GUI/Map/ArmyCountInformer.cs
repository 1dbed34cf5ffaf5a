/*
 * Army-count dialog references: region and owner names, defence and win-rate labels, count slider
 * with its value, confirm and close buttons.
 */
using UnityEngine;
using Helpers.UI;
using UnityEngine.UI;

namespace GUI.Map
{
    public class ArmyCountInformer : MonoBehaviour
    {
        public Text RegionName;

        public Text OwnerName;

        public Text DefenceText;

        public Slider ArmyCountSlider;

        public UIBranchText ArmyCountText;

        public Text WinRateText;

        public Button ArmyCountButtonOk;
        public Button ArmyCountButtonClose;
        
    }
}

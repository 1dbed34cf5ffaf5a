/*
 * View references for the branch screen: the treatment text, the tile template cloned once per
 * branch, the input-blocking click lock, navigation and tutorial buttons, and the map region
 * counter.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GUI.Branch
{
    public class BranchScreenInformer : MonoBehaviour
    {
        public Text TreatmentText;
        public GameObject BranchInformerTemplate;

        public GameObject ClickLock;
        public Button BuildingsButton;
        public Button MapButton;
        public Button SettingsButton;

        public GameObject MapRegionCounterContainer;
        public Text MapRegionCounterText;
        public Button TutorialButton;
        public Button DiplomacyButton;
    }
}

using UnityEngine;
using UnityEngine.UI;

namespace GUI.Result
{
    /// <summary>
    /// BranchTemplate is copied for each branch, AttackTemplate for each attacker and its
    /// RegionTemplate for each attacked region.
    /// </summary>
    public class ResultScreenInformer : MonoBehaviour
    {
        public GameObject BranchTemplate;
        public Text MoneyText;
        public GameObject AttackTemplate;
        public Button NextButton;
    }
}

using UnityEngine;
using UnityEngine.UI;

namespace GUI.Result
{
    /// <summary>
    /// One branch row: its icon, name and the change shown.
    /// </summary>
    public class ResultBranchInformer : MonoBehaviour
    {
        public Image Icon;
        public Text Name;
        public Text Change;
    }

    /// <summary>
    /// One attacker with a row per attacked region.
    /// </summary>
    public class ResultAttackInformer : MonoBehaviour
    {
        public Text AttackerName;
        public GameObject RegionTemplate;
    }

    /// <summary>
    /// One attacked region: the flag of its owner before the attack, its name and the outcome.
    /// </summary>
    public class ResultRegionInformer : MonoBehaviour
    {
        public Image Flag;
        public Text RegionName;
        public Text Result;
    }
}

using UnityEngine;
using UnityEngine.UI;

namespace GUI.ScenarioSelect
{
    /// <summary>
    /// Parts of one scenario row.
    /// </summary>
    public class ScenarioInformer : MonoBehaviour
    {
        public Button Button;
        public Image Image;
        public Text Name;
        public Text LockText;
    }
}

using UnityEngine;
using UnityEngine.UI;

namespace GUI.Settings
{
    /// <summary>
    /// The credits panel of the settings screen.
    /// </summary>
    public class CreditsInformer : MonoBehaviour
    {
        public Button CloseButton;
    }
}

using UnityEngine;
using UnityEngine.UI;

namespace GUI
{
    /// <summary>
    /// The message text and the two buttons, each labelled by a child Text.
    /// </summary>
    public class MessageBoxPanelInformer : MonoBehaviour
    {
        public Text MessageText;
        public Button FirstButton;
        public Button SecondButton;
    }
}

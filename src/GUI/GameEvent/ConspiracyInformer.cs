/*
 * References for the conspiracy event panel: branch image, peaceful and violent buttons, peaceful
 * price and animation helper.
 */
using UnityEngine;
using UnityEngine.UI;
using Helpers.UI;
using Helpers;

namespace GUI.GameEvent
{
    public class ConspiracyInformer : MonoBehaviour
    {
        public Image BranchImage;
        public Button PeacefulButton;
        public Button ViolentButton;
        public UIBranchText PeacefulPrice;
        public AnimationHelper AnimationHelper;
    }
}

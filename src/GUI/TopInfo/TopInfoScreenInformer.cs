/*
 * UI references for the top bar, plus two colour styles that SetStyleIndex applies to the counters
 * and background.
 */
using UnityEngine;
using UnityEngine.UI;
namespace GUI.TopInfo
{
    public class TopInfoScreenInformer : MonoBehaviour
    {
        public Text MoneyCounter;
        public Text AdviceCounter;
        public Image Background;
        public Text TurnCounter;
        public Button[] ShopButtons;

        /// <summary>
        /// Index 0 gives dark text on a mostly transparent background (alpha 30 of 255), and index
        /// 1 gives white text on an opaque background. With these defaults, styleIndex must be 0 or
        /// 1.
        /// </summary>
        public Color[] StyledTextColor = new[] { Color.black, Color.white };
        public Color[] StyledBackColor = new Color[] { new Color32(52,57,62,30), new Color32(52,57,62,255) };

        public void SetStyleIndex(int styleIndex)
        {
            // TurnCounter is not restyled; only the money and advice texts and the background
            // change.
            MoneyCounter.color = StyledTextColor[styleIndex];
            AdviceCounter.color = StyledTextColor[styleIndex];
            Background.color = StyledBackColor[styleIndex];
        }
    }
}

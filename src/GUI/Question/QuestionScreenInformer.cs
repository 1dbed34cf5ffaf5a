using Helpers.UI;
using UnityEngine;
using UnityEngine.UI;

namespace GUI.Question
{
    /// <summary>
    /// Parts of the question screen; the task texts stay empty until an advice is used.
    /// </summary>
    public class QuestionScreenInformer : MonoBehaviour
    {
        public Image BranchIcon;
        public Text BranchName;
        public Text QuestionText;
        public Text YearText;

        public Button PositiveButton;
        public Text PositiveText;
        public UIBranchText PositiveTasks;

        public Button NegativeButton;
        public Text NegativeText;
        public UIBranchText NegativeTasks;

        public Button AdviceButton;
    }
}

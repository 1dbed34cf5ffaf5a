/*
 * Shows a question for a branch, with two answers that each carry their task lists. It returns the
 * chosen list through the onAnswer callback. One help advice per question can replace both lists
 * with the lists the advice manager gives back. Once that happens, those lists are shown and
 * handed to the callback.
 */
using System;
using System.Collections.ObjectModel;
using DataProvider.Entries;
using GUI.Base;
using Helpers.Extension;
using UnityEngine;

namespace GUI.Question
{
    /// <summary>
    /// Shows one question with its two answers; an advice drops the losses from both answers and
    /// shows what is left.
    /// </summary>
    [GUIComponent((int) GUIOrder.Normal, "GUI/Game/QuestionScreen")]
    public class QuestionScreen : GUIComponent<QuestionScreenInformer>
    {
        private Game.Logic.Question _question;
        private ReadOnlyCollection<TaskEntry> _positive;
        private ReadOnlyCollection<TaskEntry> _negative;
        private Action<ReadOnlyCollection<TaskEntry>> _onAnswer;
        /// <summary>
        /// Sent to analytics along with the answer.
        /// </summary>
        private bool _adviceUsed;

        public QuestionScreen(GUIManager guiManager, GameObject view) : base(guiManager, view)
        {
            // The lambdas read the fields when clicked, so after an advice the changed lists are
            // the ones passed on.
            Informer.PositiveButton.onClick.AddListener(() => Answer(0, _positive));
            Informer.NegativeButton.onClick.AddListener(() => Answer(1, _negative));
            Informer.AdviceButton.onClick.AddListener(OnAdviceClick);
        }

        public void ShowQuestion(Game.Logic.Branch branch, Game.Logic.Question question, ReadOnlyCollection<TaskEntry> positive,
            ReadOnlyCollection<TaskEntry> negative, Action<ReadOnlyCollection<TaskEntry>> onAnswer)
        {
            _question = question;
            _positive = positive;
            _negative = negative;
            _onAnswer = onAnswer;
            // Each question starts without an advice, with the advice button enabled again.
            _adviceUsed = false;

            Informer.BranchIcon.sprite = branch.Entry.Icon.Sprite;
            Informer.BranchName.text = branch.Entry.Name;
            Informer.QuestionText.text = question.Entry.BodyKey;
            Informer.YearText.text = question.Entry.Year.ToString();
            Informer.PositiveText.text = question.PositiveText;
            Informer.NegativeText.text = question.NegativeText;
            // Both task lists are passed as null until an advice is used.
            Informer.PositiveTasks.SetTaskText(null);
            Informer.NegativeTasks.SetTaskText(null);
            Informer.AdviceButton.interactable = true;
        }

        /// <summary>
        /// Without advices left, TryUseHelpAdvice opens the shop and nothing changes here.
        /// </summary>
        private void OnAdviceClick()
        {
            var helpAdviceManager = _.GameController.HelpAdviceManager;
            if (!helpAdviceManager.TryUseHelpAdvice())
            {
                return;
            }

            _adviceUsed = true;
            _positive = helpAdviceManager.GetChangedTasks(_positive);
            _negative = helpAdviceManager.GetChangedTasks(_negative);
            Informer.PositiveTasks.SetTaskText(_positive);
            Informer.NegativeTasks.SetTaskText(_negative);
            // Disabling the button limits the advice to one use per question.
            Informer.AdviceButton.interactable = false;
        }

        /// <summary>
        /// Option 0 is the positive answer, 1 the negative one.
        /// </summary>
        private void Answer(int option, ReadOnlyCollection<TaskEntry> tasks)
        {
            // Analytics record the answer before the callback, so the callback sees it already
            // logged.
            _.AnalyticsController.QuestionAnswered(_question, option, _adviceUsed);
            _onAnswer.SafeInvoke(tasks);
        }

        public override void OnDispose()
        {
        }
    }
}

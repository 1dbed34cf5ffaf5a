/*
 * Shows a branch's question on the screen and forwards the player's answer to the scenario
 * controller. Activation and deactivation continue immediately.
 */
using System;
using DataProvider.Entries;
using Game.Logic;
using GUI.Question;
using Helpers.Extension;

namespace Game.Controller
{
	public class QuestionGameController : BaseGameController<QuestionScreen>
	{
		public QuestionGameController(ScenarioController controller)
			: base(controller)
		{
		}

		protected override void OnActivate(Action callback)
		{
			callback.SafeInvoke();
		}

		protected override void OnDeactivate(Action callback)
		{
			callback.SafeInvoke();
		}

		public void InitializeQuestion(Branch branch, Question question)
		{
			// Only the answer result goes back to the controller; the branch and both outcomes are
			// passed to the screen.
			Screen.ShowQuestion(branch, question, question.Positive, question.Negative, (result) => { Controller.OnQuestionAnswered(result); });
		}
	}
}

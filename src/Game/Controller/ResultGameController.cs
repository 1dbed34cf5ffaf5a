/*
 * Plays the end-of-turn result screen in stages advanced by the screen's Next button. CompleteTurn
 * zeroes the display and plays the appear animation. FirstStep then runs the question tasks and
 * PreEndTurn, while session events subscribed on activation collect branch and money deltas. The
 * next press runs SecondStep, which resolves attacks and lists them grouped by attacker, or jumps
 * straight to nextCallback when there are none. Further presses show the deltas from the attacks
 * and then call nextCallback.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using DataProvider.Entries;
using Game.Logic;
using Game.Session;
using GUI.Result;
using Helpers;
using Helpers.Extension;

namespace Game.Controller
{
	public class ResultGameController : BaseGameController<ResultScreen>
	{
		private readonly Dictionary<Branch, int> _branchesDelta = new Dictionary<Branch, int>();
		private int _moneyDelta = 0;
		private Action _nextCallback;

		public ResultGameController(ScenarioController controller)
			: base(controller)
		{
		}

		/// <summary>
		/// Sums changes per branch, so +2 followed by -1 records 1.
		/// </summary>
		private void BranchUpdated(Branch branch, int amount)
		{
			if (!_branchesDelta.ContainsKey(branch))
			{
				_branchesDelta.Add(branch, amount);
				return;
			}

			_branchesDelta[branch] += amount;
		}

		private void MoneyUpdated(int amount)
		{
			_moneyDelta += amount;
		}

		private void FirstStep(ReadOnlyCollection<TaskEntry> questionTasks, Session.Session currentSession)
		{
			// Cleared first so only changes from the question tasks and PreEndTurn are shown.
			_branchesDelta.Clear();
			questionTasks.RunTasks();
			currentSession.PreEndTurn();
			_.CoroutineManager.StartCoroutine(Screen.OnBranchUpdate(_branchesDelta));
			// The money delta is reset only in CompleteTurn, so the figure covers everything since
			// then.
			Screen.SetMoneyDifference(0, _moneyDelta);
		}
		
		private void SecondStep(Session.Session currentSession)
		{
			// Cleared again so that changes from MakeAttacks are collected separately for
			// ThirdStep.
			_branchesDelta.Clear();
			foreach (var branch in currentSession.Branches.Values)
			{
				Screen.OnBranchUpdate(branch, 0);
			}

			currentSession.MakeAttacks();
			var attacksByAttacker = new Dictionary<string, List<Helpers.Tuple<UnityEngine.Sprite, string, bool>>>();
			foreach (var completedAttack in currentSession.CompletedAttacks)
			{
				// A null attacker is the player and is labelled with the scenario's nation name.
				// Likewise, a null Item2 uses the scenario flag.
				var key = completedAttack.Item1 == null ? _.GameController.CurrentSession.Scenario.OurNationName : completedAttack.Item1.Entry.Name;
				if (!attacksByAttacker.ContainsKey(key))
				{
					attacksByAttacker.Add(key, new List<Helpers.Tuple<UnityEngine.Sprite, string, bool>>());
				}

				var sprite = completedAttack.Item2 == null ? _.GameController.CurrentSession.Scenario.FlagIcon.Sprite : completedAttack.Item2.Entry.FlagIcon.Sprite;
				attacksByAttacker[key].Add(new Helpers.Tuple<UnityEngine.Sprite, string, bool>(sprite, completedAttack.Item3.Entry.Name, completedAttack.Item4));
			}

			if (attacksByAttacker.Count <= 0)
			{
				_nextCallback();
				return;
			}

			Screen.ShowAttacks(attacksByAttacker);
			Screen.OnNext = ThirdStep;
		}

		private void ThirdStep()
		{
			_.CoroutineManager.StartCoroutine(Screen.OnBranchUpdate(_branchesDelta));
			Screen.OnNext = _nextCallback;
		}

		protected override void OnActivate(Action callback)
		{
			// Deltas are collected only between OnActivate and OnDeactivate, which removes both
			// handlers.
			_.GameController.CurrentSession.OnBranchUpdated += BranchUpdated;
			_.GameController.CurrentSession.OnMoneyUpdated += MoneyUpdated;
			Screen.OnActivate();
			callback.SafeInvoke();
		}

		protected override void OnDeactivate(Action callback)
		{
			_.GameController.CurrentSession.OnBranchUpdated -= BranchUpdated;
			_.GameController.CurrentSession.OnMoneyUpdated -= MoneyUpdated;
			Screen.RemoveAttacks();
			callback.SafeInvoke();
		}

		public void CompleteTurn(ReadOnlyCollection<TaskEntry> questionTasks, Action nextCallback)
		{
			_moneyDelta = 0;
			_nextCallback = nextCallback;

			var currentSession = _.GameController.CurrentSession;
			// Every branch display is zeroed before the animation, and FirstStep then fills in the
			// deltas.
			foreach (var branch in currentSession.Branches.Values)
			{
				Screen.OnBranchUpdate(branch, 0);
			}

			_.CoroutineManager.StartCoroutine(Screen.PlayBranchAppearAnimation(() => FirstStep(questionTasks, currentSession)));
			Screen.OnNext = () => SecondStep(currentSession);
		}
	}
}

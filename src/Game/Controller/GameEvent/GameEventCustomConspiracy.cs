/*
 * At turn start, rolls a conspiracy chance for each active branch with a small amount. The first
 * hit shows a popup and holds the turn's callback until a button is pressed. The branch and
 * callback are kept in fields that the click handlers read. The peaceful choice resolves at once.
 * The violent choice plays an animation, then resolves, resets LastUsedBranchId and reports the
 * branch to the scenario controller. If no branch fires, the callback runs immediately.
 */
using System;
using System.Collections.Generic;
using GUI.GameEvent;
using Helpers.Extension;
using UnityEngine;

namespace Game.Controller.GameEvent
{
	public class GameEventCustomConspiracy
	{
		/// <summary>
		/// Keyed by branch amount. Only 0 has an entry, so branches with amounts 1 to 3 pass the
		/// `&gt; 3` check but find no key and are skipped.
		/// </summary>
		private readonly Dictionary<int, float> _conspiracyChances = new Dictionary<int, float>
		{
			{0, 0.5f}
		};

		private readonly GameEventController _controller;
		private readonly GameEventScreen _screen;
		private Logic.Branch _currentBranch;
		private Action _callback;

		public GameEventCustomConspiracy(GameEventController controller, GameEventScreen screen)
		{
			_screen = screen;
			_controller = controller;

			_screen.ConspiracyInformer.PeacefulButton.onClick.AddListener(OnPeacefulButtonClick);
			_screen.ConspiracyInformer.ViolentButton.onClick.AddListener(OnViolentButtonClick);
		}

		private void OnPeacefulButtonClick()
		{
			// Ignores clicks while no popup has been shown.
			if (_currentBranch == null)
				return;

			_screen.ConspiracyInformer.gameObject.SetActive(false);
			_currentBranch.SolveConspiracy(false);
			_callback();
		}

		private void OnViolentButtonClick()
		{
			if (_currentBranch == null)
				return;

			var informer = _screen.ConspiracyInformer;
			informer.AnimationHelper.Animator.SetTrigger("toprison");

			informer.AnimationHelper.OnAnimationEnd = () =>
			{
				// The handler clears itself on its first run, so a later animation end cannot
				// resolve the branch again.
				informer.AnimationHelper.OnAnimationEnd = null;
				informer.gameObject.SetActive(false);
				_currentBranch.SolveConspiracy(true);
				_.GameController.CurrentSession.LastUsedBranchId = -1;
				_controller.ScenarioController.OnPutToPrison(_currentBranch.Entry.Id);
				_callback();
			};
		}

		private void ShowConspiracyEvent(Logic.Branch branch, Action callback)
		{
			_currentBranch = branch;
			_callback = callback;

			var informer = _screen.ConspiracyInformer;
			informer.BranchImage.sprite = _currentBranch.Entry.IconBig.Sprite;
			informer.PeacefulPrice.SetTaskText(_currentBranch.ResolveConspiracyPeacefulTasks);
			// The peaceful button is disabled when its tasks fail their check, leaving the violent
			// choice as the only way to continue.
			informer.PeacefulButton.interactable = _currentBranch.ResolveConspiracyPeacefulTasks.CheckTasks();
			_.AudioManager.PlaySound(Audio.SoundType.GameEventCospiracy);
			informer.gameObject.SetActive(true);
		}

		public void OnTurnStart(Action callback)
		{
			foreach (var branch in _.GameController.CurrentSession.Branches.Values)
			{
				if (!branch.IsActive || branch.Amount > 3)
					continue;

				float chance;
				// Negative amounts are clamped to key 0. For example, amount -2 looks up 0 and
				// gets 0.5.
				if (!_conspiracyChances.TryGetValue(Mathf.Max(0, branch.Amount), out chance))
					continue;

				var roll = UnityEngine.Random.value;
				// Random.value lies in [0, 1], so with chance 0.5 a roll of 0.3 fires and a roll
				// of 0.7 does not.
				if (roll < chance)
				{
					ShowConspiracyEvent(branch, callback);
					// Returning here allows at most one conspiracy per turn and leaves the
					// callback to the button handlers.
					return;
				}
			}

			callback();
		}
	}
}

/*
 * Runs game events at the start of each turn. The conspiracy check goes first and may wait on a
 * popup until the player clicks a button. After it calls back, every eligible session event is
 * started, and each active event then completes its turn in sequence, with an informer panel shown
 * before the next one proceeds. Both turn handlers are registered with the session in the
 * constructor and unregistered in OnDispose, which also strips the conspiracy popup's button
 * listeners.
 */
using System;
using System.Linq;
using GUI.GameEvent;
using Helpers.Extension;

namespace Game.Controller.GameEvent
{
	public class GameEventController : BaseGameController<GameEventScreen>
	{
		private readonly GameEventCustomConspiracy _conspiracy;
		public readonly ScenarioController ScenarioController;

		public GameEventController(ScenarioController controller)
			: base(controller)
		{
			ScenarioController = controller;
			// The flags passed here must match the ones given to the unregistering calls in
			// OnDispose, which repeat them with an extra false.
			_.GameController.CurrentSession.SetupTurnCallback(OnTurnStart);
			_.GameController.CurrentSession.SetupTurnCallback(OnTurnEnd, true);
			// The conspiracy object adds listeners to Screen's buttons in its own constructor, so
			// it needs the Screen set up by the base constructor.
			_conspiracy = new GameEventCustomConspiracy(this, Screen);
		}

		/// <summary>
		/// Fills the informer from the event entry and shows it for WaitTime. Only after the
		/// coroutine hides it does the callback run, so the caller's continuation waits for the
		/// panel.
		/// </summary>
		private void ShowEvent(Logic.GameEvent @event, Action callback)
		{
			var informer = Screen.BaseEventInformer;
			informer.Name.text = @event.Entry.Name;
			informer.Image.sprite = @event.Entry.Image.Sprite;
			informer.Background.color = @event.Entry.BackgroundColor.Color;
			informer.TaskText.SetTaskText(@event.Tasks);
			informer.gameObject.SetActive(true);

			_.CoroutineManager.Wait(Screen.BaseEventInformer.WaitTime, () =>
			{
				informer.gameObject.SetActive(false);
				callback.SafeInvoke();
			});
		}

		/// <summary>
		/// Turns an event into a step that receives `next`. The event completes its turn, then it
		/// is shown, and `next` runs only once the informer hides, so events appear one at a time.
		/// </summary>
		private Action<Action> OnEventTurnEnd(Logic.GameEvent @event)
		{
			return (next) =>
			{
				@event.CompleteTurn(() => { ShowEvent(@event, next); });
			};
		}

		protected override void OnActivate(Action callback)
		{
			callback.SafeInvoke();
		}

		protected override void OnDeactivate(Action callback)
		{
			callback.SafeInvoke();
		}

		protected override void OnDispose()
		{
			_.GameController.CurrentSession.SetupTurnCallback(OnTurnStart, false, false);
			_.GameController.CurrentSession.SetupTurnCallback(OnTurnEnd, true, false);
			Screen.ConspiracyInformer.PeacefulButton.onClick.RemoveAllListeners();
			Screen.ConspiracyInformer.ViolentButton.onClick.RemoveAllListeners();
		}

		public void OnTurnEnd(Action callback)
		{
		}

		public void OnTurnStart(Action callback)
		{
			_conspiracy.OnTurnStart(() =>
			{
				foreach (var gameEvent in _.GameController.CurrentSession.GameEvents.Values)
				{
					// Skips events that are already running, finished and not repeatable, or whose
					// condition fails.
					if (gameEvent.IsActive || gameEvent.IsCompleted && !gameEvent.Entry.IsRepeatable || !gameEvent.Entry.Condition.Check())
						continue;

					gameEvent.Start();
				}

				// The filter runs after the start loop, so events started just now are included
				// with those already active.
				_.GameController.CurrentSession.GameEvents.Values
					.Where((e) => e.IsActive)
					.Select(OnEventTurnEnd)
					.InvokeAllByOne(callback);
			});
		}
	}
}

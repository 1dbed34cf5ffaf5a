/*
 * Sends Unity Analytics custom events: the game version on Initialize, a first-game event on
 * Dispose, and one event per gameplay action or session result. Action events read the current
 * session for its scenario id and turn, and send each value twice, raw and as a string under a key
 * ending in _str. Whether this run is the first game is captured once and attached to the win and
 * lose events.
 */
using System.Collections.Generic;
using Game.Logic;
using Helpers.Modules;
using UnityEngine;
using UnityEngine.Analytics;

namespace Kernel.Game
{
	public class AnalyticsController : IModule
	{
		public bool IsInitialized { get; set; }

		/// <summary>
		/// Captured once, so it stays true for the whole first run after the persisted flag
		/// changes.
		/// </summary>
		private bool _isFirstGame;

		public void Initialize()
		{
			// Read before IAPModule marks the first start as done.
			_isFirstGame = !_.DataProvider.GlobalData.IsNotFirstGameStart;
			Analytics.CustomEvent("version", new Dictionary<string, object>()
			{
				{"game_version", Application.version}
			});
			
			IsInitialized = true;
		}

		public void Dispose()
		{
			// Time.time is seconds since the game started, so this records how long the first run
			// lasted.
			if (_isFirstGame)
			{
				Analytics.CustomEvent("firstGame", new Dictionary<string, object>()
				{
					{"time", Time.time }
				});
			}
			
			IsInitialized = false;
		}

		/// <summary>
		/// Sends question_answered with the chosen option and whether advice was used.
		/// </summary>
		public void QuestionAnswered(Question question, int option,bool adviceUsed)
		{
			var session = _.GameController.CurrentSession;

			Analytics.CustomEvent("question_answered", new Dictionary<string, object>
			{
				{"question_id", question.Entry.Id},
				{"question_id_str", question.Entry.Id.ToString()},
				{"scenario_id", session.Scenario.Id},
				{"scenario_id_str", session.Scenario.Id.ToString()},
				{"turn", session.Turn},
				{"turn_str", session.Turn.ToString()},
				{"option", option},
				{"option_str", option.ToString()},
				{"adviceUsed",adviceUsed},
				{"adviceUsed_str",adviceUsed.ToString()}
			});
		}

		public void BuildingUpgraded(Building building)
		{
			var session = _.GameController.CurrentSession;

			Analytics.CustomEvent("building_upgraded", new Dictionary<string, object>
			{
				{"building_id", building.Entry.Id},
				{"building_id_str", building.Entry.Id.ToString()},
				{"scenario_id", session.Scenario.Id},
				{"scenario_id_str", session.Scenario.Id.ToString()},
				{"turn", session.Turn},
				{"turn_str", session.Turn.ToString()},
				{"building_level", building.Level},
				{"building_level_str", building.Level.ToString()}
			});
		}

		public void FortUpgraded(global::Game.Controller.Map.RegionController targetRegion)
		{
			var session = _.GameController.CurrentSession;

			Analytics.CustomEvent("fort_upgraded", new Dictionary<string, object>
			{
				{"region_id", targetRegion.Entry.Id},
				{"region_id_str", targetRegion.Entry.Id.ToString()},
				{"scenario_id", session.Scenario.Id},
				{"scenario_id_str", session.Scenario.Id.ToString()},
				{"turn", session.Turn},
				{"turn_str", session.Turn.ToString()},
				{"fort_level", targetRegion.FortLevel},
				{"fort_level_str", targetRegion.FortLevel.ToString()}
			});
		}

		/// <summary>
		/// Logged as attack_planned, with the army count and the result flag passed through
		/// unchanged.
		/// </summary>
		public void PlayerAttackedRegion(global::Game.Controller.Map.RegionController targetRegion, int armyCount, bool result)
		{
			var session = _.GameController.CurrentSession;

			Analytics.CustomEvent("attack_planned", new Dictionary<string, object>
			{
				{"target_region_id", targetRegion.Entry.Id},
				{"target_region_id_str", targetRegion.Entry.Id.ToString()},
				{"scenario_id", session.Scenario.Id},
				{"scenario_id_str", session.Scenario.Id.ToString()},
				{"turn", session.Turn},
				{"turn_str", session.Turn.ToString()},
				{"army_count", armyCount},
				{"army_count_str", armyCount.ToString()},
				{"result", result},
				{"result_str", result.ToString()}
			});
		}

		/// <summary>
		/// Session events send the scenario id as session_id, the lose reason by its enum name, and
		/// no _str duplicates.
		/// </summary>
		public void SessionLose(global::Game.Session.Session session, global::Game.Manager.GameCompleteManager.LoseType loseType)
		{
			Analytics.CustomEvent("session_lose", new Dictionary<string, object>
			{
				{"session_id", session.Scenario.Id},
				{"lose_reason", loseType.ToString()},
				{"left_money", session.Money},
				{"turn", session.Turn},
				{"helpadvice_used", session.AdviceUsedTimes},
				{"firstGame",_isFirstGame }
			});
		}

		/// <summary>
		/// Same fields as SessionLose except the lose reason.
		/// </summary>
		public void SessionWin(global::Game.Session.Session session)
		{
			Analytics.CustomEvent("session_win", new Dictionary<string, object>
			{
				{"session_id", session.Scenario.Id},
				{"left_money", session.Money},
				{"turn", session.Turn},
				{"helpadvice_used", session.AdviceUsedTimes},
				{"firstGame", _isFirstGame }
			});
		}
	}
}

/*
 * Renders a list of game tasks as one string whose icon tokens match a name-to-sprite table built
 * at startup. Awake fills inspectorIconList with money, relation, flag and branch sprites, and
 * fixes the separator and number formatters from the public flags. SetTaskText passes tasks to
 * AggregateTaskData, which uses the same name helpers, so text tokens and icon names agree. The
 * public flags are read only once, in Awake.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DataProvider.Entries;
using Game.Logic;
using Game.Task;
using Game.Task.Base;
using Helpers.Extension;
using UnityEngine;
using UnityEngine.UI.Extensions;

namespace Helpers.UI
{
	[Serializable]
	public class UIBranchText : TextPic
	{
		/// <summary>
		/// Prefixes joined with an id or enum name to form token names; branch id 3 gives
		/// "branch_3".
		/// </summary>
		private const string BranchKey = "branch_";
		private const string MoneyKey = "money";
		private const string FlagKey = "flag_";
		private const string RelationKey = "relation_";

		private bool _isInitialized;
		private string _separator;
		private Func<int, string> _moneyFunc;
		private Func<int, string> _branchFunc;

		public string SeparatorString = " ";
		public bool UseColor = false;
		public bool UseSign = false;
		public bool InvertedBranchOrder = false;
		public bool SeparatorNewLine = false;

		/// <summary>
		/// Returns empty for null or empty input; otherwise appends one fragment per task in array
		/// order, with the separator only between tasks. A task of none of the three handled types
		/// adds nothing but still gets a separator.
		/// </summary>
		private string AggregateTaskData(TaskEntry[] tasks)
		{
			if (tasks == null || tasks.Length <= 0)
			{				
				return string.Empty;
			}
			// Initializes on demand so text set before Unity calls Awake still has formatters and
			// a separator; this needs the current session to exist.
			if (!_isInitialized)
			{
				Awake();
			}
			int length = tasks.Length;
			var sb = new StringBuilder();
			for (int i = 0; i < length; i++)
			{

				var task = tasks[i].Data;
				var branchTask = task as BrachConcreteTask;
				if (branchTask != null)
				{
					// Branch
					if (InvertedBranchOrder)
					{
						sb.Append(_branchFunc(branchTask.Amount));
						sb.Append(" ");
						sb.Append(BranchIdToImageName(branchTask.BranchId));
					}
					else
					{
						sb.Append(BranchIdToImageName(branchTask.BranchId));
						sb.Append(" ");
						sb.Append(_branchFunc(branchTask.Amount));
					}
				}

				var moneyTask = task as MoneyTask;
				if (moneyTask != null)
				{
					// Money
					sb.Append(_moneyFunc(moneyTask.Amount));
					sb.Append(" ");
					sb.Append(MoneyToImageName());
				}

				var diplomacyTask = task as DiplomacyTask;
				if (diplomacyTask != null)
				{
					Nation whose;
					GameController.Instance.CurrentSession.Nations.TryGetValue(diplomacyTask.NationId, out whose);
					Nation changingWith;
					GameController.Instance.CurrentSession.Nations.TryGetValue(diplomacyTask.ChangeRelationWith, out changingWith);
					// A nation id missing from the session falls back to the scenario's own nation
					// name.
					sb.Append(whose != null ? whose.Entry.Name : GameController.Instance.CurrentSession.Scenario.OurNationName);
					sb.Append("    ");
					sb.Append(NationRelationToImageName(diplomacyTask.NewRelation));
					sb.Append("    ");
					sb.Append(changingWith != null ? changingWith.Entry.Name : GameController.Instance.CurrentSession.Scenario.OurNationName);
				}

				if (i < length - 1)
				{
					sb.Append(_separator);
				}
			}
			return sb.ToString();
		}

		protected override void Awake()
		{
			// Runs once and only in play mode; in the editor it returns before base.Awake, leaving
			// the icon list untouched.
			if (_isInitialized || !Application.isPlaying)
			{
				return;
			}

			PreserveAspect = true;
			raycastTarget = false;

			var iconList = new List<IconName>
			{
				new IconName()
				{
					name = MoneyToImageName(),
					sprite = _.DataProvider.DataRaw.MoneyIcon
				}
			};

			// RelationIcons is indexed by each relation's integer value, so it needs an entry for
			// every enum value.
			foreach(NationEntry.Relations value in Enum.GetValues(typeof(NationEntry.Relations)))
			{
				iconList.Add(new IconName()
				{
					name = NationRelationToImageName(value),
					sprite = _.DataProvider.DataRaw.RelationIcons[(int)value]
				});
			}

			iconList.AddRange(_.GameController.CurrentSession.Nations.Select((p) => new IconName()
			{
				name = NationIdToFlagImageName(p.Key),
				sprite = p.Value.Entry.FlagIcon.Sprite
			}));

			// Id -1 is paired with the scenario's own flag.
			iconList.Add(new IconName()
			{
				name = NationIdToFlagImageName(-1),
				sprite = _.GameController.CurrentSession.Scenario.FlagIcon.Sprite
			});

			iconList.AddRange(_.GameController.CurrentSession.Branches.Select((p) => new IconName()
			{
				name = BranchIdToImageName(p.Key),
				sprite = p.Value.Entry.IconBig.Sprite
			}));

			inspectorIconList = iconList.ToArray();
			// SeparatorNewLine overrides SeparatorString.
			_separator = SeparatorNewLine ? "\n" : SeparatorString;

			// Picks one of four formatters: UseSign selects signed or unsigned numeric formatting,
			// and UseColor wraps the choice in ToColoredString.
			_moneyFunc = UseSign ? (UseColor ? new Func<int, string>((n) => n.ToColoredString(Extensions.ToNumericSignString)) : (Func<int, string>)Extensions.ToNumericSignString) : (UseColor ? new Func<int, string>((n) => n.ToColoredString(Extensions.ToNumericUnsignString)) : (Func<int, string>)Extensions.ToNumericUnsignString);
			// Same four-way choice for branch amounts, using the non-numeric sign helpers.
			_branchFunc = UseSign ? (UseColor ? new Func<int, string>((n) => n.ToColoredString(Extensions.ToSignString)) : (Func<int, string>)Extensions.ToSignString) : (UseColor ? new Func<int, string>((n) => n.ToColoredString(Extensions.ToUnsignString)) : (Func<int, string>)Extensions.ToUnsignString);
			_isInitialized = true;

			base.Awake();
		}

		public string BranchIdToImageName(int id)
		{
			return BranchKey + id.ToString();
		}

		public string NationIdToFlagImageName(int id)
		{
			return FlagKey + id.ToString();
		}

		public string NationRelationToImageName(NationEntry.Relations relation)
		{
			return RelationKey + relation.ToString();
		}

		public string MoneyToImageName()
		{
			return MoneyKey;
		}

		/// <summary>
		/// A null sequence clears the text; otherwise the sequence is copied to an array once.
		/// </summary>
		public void SetTaskText(IEnumerable<TaskEntry> tasks)
		{
			if (tasks == null)
			{
				text = string.Empty;
				return;
			}
			text = AggregateTaskData(tasks.ToArray());
		}
	}
}

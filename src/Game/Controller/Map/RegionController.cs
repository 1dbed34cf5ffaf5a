/*
 * Holds one map region's state: owner nation, fort level, capital flag and a changed flag. Task
 * lists for fort prices, capture and loss are built from data entries. Ownership changes go
 * through SetOwner, which keeps the nation's region list in step. State changes redraw the bound
 * informer when one is attached. TryAttack decides a battle by a random roll, and taking a capital
 * also hands over all of the loser's regions. Members marked IgnoreDataMember are rebuilt from the
 * entry rather than stored.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.Serialization;
using Behaviours.Map;
using DataProvider.Entries;
using Game.Logic;
using Helpers.EditorHelper;
using Helpers.Extension;
using UnityEngine;

namespace Game.Controller.Map
{
	public class RegionController : IComparable<RegionController>, IEquatable<RegionController>
	{
		[IgnoreDataMember]
		public readonly MapRegionEntry Entry;
		private readonly Color _playerColor;
		private readonly int[] _fortDefenceByLevel;

		/// <summary>
		/// Leaves Entry, the task lists and the fort table unset. Load reads only FortLevel,
		/// IsChanged and IsCapital from another instance, and none of these depend on the unset
		/// members.
		/// </summary>
		public RegionController() { }

		public RegionController(MapRegionEntry entry, EditorHelper.PairIntInt[] fortTaskPriceByLevel, int[] fortDefenceByLevel, Color playerColor)
		{
			Entry = entry;
			_fortDefenceByLevel = fortDefenceByLevel;
			_playerColor = playerColor;

			FortLevel = Entry.DefaultFortLevel;
			IsCapital = Entry.IsCapital;

			// Groups the price pairs by Item0 as the level and maps each Item1 to a task entry.
			// For example, pairs (1,a), (1,b), (2,c) give level 1 → [a, b] and level 2 → [c].
			TaskPriceByLevel = fortTaskPriceByLevel.GroupBy((p) => p.Item0).ToDictionary((g) => g.Key, (g) => g.Select((p) => _.DataProvider.TaskEntries[p.Item1]).ToList().AsReadOnly());
			CaptureTasks = Entry.CaptureTaskIds.Select((p) => _.DataProvider.TaskEntries[p]).ToList().AsReadOnly();
			LoseTasks = Entry.LoseTaskIds.Select((p) => _.DataProvider.TaskEntries[p]).ToList().AsReadOnly();
		}

		[IgnoreDataMember]
		public Dictionary<int, ReadOnlyCollection<TaskEntry>> TaskPriceByLevel { get; private set; }
		[IgnoreDataMember]
		public ReadOnlyCollection<TaskEntry> CaptureTasks { get; private set; }
		[IgnoreDataMember]
		public ReadOnlyCollection<TaskEntry> LoseTasks { get; private set; }
		[IgnoreDataMember]
		public RegionInformer Informer { get; private set; }
		[IgnoreDataMember]
		public Nation Owner { get; private set; }

		[IgnoreDataMember]
		public int TotalDefence { get { return BaseDefence + FortDefence; } }
		[IgnoreDataMember]
		public int BaseDefence { get { return Entry.BaseDefence; } }
		/// <summary>
		/// Level -1 means no fort and gives 0. Levels from 0 upward index the defence table.
		/// </summary>
		[IgnoreDataMember]
		public int FortDefence { get { return FortLevel >= 0 ? _fortDefenceByLevel[FortLevel] : 0; } }

		public int FortLevel { get; private set; }
		public bool IsCapital { get; private set; }

		public bool IsChanged { get; set; }

		private void UpdateGraphic()
		{
			if (Informer == null)
				return;

			// A region with no owner is the player's and takes the player colour.
			Informer.SetColor(Owner == null ? _playerColor : Owner.Color);
			Informer.SetFortLevel(FortLevel);
		}

		public void InitializeView(MapController controller, RegionInformer informer)
		{
			Informer = informer;
			Informer.RegisterCallback(() =>
			{
				IsChanged = false;
				controller.SelectRegion(this);
			});
			UpdateGraphic();
		}

		public void SetOwner(Nation owner, bool isSilent)
		{
			// When the owner is unchanged, the method returns early and IsChanged is untouched.
			// Otherwise the old owner drops the region before the new owner adds it.
			if (Owner == owner)
				return;

			if (Owner != null)
			{
				Owner.RemoveRegion(this);
			}

			Owner = owner;

			if (Owner != null)
			{
				Owner.AddRegion(this);
			}

			IsChanged = !isSilent;
			UpdateGraphic();
		}

		public bool TryAttack(Nation attacker, float winRate)
		{
			if (attacker == Owner)
				return false;

			// The int overload of Range excludes its upper bound, so the roll is 0–99. With
			// winRate 70, rolls 0–69 win, which is a 70% chance.
			var roll = UnityEngine.Random.Range(0, 100);

			if (roll < winRate)
			{
				// Capture tasks run when the player (null attacker) wins. Loss tasks run when
				// another nation takes a player region.
				if (attacker == null)
				{
					CaptureTasks.RunTasks();
				}
				else if (Owner == null)
				{
					LoseTasks.RunTasks();
				}

				var previousOwner = Owner;
				// A captured region loses its fort entirely.
				FortLevel = -1;
				SetOwner(attacker, false);

				if (IsCapital)
				{
					if (previousOwner != null)
					{
						// The list is copied with ToList because each SetOwner call removes the
						// region from the previous owner while the loop runs.
						foreach (var currentRegion in previousOwner.CurrentRegions.ToList())
						{
							currentRegion.SetOwner(attacker, false);
						}
					}
					IsCapital = false;
				}

				return true;
			}

			// A failed attack lowers the fort by one level, down to no lower than -1.
			FortLevel = Mathf.Max(FortLevel - 1, -1);
			UpdateGraphic();
			return false;
		}

		public void BuildFort()
		{
			// The price is the task list for the next level. The fort is built only if every task
			// passes its check.
			var price = TaskPriceByLevel[FortLevel + 1];
			if (price.Any((p) => !p.Check()))
				return;

			price.RunTasks();
			FortLevel++;
			UpdateGraphic();
			_.AnalyticsController.FortUpgraded(this);
		}

		public void SetSelect(bool isSelected)
		{
			Informer.SetSelect(isSelected);
			if (isSelected)
			{
				IsChanged = false;
			}
		}

		public void Dispose()
		{
			UnityEngine.Object.Destroy(Informer.gameObject);
		}

		/// <summary>
		/// Owner is reset to null by direct assignment, which bypasses SetOwner, so no nation's
		/// region list is touched.
		/// </summary>
		public void Load(RegionController value)
		{
			FortLevel = value.FortLevel;
			IsChanged = value.IsChanged;
			IsCapital = value.IsCapital;
			Owner = null;
			UpdateGraphic();
		}

		/// <summary>
		/// Orders regions by entry priority. A null other sorts before this region.
		/// </summary>
		public int CompareTo(RegionController other)
		{
			if (other == null)
				return 1;

			return Entry.Prioruty.CompareTo(other.Entry.Prioruty);
		}

		/// <summary>
		/// Two regions are equal when their entries share an Id.
		/// </summary>
		public bool Equals(RegionController other)
		{
			if (other == null)
				return false;

			return Entry.Id.Equals(other.Entry.Id);
		}
	}
}

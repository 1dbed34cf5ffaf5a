/*
 * Drives the map screen. The constructor binds each map region view to its session
 * RegionController, and the controller tracks one selected region. The screen's attack and fort
 * requests act on that selected region. An attack checks adjacency, war status and army size, then
 * asks the screen for a troop count and registers the attack with the session. Screen events
 * subscribed in the constructor are removed in OnDispose, and deactivation clears the selection.
 */
using System;
using System.Linq;
using Behaviours.Map;
using DataProvider.Entries;
using Game.Logic;
using GUI.Map;
using Helpers.Extension;
using UnityEngine;

namespace Game.Controller.Map
{
	public class MapController : BaseGameController<MapScreen>
	{
		private RegionController _selectedRegion;

		public MapController(ScenarioController controller)
			: base(controller)
		{
			var scenario = _.GameController.CurrentSession.Scenario;
			Screen.Initialize(scenario.MapPath, new Vector2(scenario.MapInitialPositionX, scenario.MapInitialPositionY));
			Screen.OnBack = () => { Controller.MapSetActive(false); };
			Screen.OnSettingsClick = () => { Controller.SettingsSetActive(true); };
			Screen.OnAttack += AttackRegion;
			Screen.OnBuildFort += BuildFort;

			// Views are matched to session regions by Id. A view with no matching controller is
			// logged and destroyed.
			foreach (var region in Screen.MapInformer.Regions)
			{
				RegionController regionController;
				if (_.GameController.CurrentSession.Regions.TryGetValue(region.Id, out regionController))
				{
					regionController.InitializeView(this, region);
				}
				else
				{
					Debug.LogError("[MapController] ctor :: Can't find RegionController with ID=" + region.Id);
					UnityEngine.Object.Destroy(region.gameObject);
				}
			}
		}

		private void BuildFort()
		{
			if (_selectedRegion == null)
				return;

			_selectedRegion.BuildFort();
			// Reselecting the region refreshes the info panel with the new fort level.
			SelectRegion(_selectedRegion);
		}

		private void AttackRegion()
		{
			if (_selectedRegion == null)
				return;

			// A neighbour with a null Owner belongs to the player (null owners are drawn in the
			// player colour). Finding one marks the selected region as adjacent.
			var isNotLinked = true;
			foreach (var link in _selectedRegion.Informer.Links)
			{
				if (_.GameController.CurrentSession.Regions[link].Owner != null)
					continue;

				isNotLinked = false;
				break;
			}

			if (isNotLinked)
			{
				_.GUIManager.MessageBoxPanel.Show("Регион не граничит с нами! Мы не можем атаковать", "Захватим потом", null);
				return;
			}

			// When not yet at war, confirming the popup sets the relation to Enemy and re-enters
			// AttackRegion, which then passes this check.
			if (_selectedRegion.Owner.GetRelationWith(-1) != NationEntry.Relations.Enemy)
			{
				Screen.ShowWarDeclarationPopup(_selectedRegion.Owner.Entry.Name, () =>
				{
					_selectedRegion.Owner.ChangeRelation(-1, NationEntry.Relations.Enemy);
					AttackRegion();
				});
				return;
			}

			var currentSession = _.GameController.CurrentSession;

			var army = currentSession.Branches.Values.FirstOrDefault((b) => b.Entry.IsArmyBranch);
			if (army == null)
				return;

			if (army.Amount <= 0)
				return;

			// Looks for an attack the player already queued on this region (null attacker). Its
			// count becomes the picker's starting value.
			var delayedAttack = currentSession.DelayedAttacks.FirstOrDefault((t) => t.Item2 == _selectedRegion && t.Item1 == null);
			var initialCount = delayedAttack == null ? 0 : delayedAttack.Item3;

			Screen.GetArmyCount(initialCount, army, _selectedRegion, (resultCount) =>
			{
				// A zero count with nothing queued does nothing. A zero count for an existing
				// queued attack is still registered.
				if (resultCount <= 0 && delayedAttack == null)
					return;

				currentSession.RegisterAttack(_selectedRegion, null, resultCount, () =>
				{
					// The branch level changes by the old count minus the new count. For example,
					// 5 queued and now 3 gives +2, and nothing queued with 4 chosen gives -4.
					_.GameController.CurrentSession.IncreaseBranchLevel(army.Entry.Id, initialCount - resultCount);
				});
				SelectRegion(null);
			});
		}

		protected override void OnActivate(Action callback)
		{
			Screen.UpdateMarkers();
			callback.SafeInvoke();
		}

		protected override void OnDeactivate(Action callback)
		{
			SelectRegion(null);
			callback.SafeInvoke();
		}

		protected override void OnDispose()
		{
			Screen.OnAttack -= AttackRegion;
			Screen.OnBuildFort -= BuildFort;
		}

		/// <summary>
		/// The old region is deselected only if it differs from the new one, so selecting the same
		/// region keeps it highlighted. The screen is updated in every case, including null.
		/// </summary>
		public void SelectRegion(RegionController region)
		{
			if (_selectedRegion != null && _selectedRegion != region)
			{
				_selectedRegion.SetSelect(false);
			}

			_selectedRegion = region;

			if (_selectedRegion != null)
			{
				_selectedRegion.SetSelect(true);
			}

			Screen.ShowRegionInfo(_selectedRegion);
		}
	}
}

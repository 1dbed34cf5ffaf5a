/*
 * The branch screen's state. It owns a BuildingScreen and swaps visibility between the two
 * screens, while map and settings clicks go to ScenarioController. Activation refreshes the screen
 * and subscribes to branch clicks and session branch updates. Deactivation removes those
 * subscriptions, so each activate and deactivate pair leaves exactly one subscription of each.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using DataProvider.Entries;
using GUI.Base;
using GUI.Branch;
using Kernel.Game.StateMachine;
using Game.Logic;
using GUI.Building;
using Game.Controller.Map;
using Helpers.Extension;

namespace Game.Controller
{
    public class BranchGameController : BaseGameController<BranchScreen>
    {
        private readonly BuildingScreen _buildingScreen;

        public BranchGameController(ScenarioController controller) : base(controller)
        {
            // The building screen is created once for this controller's lifetime, starts hidden
            // and is disposed in OnDispose.
            _buildingScreen = _.GUIManager.InitializeComponent<BuildingScreen>();
            _buildingScreen.SetActive(false);
            _buildingScreen.OnClose = () =>
            {
                // Closing the building screen brings the branch screen back.
                Screen.SetActive(true);
                _buildingScreen.SetActive(false);
            };
            _buildingScreen.OnMapClick = OnMapClick;
            // Both screens share one map handler, so the map opens the same way from either
            // screen.
            Screen.OnMapClick = OnMapClick;
            _buildingScreen.OnSettingsClick = () =>
            {
                Controller.SettingsSetActive(true);
            };

            Screen.OnSettingsClick = () =>
            {
                Controller.SettingsSetActive(true);
            };
        }

        private void OnMapClick()
        {
            Controller.MapSetActive(true);
            // Only the building screen is hidden here; the branch screen is not touched.
            _buildingScreen.SetActive(false);
        }

        

        /// <summary>
        /// The branch and amount are ignored, and any branch change redraws every branch.
        /// </summary>
        private void OnBranchUpdate(Branch branch, int amount)
        {
            Screen.UpdateBranches();
        }

        protected override void OnActivate(Action callback)
        {
            // The branch used last in the session is locked each time the screen activates.
            Screen.LockBranch(_.GameController.CurrentSession.LastUsedBranchId);
            Screen.UpdateBranches();
            // Counts regions whose IsChanged is true; with 2 of 5 regions changed, the mark count
            // is 2.
            Screen.SetRegionMarkCount(_.GameController.CurrentSession.Regions.Sum(r=>r.Value.IsChanged ? 1 : 0));
            // This is paired with the removal in OnDeactivate. Without that removal, each
            // activation would add another handler, and one click would ask the branch question
            // several times.
            Screen.OnBranchClick += Controller.ShowBranchQuestion;
            // This is assigned rather than added, and it is cleared on deactivation.
            Screen.OnBuildingsClick = () =>
            { 
                _buildingScreen.SetActive(true);
                Screen.SetActive(false);
            };
            // This subscription is removed in OnDeactivate, so updates stop redrawing the screen
            // while this state is inactive.
            _.GameController.CurrentSession.OnBranchUpdated += OnBranchUpdate;

            callback.SafeInvoke();
        }

        protected override void OnDeactivate(Action callback)
        {
            _.GameController.CurrentSession.OnBranchUpdated -= OnBranchUpdate;
            Screen.OnBranchClick -= Controller.ShowBranchQuestion;
            Screen.OnBuildingsClick = null;
            callback.SafeInvoke();
        }

        protected override void OnDispose()
        {
            _buildingScreen.Dispose();
        }
    }
}

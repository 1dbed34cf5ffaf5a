/*
 * Drives the map screen. The constructor wires the buttons and the army size dialog, and
 * Initialize places the map prefab and subscribes to the session's attack changes. Clicks are
 * passed to callers through OnBack, OnSettingsClick, OnAttack and OnBuildFort. GetArmyCount stores
 * the target region and a callback; the slider and its OK button then use that state.
 * UpdateMarkers shows an arrow for each pending player attack. OnDispose removes the session
 * subscription that Initialize added.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Behaviours.Map;
using DataProvider.Entries;
using Game.Controller.Map;
using GUI.Base;
using Helpers.Extension;
using UnityEngine;

namespace GUI.Map
{
    /// <summary>
    /// The scenario's map with the selected region's info, the army size dialog and the attack
    /// arrows.
    /// </summary>
    [GUIComponent((int) GUIOrder.Normal, "GUI/Game/MapScreen")]
    public class MapScreen : GUIComponent<MapScreenInformer>
    {
        /// <summary>
        /// Set by GetArmyCount and read on every slider change. The slider must not move before the
        /// first GetArmyCount call.
        /// </summary>
        private RegionController _armyCountRegion;
        private Action<int> _onArmyCount;

        /// <summary>
        /// These two are plain delegates, so assigning one replaces any earlier handler. The two
        /// events below add handlers.
        /// </summary>
        public Action OnBack;
        public Action OnSettingsClick;
        public event Action OnAttack;
        public event Action OnBuildFort;

        public MapInformer MapInformer { get; private set; }

        public MapScreen(GUIManager guiManager, GameObject view) : base(guiManager, view)
        {
            Informer.BackButton.onClick.AddListener(() => OnBack.SafeInvoke());
            Informer.SettingsButton.onClick.AddListener(() => OnSettingsClick.SafeInvoke());
            Informer.RegionInfo.AttackButton.onClick.AddListener(() => OnAttack.SafeInvoke());
            Informer.RegionInfo.BuildFortButton.onClick.AddListener(() => OnBuildFort.SafeInvoke());

            var armyCount = Informer.ArmyCountInformer;
            // Every slider move recomputes the shown army size and win rate.
            armyCount.ArmyCountSlider.onValueChanged.AddListener(UpdateArmyCount);
            armyCount.ArmyCountButtonOk.onClick.AddListener(() =>
            {
                armyCount.gameObject.SetActive(false);
                // The float slider value is cut to an integer, so 12.8 is reported as 12.
                _onArmyCount.SafeInvoke((int) armyCount.ArmyCountSlider.value);
            });
            // Closing the dialog never calls the callback, so the caller gets no result.
            armyCount.ArmyCountButtonClose.onClick.AddListener(() => armyCount.gameObject.SetActive(false));
        }

        public void Initialize(string mapPath, Vector2 initialPosition)
        {
            var map = mapPath.LoadAndInstantiate(Informer.MapHolder);
            ((RectTransform) map.transform).anchoredPosition = initialPosition;
            MapInformer = map.GetComponent<MapInformer>();
            // MapInformer is set here, so UpdateMarkers cannot run before Initialize.
            _.GameController.CurrentSession.OnAttackToRegionChanged += UpdateMarkers;
        }

        private static string GetOwnerName(RegionController region)
        {
            // A region without an owner is ours, so it shows the scenario's name for our nation.
            return region.Owner == null ? _.GameController.CurrentSession.Scenario.OurNationName : region.Owner.Entry.Name;
        }

        /// <summary>
        /// Our regions offer the next fort level while it has a price; other regions offer an
        /// attack. Null hides the panel.
        /// </summary>
        public void ShowRegionInfo(RegionController region)
        {
            var info = Informer.RegionInfo;
            info.gameObject.SetActive(region != null);
            if (region == null)
            {
                return;
            }

            info.RegionName.text = region.Entry.Name;
            info.OwnerName.text = GetOwnerName(region);
            info.DefenceText.text = region.TotalDefence.ToString();
            // The fort level is shown counted from one, so level 0 shows as 1.
            info.FortLevelText.text = (region.FortLevel + 1).ToString();

            ReadOnlyCollection<TaskEntry> price = null;
            // For our region at fort level 1, the building button shows only if TaskPriceByLevel
            // has an entry for 2. Otherwise price stays null and that is what gets passed on.
            var canBuild = region.Owner == null && region.TaskPriceByLevel.TryGetValue(region.FortLevel + 1, out price);
            info.BuildFortButton.gameObject.SetActive(canBuild);
            info.FortPriceText.SetTaskText(price);
            // Attack is offered only on regions with an owner, which means other nations.
            info.AttackButton.gameObject.SetActive(region.Owner != null);
        }

        public void ShowWarDeclarationPopup(string nationName, Action onConfirm)
        {
            GUIManager.MessageBoxPanel.Show(string.Format("Объявить войну: {0}?", nationName), "Да", onConfirm, "Нет");
        }

        /// <summary>
        /// The slider runs from 0 to the army's amount plus initialCount and starts at
        /// initialCount; OK calls back with its value.
        /// </summary>
        public void GetArmyCount(int initialCount, Game.Logic.Branch army, RegionController region, Action<int> onResult)
        {
            _armyCountRegion = region;
            _onArmyCount = onResult;

            var armyCount = Informer.ArmyCountInformer;
            armyCount.RegionName.text = region.Entry.Name;
            armyCount.OwnerName.text = GetOwnerName(region);
            armyCount.DefenceText.text = region.TotalDefence.ToString();
            armyCount.ArmyCountSlider.minValue = 0;
            // With an army amount of 10 and initialCount 3, the slider runs from 0 to 13 and
            // starts at 3.
            armyCount.ArmyCountSlider.maxValue = army.Amount + initialCount;
            armyCount.ArmyCountSlider.value = initialCount;
            // Called directly because setting the slider to a value it already holds raises no
            // change event, and the texts would keep the old region's numbers.
            UpdateArmyCount(initialCount);
            armyCount.gameObject.SetActive(true);
        }

        private void UpdateArmyCount(float value)
        {
            var session = _.GameController.CurrentSession;
            var winRate = session.CalculateWinRate((int) value, _armyCountRegion.TotalDefence, session.DelayedPercentage);
            Informer.ArmyCountInformer.ArmyCountText.text = ((int) value).ToString();
            // The win rate is rounded to a whole number, so 66.7 shows as 67%.
            Informer.ArmyCountInformer.WinRateText.text = string.Format("{0:0}%", winRate);
        }

        /// <summary>
        /// Arrow i shows while our region ArrowPoints[i].Item0 exists and a player attack on
        /// region ArrowPoints[i].Item1 is pending.
        /// </summary>
        public void UpdateMarkers()
        {
            var session = _.GameController.CurrentSession;
            for (int i = 0; i < MapInformer.ArrowImages.Length; i++)
            {
                var points = MapInformer.ArrowPoints[i];
                // Item0 indexes session.Regions, and Item1 is compared with the target region's
                // entry Id.
                MapInformer.ArrowImages[i].gameObject.SetActive(session.Regions[points.Item0].Owner == null &&
                    session.DelayedAttacks.Any(a => a.Item1 == null && a.Item2.Entry.Id == points.Item1));
            }
        }

        public override void OnDispose()
        {
            _.GameController.CurrentSession.OnAttackToRegionChanged -= UpdateMarkers;
        }
    }
}

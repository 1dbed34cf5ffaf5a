using System;
using System.Linq;
using DataProvider.Entries;
using GUI.Base;
using Helpers.Extension;
using UnityEngine;
using UnityEngine.Purchasing;

namespace GUI.ScenarioSelect
{
    /// <summary>
    /// One row per active scenario; a click on an open row raises OnScenarioClick.
    /// </summary>
    [GUIComponent((int) GUIManager.LayerOrder.BaseScreen, "GUI/Global/ScenarioSelectScreen")]
    public class ScenarioSelectScreen : GUIComponent<ScenarioSelectScreenInformer>
    {
        public event Action<ScenarioEntry> OnScenarioClick;

        public ScenarioSelectScreen(GUIManager guiManager, GameObject view) : base(guiManager, view)
        {
        }

        /// <summary>
        /// A row is locked when its entry says so or while the scenario named by LockedByScenarioId
        /// is not completed.
        /// </summary>
        public void Initialize()
        {
            var parent = Informer.ScenarioTemplate.transform.parent;
            foreach (var entry in _.DataProvider.ScenarioEntries.Values.Where(e => e.IsActive))
            {
                var row = UnityEngine.Object.Instantiate(Informer.ScenarioTemplate);
                row.transform.SetParent(parent, false);
                row.name = "scenario" + entry.Id;
                row.SetActive(true);

                var informer = row.GetComponent<ScenarioInformer>();
                informer.Name.text = entry.Name;
                informer.Image.sprite = entry.Image.Sprite;

                var isLocked = entry.IsLocked || entry.LockedByScenarioId != -1 &&
                               !_.DataProvider.GlobalData.CompletedScenarios.ContainsKey(entry.LockedByScenarioId);
                informer.LockText.text = entry.LockText;
                informer.LockText.gameObject.SetActive(isLocked);
                informer.Button.interactable = !isLocked;

                var currentEntry = entry;
                informer.Button.onClick.AddListener(() => ScenarioClick(currentEntry));
            }
        }

        /// <summary>
        /// A premium scenario the store does not report as owned starts only after a successful
        /// purchase.
        /// </summary>
        private void ScenarioClick(ScenarioEntry entry)
        {
            Product product;
            if (entry.IsPremium && !string.IsNullOrEmpty(entry.GooglePlayIAPId) &&
                !_.IAPModule.HasProduct(entry.GooglePlayIAPId, out product))
            {
                _.IAPModule.Purchase(entry.GooglePlayIAPId, result =>
                {
                    if (result)
                    {
                        OnScenarioClick.SafeInvoke(entry);
                    }
                });
                return;
            }

            OnScenarioClick.SafeInvoke(entry);
        }

        public override void OnDispose()
        {
        }
    }
}

/*
 * Shows one tile per session building and a detail panel that opens when a tile is clicked.
 * Clicking a tile stores that building in _selectedBuilding and fills the panel. The upgrade
 * button acts on the stored building and refills the panel when the upgrade succeeds. Tiles are
 * repainted only when the panel closes, so an upgrade reaches its tile at that point. The other
 * buttons forward to actions that the screen's owner assigns.
 */
using System;
using System.Collections.Generic;
using DataProvider.Entries;
using Game.Logic;
using GUI.Base;
using Helpers.Extension;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace GUI.Building {

  public class BuildingScreenInfoInformer : MonoBehaviour {
    public Text Name;
    public Image Image;
    public Text Level;

    public Text Description;

    public Helpers.UI.UIBranchText UpgradePrice;
    public GameObject UpgradeContainer;
    public GameObject MaxLevelContainer;
    public Button UpgradeButton;

    public Button CloseButton;

    public Helpers.UI.UIBranchText Production;
    public Helpers.UI.UIBranchText UpgradeProduction;
    public GameObject UpgradeProductionContainer;
  }
  
  public class BuildingScreenInformer : MonoBehaviour {
    public Transform Holder;
    public GameObject Template;
    public Button CloseButton;
    public Button MapButton;
    public Button SettingsButton;

    public BuildingScreenInfoInformer InfoInformer;

    public Button TutorialButton;
    public Button DiplomacyButton;
  }
}

namespace GUI.Building {
  
  [GUIComponent((int) GUIOrder.Normal, "GUI/Game/BuildingScreen")]
  public class BuildingScreen : GUIComponent<BuildingScreenInformer> {

    //STATE
    private Game.Logic.Building _selectedBuilding;
    
    /// <summary>
    /// Maps each session building to its tile, so the tiles can be repainted when the panel closes
    /// and destroyed on dispose.
    /// </summary>
    private readonly Dictionary<Game.Logic.Building, BuildingTemplateInformer> _buildingInformers =
      new Dictionary<Game.Logic.Building, BuildingTemplateInformer>();

    public Action OnClose;
    public Action OnMapClick;
    public Action OnSettingsClick;


    public BuildingScreen(GUIManager guiManager, GameObject view) : base(guiManager, view) {

      Informer.DiplomacyButton.onClick.AddListener(() => {
        GameController.ScenarioController.DiplomacyScreen.SetActive(true);
      });

      Informer.CloseButton.onClick.AddListener(() => OnClose.SafeInvoke());
      // Each foreach iteration has its own building variable, so each tile's click lambda opens
      // the building it was made for.
      foreach (var building in GameController.CurrentSession.Buildings.Values) {
        var templateGameObject = UnityEngine.Object.Instantiate(Informer.Template);
        // Passing false makes the clone take its placement from Holder instead of keeping its
        // world position.
        templateGameObject.transform.SetParent(Informer.Holder, false);
        templateGameObject.SetActive(true);
        templateGameObject.name = "building" + building.Entry.Id;
        var templateInformer = templateGameObject.GetComponent<BuildingTemplateInformer>();
        templateInformer.Button.onClick.AddListener(() => ShowBuildingInfo(building));
        InitializeBuildingInformer(templateInformer, building);
        _buildingInformers.Add(building, templateInformer);
      }
      
      // Repaints every tile before hiding the panel, because an upgrade made in the panel
      // refreshes only the panel.
      Informer.InfoInformer.CloseButton.onClick.AddListener(() => {
        foreach (var buildingPair in _buildingInformers) {
          InitializeBuildingInformer(buildingPair.Value, buildingPair.Key);
        }
        Informer.InfoInformer.gameObject.SetActive(false);
      });

      Informer.MapButton.onClick.AddListener(() => OnMapClick.SafeInvoke());
      Informer.SettingsButton.onClick.AddListener(() => OnSettingsClick.SafeInvoke());
      Informer.TutorialButton.onClick.AddListener(() => GameController.ScenarioController.TutorialSetActive(true));
      Informer.InfoInformer.UpgradeButton.onClick.AddListener(OnUpgradeClick);
      Informer.InfoInformer.gameObject.SetActive(false);
    }

    private void InitializeBuildingInformer(BuildingTemplateInformer informer, Game.Logic.Building building) {
      BuildingEntry entry = building.Entry;
      informer.Icon.sprite = entry.Icon.Sprite;
      // The icon takes its sprite's native size and is pinned to the tile's bottom-left corner by
      // zeroing both anchors and the position.
      informer.Icon.SetNativeSize();
      RectTransform rectTransf = informer.Icon.GetComponent<RectTransform>();
      rectTransf.anchorMax = rectTransf.anchorMin = new Vector2(0, 0);
      rectTransf.anchoredPosition = Vector2.zero;
      informer.Name.text = entry.Name;
      // The level is shown as Level plus one, so a stored level of 0 reads as 1.
      informer.Level.text = (building.Level + 1) + string.Empty;
    }

    /// <summary>
    /// Does nothing before any tile has been clicked. On success the panel is refilled with the new
    /// level, price and production; on failure the code only logs.
    /// </summary>
    private void OnUpgradeClick() {
      if (_selectedBuilding == null)
        return;

      bool success = GameController.CurrentSession.TryIncreaseBuildingLevel(_selectedBuilding.Entry.Id);
      if (success)
        ShowBuildingInfo(_selectedBuilding);
      else
        Debug.Log($"Ooops, can't level up building #{_selectedBuilding.Entry.Id}");
    }

    private void ShowBuildingInfo(Game.Logic.Building building) {
      _selectedBuilding = building;
      
      BuildingScreenInfoInformer buildingInformer = Informer.InfoInformer;
      BuildingEntry entry = _selectedBuilding.Entry;

      buildingInformer.Image.sprite = entry.InfoImage.Sprite;
      buildingInformer.Name.text = entry.InfoName;
      buildingInformer.Description.text = entry.Description;
      buildingInformer.Level.text = (building.Level + 1) + string.Empty;
      
      buildingInformer.Production.SetTaskText(building.EndTurnTasks);
      // The upgrade preview is TaskByLevel at key Level + 1, so a building at Level 2 uses key 3.
      // When no such key exists, the out value stays null and its container is hidden.
      building.TaskByLevel.TryGetValue(building.Level + 1, out var upgradeProduction);
      buildingInformer.UpgradeProduction.SetTaskText(upgradeProduction);
      buildingInformer.UpgradeProductionContainer.SetActive(upgradeProduction != null);
      
      // A null CurrentPrice marks the top level: the max-level block replaces the price block and
      // the upgrade button is disabled.
      if (building.CurrentPrice == null) {
        buildingInformer.UpgradeContainer.SetActive(false);
        buildingInformer.MaxLevelContainer.SetActive(true);
        buildingInformer.UpgradeButton.interactable = false;
      } else {
        buildingInformer.UpgradeContainer.SetActive(true);
        buildingInformer.MaxLevelContainer.SetActive(false);
        buildingInformer.UpgradeButton.interactable = true;
        buildingInformer.UpgradePrice.SetTaskText(building.CurrentPrice);
      }

      Informer.InfoInformer.gameObject.SetActive(true);
    }

    /// <summary>
    /// Destroys the tile clones made in the constructor and drops the close button's listeners.
    /// </summary>
    public override void OnDispose() {
      
      //Destroy template informers
      foreach (var buildingPair in _buildingInformers) {
        UnityEngine.Object.Destroy(buildingPair.Value.gameObject);
      }
      
      //removeListeners
      Informer.CloseButton.onClick.RemoveAllListeners();
    }

  }
  
}

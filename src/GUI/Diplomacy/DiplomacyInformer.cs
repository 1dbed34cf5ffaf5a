/*
 * Lists the session's nations as rows, each with a flag, a name, a relation icon and a name color.
 * Clicking a row opens a detail panel for that nation. The panel shows only the container group
 * that matches the nation's current relation. Its relation buttons change the selected nation's
 * relation, repaint the rows and close the panel. Rows are repainted again whenever OnSetActive
 * receives true.
 */
using System;
using Game.Logic;
using GUI.Base;
using Helpers.Extension;
using UnityEngine;
using UnityEngine.UI;

namespace GUI.Diplomacy {
  
  public class NationContainerInformer : MonoBehaviour {
    public Image Background;
    public Image FlagImage;
    public Text NationName;
    public Image RelationImage;
    public Button InfoButton;
  }

  /// <summary>
  /// Each array here is toggled or wired as a group by DiplomacyScreen.
  /// </summary>
  public class DiplomacyNationInformer : MonoBehaviour {
    public Button CloseButton;

    public Text NationName;
    public Image FlagImage;

    public Image LeaderImage;
    public Text LeaderName;

    public GameObject[] NeutralContainers;
    public GameObject[] TradeContainers;
    public GameObject[] WarContainers;
    
    public Button[] ToNeutralButton;
    public Button[] ToFriendlyButton;
    public Button[] ToEnemyButton;
    public Helpers.UI.UIBranchText TradeTasks;
    
  }

  public class DiplomacyInformer : MonoBehaviour {
    public Button CloseButton;

    /// <summary>
    /// Indexed by the int value of a relation, so it needs one color for each relation value, in
    /// enum order.
    /// </summary>
    public Color[] TextColorByRelation;
    public Color BackgroundColor0;
    public Color BackgroundColor1;
    public Transform ListParent;
    public GameObject NationContainerTemplate;

    public DiplomacyNationInformer NationInformer;
  }
}

namespace GUI.Diplomacy {
  
  [GUIComponent((int) GUIOrder.High, "GUI/Game/DiplomacyScreen")]
  public class DiplomacyScreen : GUIComponent<DiplomacyInformer> {
    //STATE
    private Nation _selectedNation;
    
    /// <summary>
    /// Rows use the same key as the session's Nations dictionary, which lets UpdateNationRelations
    /// look each nation up again.
    /// </summary>
    private readonly System.Collections.Generic.Dictionary<int, NationContainerInformer> _nations = 
      new System.Collections.Generic.Dictionary<int, NationContainerInformer>();
    
    public DiplomacyScreen(GUIManager guiManager, GameObject view) : base(guiManager, view) {
      InitializeNations();
      SetActive(false);
    }

    private void InitializeNations() {
      var informer = Informer;
      informer.NationInformer.gameObject.SetActive(false);
      informer.CloseButton.onClick.AddListener(() => informer.gameObject.SetActive(false));
      informer.NationInformer.CloseButton.onClick.AddListener(() => informer.NationInformer.gameObject.SetActive(false));
      // Every button in each array is bound to one fixed target relation.
      informer.NationInformer.ToEnemyButton.ForEach(b => b.onClick.AddListener(() => CallChangeRelation(DataProvider.Entries.NationEntry.Relations.Enemy)));
      informer.NationInformer.ToNeutralButton.ForEach(b => b.onClick.AddListener(() => CallChangeRelation(DataProvider.Entries.NationEntry.Relations.Neutral)));
      informer.NationInformer.ToFriendlyButton.ForEach(b => b.onClick.AddListener(() => CallChangeRelation(DataProvider.Entries.NationEntry.Relations.Friendly)));

      int index = 0;
      foreach (var nationPair in GameController.CurrentSession.Nations) {
        //create container gameObject
        var container =
          UnityEngine.Object.Instantiate(informer.NationContainerTemplate, informer.ListParent)
            .GetComponent<NationContainerInformer>();
        // Rows alternate backgrounds by position: indexes 0, 2 and 4 take BackgroundColor0, and
        // indexes 1, 3 and 5 take BackgroundColor1.
        container.Background.color = index % 2 == 0 ? informer.BackgroundColor0 : informer.BackgroundColor1;
        container.FlagImage.sprite = nationPair.Value.Entry.FlagIcon.Sprite;
        container.NationName.text = nationPair.Value.Entry.Name;
        // The foreach variable is new on each iteration, so each row's button opens its own
        // nation.
        container.InfoButton.onClick.AddListener(() => OnNationClick(nationPair.Value));
        container.gameObject.SetActive(true);
        _nations.Add(nationPair.Key, container);

        index++;
      }

      UpdateNationRelations();
    }

    /// <summary>
    /// Called only from buttons inside the detail panel, and this class shows that panel only from
    /// OnNationClick, so _selectedNation is set by then. Closing the panel means it is refilled
    /// with the new relation on the next click.
    /// </summary>
    private void CallChangeRelation(DataProvider.Entries.NationEntry.Relations newRelation) {
      _selectedNation.ChangeRelation(-1, newRelation, false);
      UpdateNationRelations();
      Informer.NationInformer.gameObject.SetActive(false);
    }
    
    private void OnNationClick(Nation nation) {
      _selectedNation = nation;
      
      var info = Informer.NationInformer;
      info.FlagImage.sprite = nation.Entry.FlagIcon.Sprite;
      info.NationName.text = nation.Entry.Name;
      info.LeaderImage.sprite = nation.Entry.LeaderIcon.Sprite;
      info.LeaderName.text = "Лидер: " + nation.Entry.LeaderName;
      info.TradeTasks.SetTaskText(nation.TradeTasks);
      var relation = nation.GetRelationWith(-1);
      
      // All three groups are hidden before one is shown, so a reused panel keeps no group from the
      // previous nation. A relation outside the three cases leaves every group hidden.
      info.NeutralContainers.ForEach(c => c.SetActive(false));
      info.TradeContainers.ForEach(c => c.SetActive(false));
      info.WarContainers.ForEach(c => c.SetActive(false));

      switch (relation) {
        case DataProvider.Entries.NationEntry.Relations.Neutral:
          info.NeutralContainers.ForEach(c => c.SetActive(true));
          break;
        case DataProvider.Entries.NationEntry.Relations.Friendly:
          info.TradeContainers.ForEach(c => c.SetActive(true));
          break;
        case DataProvider.Entries.NationEntry.Relations.Enemy:
          info.WarContainers.ForEach(c => c.SetActive(true));
          break;
      }
      
      info.gameObject.SetActive(true);
    }

    protected override void OnSetActive(bool isActive) {
      if (isActive) {
        UpdateNationRelations();
      }
    }

    /// <summary>
    /// Hides the rows whose key is no longer in the session. For the other rows, the relation's int
    /// value picks both the name color and the icon: a value of 2 takes TextColorByRelation[2] and
    /// RelationIcons[2].
    /// </summary>
    public void UpdateNationRelations() {
      foreach (var nationContainerPair in _nations) {
        if (!GameController.CurrentSession.Nations.TryGetValue(nationContainerPair.Key, out var nation)) {
          nationContainerPair.Value.gameObject.SetActive(false);
          continue;
        }
        int relationIndex = (int) nation.GetRelationWith(-1);
        nationContainerPair.Value.NationName.color = Informer.TextColorByRelation[relationIndex];
        nationContainerPair.Value.RelationImage.sprite = _.DataProvider.DataRaw.RelationIcons[relationIndex];
      }
    }

    public override void OnDispose() {
      Informer.CloseButton.onClick.RemoveAllListeners();
    }
  }
}

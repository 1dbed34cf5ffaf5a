/*
 * Runs the end-of-game screen. ShowWin stores the callback and writes the verdict text, the
 * scores, the opponent, and row comparisons for buildings and branches, then reveals the stars one
 * by one. ShowLose stores the callback and shows the lose texts. The main-menu buttons invoke the
 * stored callback. Either share button takes a screenshot through PostingTexture and shares it.
 * The first share after a newer play adds an advice bonus, and the GlobalData timestamps decide
 * which share button OnSetActive shows.
 */
using System;
using Game.Logic;
using GUI.Base;
using Helpers.Extension;
using UnityEngine;
using UnityEngine.UI;

namespace GUI.EndResult {
  
  /// <summary>
  /// One comparison row for a building or a branch, cloned from a template by InitializeBuildings
  /// or InitializeBranches.
  /// </summary>
  public class ResultBlockInformer : MonoBehaviour {
    public Image Background;
    public Image Icon;
    public Text Name;
    public Text TargetNumber;
    public Text YourNumber;
  }

  public class EndResultInformer : MonoBehaviour {
    public Text WinResultText;
    public GameObject[] Stars;
    public Text[] YourScore;
    public Text[] TargetScore;

    public GameObject BranchTemplate;
    public GameObject BuildingTemplate;

    public Text TargetRegionNumber;
    public Text YourRegionNumber;
    public Text TargetFortNumber;
    public Text YourFortNumber;
    
    public Color BlockColorA;
    public Color BlockColorB;

    public Color NumberColorMore;
    public Color NumberColorEqual;
    public Color NumberColorLess;
    
    public Button SettingsButton;
    public Button[] MainMenuButtons;

    public Image TargetImage;
    public Text TargetName;
    public Text[] TargetNameInScore;

    public GameObject LoseContainer;
    public Text LoseShortText;
    public Text LoseLongText;
    public Button LoseHelpButton;
    /// <summary>
    /// Indexed by ShowLose's reasonIndex. The array has five slots by default, but the inspector
    /// can resize it.
    /// </summary>
    [Multiline]
    public string[] LoseTextByReasons = new string[5];

    public Button ShareButton;

    public Button ShareButtonWithBonus;
    /// <summary>
    /// The amount added through HelpAdviceManager on the first share after a newer play.
    /// </summary>
    public int ShareAdviceBonus;
  }
}

namespace GUI.EndResult {
  [GUIComponent((int) GUIOrder.High, "GUI/Game/EndResultScreen")]
  public class EndResultScreen : GUIComponent<EndResultInformer> {
    //STATE
    private Action _callback;
    
    public EndResultScreen(GUIManager guiManager, GameObject view) : base(guiManager, view) {
      Informer.MainMenuButtons.ForEach(b => b.onClick.AddListener(OnMainMenuClick));
      Informer.ShareButton.onClick.AddListener(OnShareButtonClicked);
      Informer.ShareButtonWithBonus.onClick.AddListener(OnShareButtonClicked);
      SetActive(false);
    }

    /// <summary>
    /// Waits one second, then shows one star every half second. With count 3, stars 0, 1 and 2
    /// appear at about 1.0, 1.5 and 2.0 seconds. count must not exceed the length of Stars.
    /// </summary>
    private System.Collections.IEnumerator ShowStars(int count) {
      yield return new WaitForSeconds(1);
      for (int i = 0; i < count; i++) {
        Informer.Stars[i].SetActive(true);
        yield return new WaitForSeconds(0.5f);
      }
    }
    
    private void OnMainMenuClick() {
      _callback.SafeInvoke();
    }

    private void OnShareButtonClicked() {
      CoroutineManager.StartCoroutine(
        Assets.Scripts.Sharing.PostingTexture.Instance.TakeScreenShot(fullpath =>
      {
        var shareMessage = _.DataProvider.DataRaw.ShareAndroid;
        // The share gets the path handed to this callback, the ShareAndroid text and an image/png
        // type.
        Assets.Scripts.Sharing.NativeShare.Share(shareMessage, fullpath, string.Empty, string.Empty, "image/png", true, string.Empty);
        
        int playedTimestamp = _.DataProvider.GlobalData.PlayedTimestamp;
        int sharedTimestamp = _.DataProvider.GlobalData.LastSharingTimestamp;
        // The bonus is paid, and LastSharingTimestamp raised to PlayedTimestamp. With 500 and 400,
        // the first share pays and sets the value to 500; a second share compares 500 with 500 and
        // pays nothing. OnSetActive(true) then switches back to the plain share button.
        if (playedTimestamp > sharedTimestamp) {
          GameController.HelpAdviceManager.AddAmount(Informer.ShareAdviceBonus);
          _.DataProvider.GlobalData.LastSharingTimestamp = playedTimestamp;
          OnSetActive(true);
        }
      }));
    }

    /// <summary>
    /// When shown, displays the bonus share button only while the latest play is newer than the
    /// last share, and the plain share button otherwise.
    /// </summary>
    protected override void OnSetActive(bool isActive) {
      if (!isActive)
        return;
      bool showBonus = _.DataProvider.GlobalData.PlayedTimestamp > _.DataProvider.GlobalData.LastSharingTimestamp;
      Informer.ShareButton.gameObject.SetActive(!showBonus);
      Informer.ShareButtonWithBonus.gameObject.SetActive(showBonus);
    }

    /// <summary>
    /// Writes both numbers, then colors the larger one with NumberColorMore and the smaller one
    /// with NumberColorLess; equal numbers both get NumberColorEqual. With 3 against 5, textA gets
    /// Less and textB gets More.
    /// </summary>
    private void SetupNumbers(Text textA, int numberA, Text textB, int numberB) {
      textA.text = numberA.ToString();
      textB.text = numberB.ToString();

      if (numberA > numberB) {
        textA.color = Informer.NumberColorMore;
        textB.color = Informer.NumberColorLess;
      }
      else if (numberA < numberB) {
        textA.color = Informer.NumberColorLess;
        textB.color = Informer.NumberColorMore;
      }
      else {
        textA.color = Informer.NumberColorEqual;
        textB.color = Informer.NumberColorEqual;
      }
    }

    /// <summary>
    /// Clones one row per session branch under the template's parent. The nth enumerated branch is
    /// compared with WinTargetBranches[n], so that array must follow the same order and be at least
    /// as long.
    /// </summary>
    private void InitializeBranches(DataProvider.Entries.ScenarioEntry entry) {
      var listParent = Informer.BranchTemplate.transform.parent;
      int targetIndex = 0;
      foreach (var branchPair in GameController.CurrentSession.Branches) {
        var branch = branchPair.Value;
        var blockGameObject = UnityEngine.Object.Instantiate(Informer.BranchTemplate);
        blockGameObject.transform.SetParent(listParent, false);
        blockGameObject.name = ("branch" + branch.Entry.Id);
        blockGameObject.SetActive(true);
        var informer = blockGameObject.GetComponent<ResultBlockInformer>();
        informer.Icon.sprite = branch.Entry.IconBig.Sprite;
        informer.Name.text = branch.Entry.Name;
        SetupNumbers(informer.YourNumber, branch.Amount, informer.TargetNumber, entry.WinTargetBranches[targetIndex]);
        informer.Background.color = targetIndex % 2 == 0 ? Informer.BlockColorA : Informer.BlockColorB;
        targetIndex++;
      }
    }

    private void InitializeBuildings(DataProvider.Entries.ScenarioEntry entry) {
      var listParent = Informer.BuildingTemplate.transform.parent;
      int targetIndex = 0;
      foreach (var buildingPair in GameController.CurrentSession.Buildings) {
        var building = buildingPair.Value;
        var blockGameObject = UnityEngine.Object.Instantiate(Informer.BuildingTemplate);
        blockGameObject.transform.SetParent(listParent, false);
        blockGameObject.name = ("building" + building.Entry.Id);
        blockGameObject.SetActive(true);
        var informer = blockGameObject.GetComponent<ResultBlockInformer>();
        informer.Icon.sprite = building.Entry.Icon.Sprite;
        informer.Name.text = building.Entry.Name;
        // Buildings are compared at Level + 1, the same level number the building screen shows.
        SetupNumbers(informer.YourNumber, building.Level+1, informer.TargetNumber, entry.WinTargetBuildings[targetIndex]);
        informer.Background.color = targetIndex % 2 == 0 ? Informer.BlockColorA : Informer.BlockColorB;
        targetIndex++;
      }
    } 
    
    public void ShowWin(Game.Session.Session session, int playerScore, int targetScore, int stars, bool isNewRecord, int capturedRegions, int fortLevels, Action callback) {
      _callback = callback;

      // Hides the stars first, so ShowStars reveals them starting from none.
      Array.ForEach(Informer.Stars, g => g.SetActive(false));
      // The verdict picks index 0 below WinScoreEqual, index 2 at or above targetScore, and index
      // 1 otherwise. With WinScoreEqual 100 and target 150, scores of 90, 120 and 160 pick 0, 1
      // and 2.
      DataProvider.Entries.ScenarioEntry entry = session.Scenario;
      //Set win text
      if (playerScore < entry.WinScoreEqual) {
        Informer.WinResultText.text = entry.WinTextByReasons[0];
      }
      else {
        if (playerScore >= targetScore) {
          Informer.WinResultText.text = entry.WinTextByReasons[2];
        }
        else {
          Informer.WinResultText.text = entry.WinTextByReasons[1];
        }
      }
      
      //Set Scores
      Informer.YourScore.ForEach(t => t.text = playerScore.ToString());
      Informer.TargetScore.ForEach(t => t.text = targetScore.ToString());
      
      //Setup target
      Informer.TargetImage.sprite = entry.Image.Sprite;
      Informer.TargetName.text = entry.WinTargetOpponentName;
      Informer.TargetNameInScore.ForEach(t => t.text = entry.WinTargetOpponentName + ":");
      // Regions and fort levels use the same more, less and equal coloring as the rows.
      SetupNumbers(Informer.YourRegionNumber, capturedRegions, Informer.TargetRegionNumber, entry.WinTargetCapturedRegions);
      SetupNumbers(Informer.YourFortNumber, fortLevels, Informer.TargetFortNumber, entry.WinTargetFortLevels);
      
      //Initialize branches and buildings
      InitializeBuildings(entry);
      InitializeBranches(entry);
      
      //Sharing
      Assets.Scripts.Sharing.PostingTexture.Instance.Setup(playerScore, entry.SharingText, entry.Image.Sprite);
      
      //Set active
      SetActive(true);
      // Started after the screen is shown, so the stars keep appearing over the following seconds.
      Informer.StartCoroutine(ShowStars(stars));
    }

    public void ShowLose(Game.Session.Session session, int playerScore, int targetScore, int reasonIndex, string longText, Action callback) {
      _callback = callback;
      DataProvider.Entries.ScenarioEntry entry = session.Scenario;
      
      //Set Scores
      Informer.YourScore.ForEach(t => t.text = playerScore.ToString());
      Informer.TargetScore.ForEach(t => t.text = targetScore.ToString());
      Informer.TargetNameInScore.ForEach(t => t.text = entry.WinTargetOpponentName + ":");

      // The short text comes from the inspector list by reasonIndex, while the long text is used
      // exactly as passed in.
      Informer.LoseShortText.text = Informer.LoseTextByReasons[reasonIndex];
      Informer.LoseLongText.text = longText;
      Informer.LoseContainer.SetActive(true);
      SetActive(true);
    }

    /// <summary>
    /// Drops the main-menu buttons' listeners.
    /// </summary>
    public override void OnDispose() {
      Informer.MainMenuButtons.ForEach(b => b.onClick.RemoveAllListeners());
    }

  }
}

/*
 * Main menu that shows a progress bar while the game loads, then reveals the start button. If a
 * saved scenario exists it also shows a continue button labelled with that scenario's name. The
 * buttons call straight into GameController to start a new game or restore the saved session.
 */
using GUI.Base;
using Helpers.Extension;
using UnityEngine;

namespace GUI.MainMenu
{
    [GUIComponent((int) GUIControllers.MainMenu, "GUI/Global/MainMenuScreen")]
    public class MainMenuScreen : GUIComponent<MainMenuScreenInformer>
    {
        
        public MainMenuScreen(GUIManager guiManager, GameObject view) : base(guiManager, view)
        {
            Informer.StartGameButton.onClick.AddListener(OnStartGame);
            Informer.LoadGameButton.onClick.AddListener(OnRestoreSession);
            // Until SetProgress reaches 1 only the loading container is visible.
            Informer.LoadingContainer.SetActive(true);
            Informer.StartGameButton.gameObject.SetActive(false);
            Informer.LoadGameButton.gameObject.SetActive(false);
            SetProgress(0);
        }

        private void OnStartGame()
        {
            _.GameController.StartGame();
        }

        private void OnRestoreSession()
        {
            _.GameController.RestoreSession();
        }

        public void OnActivate(System.Action callback)
        {
			callback.SafeInvoke();
        }

        public void SetProgress(float progress)
        {
            Informer.ProgressBar.value = progress;
            // Any value of 1 or more, such as 1.0, ends loading; 0.5 only moves the bar.
            if (progress >= 1)
            {
                Informer.LoadingContainer.SetActive(false);
                Informer.StartGameButton.gameObject.SetActive(true);

                DataProvider.Entries.ScenarioEntry savedScenario;
                if (DataProvider.Save.SaveController.TryGetSavedScenario(out savedScenario))
                {
                    // Puts the scenario name in quotes on a second line of the button label.
                    Informer.LoadGameButtonText.text = string.Format("Продолжить\n\"{0}\"", savedScenario.Name);
                    Informer.LoadGameButton.gameObject.SetActive(true);
                }
            }
        }

        public override void OnDispose()
        {
            
        }
    }
}

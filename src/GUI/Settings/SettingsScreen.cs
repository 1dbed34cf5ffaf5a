/*
 * A settings popup that starts hidden and wires its buttons in the constructor. Close hides it,
 * exit asks for confirmation and then ends the game, tutorial shows the tutorial, and credits
 * opens the credits panel with its own music. The music and sound toggles are wired only after the
 * data provider reports loading complete, because they read the saved settings. Hiding the screen
 * saves the preferences, and disposing removes the listeners.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;
using DG.Tweening;
using DataProvider;
using DataProvider.Entries;
using GUI.Base;
using Kernel.Game.StateMachine;
using Game.Controller;
using Helpers.Extension;

namespace GUI.Settings
{
    [GUIComponent((int)GUIManager.LayerOrder.BaseScreen, "GUI/SettingsScreen")]
    public class SettingsScreen : GUIComponent<SettingsScreenInformer>
    {
        public SettingsScreen(GUIManager guiManager, GameObject view)
            : base(guiManager, view)
        {
            // The screen begins hidden and is shown by a later SetActive(true) call.
            SetActive(false);

            Informer.CloseButton.onClick.AddListener(()=>
            {
                SetActive(false);
            });

            Informer.ExitCampaingButton.onClick.AddListener(() =>
            {
                // The negative answer passes null, so cancelling only closes the dialog and the
                // game continues.
                _.GUIManager.MessageBoxPanel.Show("Вы действительно хотите выйти?", "Да", () =>
                {
                    // The screen is hidden before EndGame runs, and hiding goes through
                    // OnSetActive, which saves the preferences.
                    SetActive(false);
                    _.GameController.EndGame();
                }, "Нет", null);
            });

            Informer.TutorialButton.onClick.AddListener(() =>
            {
                _.GameController.ScenarioController.TutorialSetActive(true);
            });

            Informer.CreditsButton.onClick.AddListener(OnCreditsClick);
            Informer.CreditsInformer.CloseButton.onClick.AddListener(OnCreditsCloseClick);

            // The toggles read Settings, so their setup waits for this event instead of running
            // here.
            DataProvider.DataProvider.OnDataLoadingComplete += OnDataLoadingComplete;
        }

        private void OnDataLoadingComplete()
        {
            // The handler unsubscribes at once, so a later load event cannot add a second set of
            // toggle listeners.
            DataProvider.DataProvider.OnDataLoadingComplete -= OnDataLoadingComplete;
            // Volume is treated as on or off: any positive value shows as checked, and the
            // listener writes back 1 or 0. isOn is set before the listener is added, so this first
            // assignment does not write to Settings or call UpdateVolume.
            Informer.MusicToggle.isOn = _.DataProvider.Settings.MusicVolume > 0;
            Informer.MusicToggle.onValueChanged.AddListener((isOn) =>
            {
                _.DataProvider.Settings.MusicVolume = isOn ? 1 : 0;
                _.AudioManager.UpdateVolume();
            });

            Informer.SoundToggle.isOn = _.DataProvider.Settings.SoundVolume > 0;
            Informer.SoundToggle.onValueChanged.AddListener((isOn) =>
            {
                _.DataProvider.Settings.SoundVolume = isOn ? 1 : 0;
                _.AudioManager.UpdateVolume();
            });
        }

        private void OnCreditsClick()
        {
            Informer.CreditsInformer.gameObject.SetActive(true);
            _.AudioManager.Play(Audio.MusicType.Credits);
        }

        private void OnCreditsCloseClick()
        {
            // Closing credits always switches to the GamePlay track, whatever track was playing
            // before credits opened.
            _.AudioManager.Play(Audio.MusicType.GamePlay);
            Informer.CreditsInformer.gameObject.SetActive(false);
        }

        /// <summary>
        /// Only hiding persists settings, so toggle changes are saved once when the screen closes.
        /// The null checks cover hiding before any data is available, such as the SetActive(false)
        /// call in the constructor.
        /// </summary>
        protected override void OnSetActive(bool isActive)
        {
            if (isActive)
            {
                return;
            }

            if (_.DataProvider != null && _.DataProvider.Settings != null)
            {
                _.DataProvider.Settings.PrefSave();
            }
        }

        public override void OnDispose()
        {
            // Every listener added in the constructor and in OnDataLoadingComplete is removed
            // here.
            Informer.CloseButton.onClick.RemoveAllListeners();
            Informer.ExitCampaingButton.onClick.RemoveAllListeners();
            Informer.TutorialButton.onClick.RemoveAllListeners();
            Informer.CreditsButton.onClick.RemoveAllListeners();
            Informer.MusicToggle.onValueChanged.RemoveAllListeners();
            Informer.SoundToggle.onValueChanged.RemoveAllListeners();
            Informer.CreditsInformer.CloseButton.onClick.RemoveAllListeners();
        }
    }
}

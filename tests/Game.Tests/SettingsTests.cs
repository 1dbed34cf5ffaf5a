/*
 * Checks the settings screen through the GUI. The music and sound toggles set the volumes of two
 * named AudioSources. Settings are written as JSON to PlayerPrefs under "settings" only when the
 * screen closes. The credits switch the music track and closing them switches it back. Leaving a
 * campaign asks first, and screens opened from another screen sit in a higher GUI layer. MusicClip
 * gives the track name only while music plays, so null means nothing is playing.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class SettingsTests : GameTest
    {
        private static AudioSource Music => Engine.Find("_source").GetComponent<AudioSource>();

        private static AudioSource Sounds => Engine.Find("_soundSource").GetComponent<AudioSource>();

        private static string MusicClip => Music.isPlaying ? Music.clip.name : null;

        [Fact]
        public void MusicToggledOffIsSavedOnCloseAndKeptAfterRestart()
        {
            StartFreeScenario();
            Click("SettingsButton");
            Click("MusicToggle");
            Assert.Equal(0, Music.volume);
            Assert.Equal(1, Sounds.volume);
            // Toggling alone must not write the setting yet, and the check relies on the volume
            // being written as 0.0 in the JSON text.
            Assert.DoesNotContain("\"MusicVolume\":0.0", PlayerPrefs.GetString("settings"));

            Click("CloseButton");
            Assert.Contains("\"MusicVolume\":0.0", PlayerPrefs.GetString("settings"));

            Restart();
            // After Restart the main menu track is playing but at volume 0, so the saved volume is
            // applied when music starts.
            Assert.Equal("Audio/MainMenu", MusicClip);
            Assert.Equal(0, Music.volume);
            Click("StartGameButton");
            Click("scenario1/Button");
            Click("SettingsButton");
            Assert.Contains("[ ] MusicToggle", Screen);
            Assert.Contains("[x] SoundToggle", Screen);
        }

        [Fact]
        public void MusicTurnedOffDuringAChangeStaysSilent()
        {
            StartFreeScenario();
            Click("SettingsButton");
            // Engine.Click is used here so the toggle lands while the music is still changing to
            // the credits track; after Engine.Run(3) the new clip must still be silent.
            Engine.Click("CreditsButton");
            Engine.Click("MusicToggle");
            Engine.Run(3);
            Assert.Equal("Audio/Credits", MusicClip);
            Assert.Equal(0, Music.volume);
        }

        [Fact]
        public void CreditsPlayTheirMusicAndClosingReturnsToGameplayMusic()
        {
            StartFreeScenario();
            Assert.Equal("Audio/GamePlay", MusicClip);
            Click("SettingsButton");
            Click("CreditsButton");
            Assert.Contains("Спасибо, что играете!", Screen);
            Assert.Equal("Audio/Credits", MusicClip);
            Assert.Equal(1, Music.volume);

            Click("CreditsInformer/CloseButton");
            Assert.DoesNotContain("Спасибо, что играете!", Screen);
            Assert.Equal("Audio/GamePlay", MusicClip);
            Assert.Equal(1, Music.volume);
        }

        [Fact]
        public void ExitCampaignAsksAndOnlyYesReturnsToMainMenu()
        {
            StartFreeScenario();
            Click("SettingsButton");
            Click("ExitCampaingButton");
            Assert.Contains("Вы действительно хотите выйти?", Screen);
            // SecondButton declines, so the session and the settings screen stay as they were.
            Click("SecondButton");
            Assert.NotNull(Session);
            Assert.True(Visible("ExitCampaingButton"));

            Click("ExitCampaingButton");
            Click("FirstButton");
            Assert.Null(Session);
            // Confirming drops the session and the scenario controller, shows the main menu and
            // goes back to the main menu track.
            Assert.Null(_.GameController.ScenarioController);
            Assert.True(Visible("StartGameButton"));
            Assert.False(Visible("ExitCampaingButton"));
            Assert.Equal("Audio/MainMenu", MusicClip);
        }

        /// <summary>
        /// The GUI layer a view lies in; layers are made in this order under the GUI root.
        /// </summary>
        private static int Layer(string view) => int.Parse(Engine.Find(view).transform.parent.name.Substring("Layer".Length));

        [Fact]
        public void SettingsShopAndScenarioListDrawOverTheScreensTheyOpenFrom()
        {
            Start();
            var mainMenu = Layer("MainMenuScreen");
            Click("StartGameButton");
            // A larger layer number means the layer was made later under the GUI root, so the view
            // is drawn on top.
            Assert.True(Layer("ScenarioSelectScreen") > mainMenu);
            Click("scenario1/Button");
            Click("SkipButton");

            Click("SettingsButton");
            Assert.True(Layer("SettingsScreen") > Layer("BranchScreen"));
            Click("CloseButton");
            Click("ShopButtons[0]");
            Assert.True(Layer("ShopScreen") > Layer("BranchScreen"));
        }

        [Fact]
        public void ConspiracyPlaysItsSoundAtTheSoundVolume()
        {
            StartFreeScenario();
            Click("MapButton");
            Click("SettingsButton");
            Click("SoundToggle");
            Click("CloseButton");
            // With sounds off the sound source is at 0 while the music stays at 1; the conspiracy
            // sound must still go through this source and be recorded in Played.
            Assert.Equal(0, Sounds.volume);
            Assert.Equal(1, Music.volume);
            Click("BackButton");

            // Seeding Random before PlayTurn fixes the rolls, so this negative answer on branch 3
            // leads to the conspiracy with its PeacefulButton.
            Random.InitState(1);
            PlayTurn(3, false);
            Assert.True(Visible("PeacefulButton"));
            Assert.Contains(Sounds.Played, c => c.name == "Audio/GameEventCospiracy");
        }
    }
}

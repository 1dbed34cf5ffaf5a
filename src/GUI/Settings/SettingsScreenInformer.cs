/*
 * Holds the inspector-assigned buttons, toggles and credits panel that SettingsScreen reads to
 * attach its handlers.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GUI.Settings
{
	public class SettingsScreenInformer : MonoBehaviour 
	{
	    public Button CloseButton;
        public Button TutorialButton;
        public Button CreditsButton;
        public Button ExitCampaingButton;
        /// <summary>
        /// Their values mirror Settings.MusicVolume and SoundVolume, where a checked box means a
        /// volume of 1.
        /// </summary>
        public Toggle MusicToggle, SoundToggle;

        public CreditsInformer CreditsInformer;
	}
}

/*
 * References for the main menu: the loading progress bar and its container, and the start and
 * continue buttons.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GUI.MainMenu
{
    public class MainMenuScreenInformer : MonoBehaviour
    {

        public Slider ProgressBar;

        public GameObject LoadingContainer;

        public Button StartGameButton;
        public Button LoadGameButton;
        public Text LoadGameButtonText;

    }
}

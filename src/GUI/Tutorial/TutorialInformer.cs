/*
 * Inspector data for the tutorial, in which each page is a set of GameObjects switched on and off
 * together.
 */
using UnityEngine;
using UnityEngine.UI;
using Helpers.Extension;


namespace GUI.Tutorial
{
    public class TutorialInformer : MonoBehaviour 
	{
        [System.Serializable]
        public class Page
        {
            public GameObject[] Components;

            public void SetActive(bool isActive)
            {
                Components.ForEach(c => c.SetActive(isActive));
            }
        }

        public Page[] Pages;
        /// <summary>
        /// There can be several next buttons, and every one of them advances the same page index.
        /// </summary>
        public Button[] NextButtons;
        public Button PrevButton;
        public Button SkipButton;
    }
}

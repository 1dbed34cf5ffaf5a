/*
 * Steps through tutorial pages one at a time by index. Next past the last page finishes the
 * tutorial, previous stops at the first page, and skip finishes immediately. Finishing resets to
 * the first page, hides the tutorial through ScenarioController and records it as shown.
 */
using UnityEngine;
using System.Linq;
using GUI.Base;
using Kernel.Game.StateMachine;
using Helpers.Extension;
using Game.Controller;
namespace GUI.Tutorial
{
    [GUIComponent((int)GUIManager.LayerOrder.PopUpScreen, "GUI/Game/TutorialScreen")]
    public class TutorialScreen : GUIComponent<TutorialInformer>
    {
        private readonly int _count;
        private int _index;

        public TutorialScreen(GUIManager guiManager, GameObject view) : base(guiManager, view)
        {
            Informer.NextButtons.ForEach(b => b.onClick.AddListener(OnNextClick));
            Informer.PrevButton.onClick.AddListener(OnPrevClick);
            Informer.SkipButton.onClick.AddListener(FinishTutorial);
            // The page count is fixed at construction, and Pages must not be empty, because
            // ShowPage indexes page 0 immediately.
            _count = Informer.Pages.Length;

            ShowPage();
        }

        private void OnNextClick()
        {
            // With 3 pages, next on index 2 makes the index 3, which is at least 3, so the
            // tutorial finishes instead of showing a page.
            _index++;

            if (_index >= _count)
            {
                FinishTutorial();
                return;
            }

            ShowPage();
        }

        private void OnPrevClick()
        {
            // Clamped, so previous on the first page just redraws page 0.
            _index = Mathf.Max(0, _index - 1);
            ShowPage();
        }

        private void ShowPage()
        {
            // All pages are hidden before the current page is shown. A GameObject listed on
            // several pages therefore stays visible if the current page includes it.
            Informer.Pages.ForEach(p => p.SetActive(false));
            Informer.Pages[_index].SetActive(true);
        }

        private void FinishTutorial()
        {
            // The index is reset so the next time the tutorial opens it starts from the first
            // page.
            _index = 0;
            ShowPage();
            _.GameController.ScenarioController.TutorialSetActive(false);
            _.DataProvider.GlobalData.IsTutorialShown = true;
        }

        public override void OnDispose()
        {
            Informer.NextButtons.ForEach(b => b.onClick.RemoveAllListeners());
        }
    }
}

/*
 * Shows the dialog offered after a loss, where the player can pay to continue, spend help advices
 * to reset branch levels, or accept the loss. ShowRollbackOption stores the caller's callback and
 * shows the money or advice block for the lose type. A button that closes the dialog reports true
 * for a rollback or false for a loss, while a rollback the player can't afford opens the shop
 * instead.
 */
using System;
using Game.Manager;
using GUI;
using GUI.Base;
using Helpers.Extension;
using UnityEngine;

namespace Assets.Scripts.GUI.LoseRollback
{
    [GUIComponent((int)GUIControllers.LoseRollbackScreen, "GUI/Game/LoseRollbackScreen")]
    public class LoseRollbackScreen : GUIComponent<LoseRollbackInformer>
    {
        /// <summary>
        /// Original prefab text, kept as a format template so each call formats from it and not
        /// from text already holding a branch name.
        /// </summary>
        private string _adviceText;

        private Action<bool> _callback;

        public LoseRollbackScreen(GUIManager guiManager, GameObject view) : base(guiManager, view)
        {
            _adviceText = Informer.AdviceText.text;
            Informer.AdviceNeedCountText.text = Informer.AdviceNeedCount.ToString();
            Informer.BuyMoney.onClick.AddListener(MoneyClick);
            Informer.UseAdvice.onClick.AddListener(AdviceClick);
            Informer.JustLoseButton.onClick.AddListener(LoseClick);

            SetActive(false);
        }

        private void OnAdviceUpdated(int count)
        {
            Informer.AdviceCurrentCountText.text = count.ToString();
        }

        private void MoneyClick()
        {
            // Only a positive balance allows the rollback; at zero or below the shop opens and the
            // dialog stays up with the callback still pending.
            if (_.GameController.CurrentSession.Money > 0)
            {
                SetActive(false);
                _callback.SafeInvoke(true);
            }
            else
            {
                _.GameController.ScenarioController.ShopSetActive(true, true);
            }
        }

        private void AdviceClick()
        {
            // Spends AdviceNeedCount advices (3 by default); on success branch levels are reset by
            // BrachesResetCount (10 by default) before the caller is told to continue.
            if (_.GameController.HelpAdviceManager.TryUseHelpAdvice(Informer.AdviceNeedCount))
            {
                _.GameController.CurrentSession.ResetBranchLevels(Informer.BrachesResetCount);
                SetActive(false);
                _callback.SafeInvoke(true);
            }
            else
            {
                _.GameController.ScenarioController.ShopSetActive(true, true);
            }
        }

        private void LoseClick()
        {
            SetActive(false);
            _callback.SafeInvoke(false);
        }

        /// <summary>
        /// Listens to advice count changes while shown and drops the handler when hidden.
        /// </summary>
        protected override void OnSetActive(bool isActive)
        {
            if (isActive)
            {
                _.GameController.HelpAdviceManager.OnHelpAdviceCountUpdate += OnAdviceUpdated;
            }
            else
            {
                _.GameController.HelpAdviceManager.OnHelpAdviceCountUpdate -= OnAdviceUpdated;
            }
        }

        public override void OnDispose()
        {
            Informer.BuyMoney.onClick.RemoveAllListeners();
            Informer.UseAdvice.onClick.RemoveAllListeners();
            Informer.JustLoseButton.onClick.RemoveAllListeners();
        }

        public void ShowRollbackOption(GameCompleteManager.LoseType loseType, Game.Logic.Branch brokenBranch, Action<bool> callback)
        {
            _callback = callback;
            // With no broken branch the advice text keeps whatever it showed last time.
            if (brokenBranch != null)
            {
                Informer.AdviceText.text = string.Format(_adviceText, brokenBranch.Entry.Name);
            }
            // Fills the counter from the current count, since the subscription made on activation
            // only sees later changes.
            OnAdviceUpdated(_.GameController.HelpAdviceManager.HelpAdviceCount);
            SetActive(true);

            switch (loseType)
            {
                case GameCompleteManager.LoseType.Money:
                    Informer.MoneyBlock.SetActive(true);
                    Informer.AdviceBlock.SetActive(false);
                    break;

                case GameCompleteManager.LoseType.Branch20:
                    Informer.MoneyBlock.SetActive(false);
                    Informer.AdviceBlock.SetActive(true);
                    break;

                //Тут ничего не надо
                case GameCompleteManager.LoseType.BranchUnrecoverable:
                case GameCompleteManager.LoseType.Error:
                default:
                    // A loss with no rollback offer is reported at once: the screen just shown is
                    // hidden again and the callback gets false.
                    LoseClick();
                    break;
            }
        }

    }
}

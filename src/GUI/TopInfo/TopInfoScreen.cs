/*
 * The in-game top bar. Its shop buttons open the full shop, and it shows turns left, money and
 * advice count. Money is shown with a count animation while visible and is set directly while
 * hidden.
 */
using DataProvider;
using GUI.Base;
using Kernel.Game.StateMachine;
using Helpers.Extension;
using Game.Controller;

namespace GUI.TopInfo
{
    [GUIComponent((int)GUIManager.LayerOrder.GameTopInformerScreen, "GUI/Game/TopInfoScreen")]
    public class TopInfoScreen : GUIComponent<TopInfoScreenInformer>
    {
        public TopInfoScreen(GUIManager guiManager, UnityEngine.GameObject view) : base(guiManager, view)
        {
            Informer.ShopButtons.ForEach(b => b.onClick.AddListener(() =>
            {
                _.GameController.ScenarioController.ShopSetActive(true, true);
            }));
        }

        public void SetTurn(int turnPoints)
        {
            // Shows turns remaining rather than turns taken: with WinTurnCount 20 and turnPoints 5
            // it displays 15.
            Informer.TurnCounter.text = (_.GameController.CurrentSession.Scenario.WinTurnCount - turnPoints).ToString();
        }

        /// <summary>
        /// amount is the change just applied, so the animation counts from the old value to the new
        /// one. For example, money 150 after a gain of 50 counts from 100 to 150.
        /// </summary>
        public void OnMoneyUpdated(int amount)
        {
            int cur = _.GameController.CurrentSession.Money;
            if (!View.activeInHierarchy)
            {
                // While hidden, the final value is set without animation and without the grouping
                // used below.
                Informer.MoneyCounter.text = cur.ToString();
                return;
            }


            Informer.MoneyCounter.AnimateCount(cur - amount,
                                               cur,
                                               "{0:N0}",
                                               new System.Globalization.CultureInfo("is-IS"));
        }

        public void OnAdviceUpdated(int amount)
        {
            Informer.AdviceCounter.text = amount.ToString();
        }

        public void SetStyleIndex(int styleIndex)
        {
            Informer.SetStyleIndex(styleIndex);
        }

        public override void OnDispose()
        {
            
        }
    }
}

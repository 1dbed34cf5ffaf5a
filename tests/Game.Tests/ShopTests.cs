/*
 * Tests the in-game shop and the banner through the GUI and the modules on the game root.
 * Purchases fail unless StandardPurchasingModule.PurchasesSucceed is set. A paid advice pack adds
 * advices, and ad removal sets IsAdRemoved and disables its button. The top bar changes colour
 * while the shop is open. The banner changes block type every UpdateInterval and skips ads once
 * they are removed, and answering a question sends an analytics event.
 */
using System.Linq;
using Advertisement;
using GUI.AdBlock;
using GUI.TopInfo;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Purchasing;
using Xunit;

namespace Game.Tests
{
    public class ShopTests : GameTest
    {
        /// <summary>
        /// Current advice count held by the help advice manager, read before and after purchases to
        /// get the change.
        /// </summary>
        private static int Advices => _.GameController.HelpAdviceManager.HelpAdviceCount;

        /// <summary>
        /// Background colour of the top info bar that holds the first shop button, used to see the
        /// shop style applied and then undone.
        /// </summary>
        private static Color TopBarColor => Engine.Find("ShopButtons[0]").transform.parent.GetComponent<TopInfoScreenInformer>().Background.color;

        [Fact]
        public void PurchaseFailsAndGrantsNothingWhileUnpaid()
        {
            StartFreeScenario();
            var advices = Advices;
            Click("ShopButtons[0]");
            Click("IAPBuyButtons[0].Button");
            Assert.Contains("Покупка не удалась", Screen);
            Click("SecondButton");
            // The screen text marks inactive buttons with "(disabled)", so this checks the first
            // video button's state after the failed purchase.
            Assert.Contains("[VideoButtons[0].Button] (disabled)", Screen);
            Click("RemoveAd.Button");
            // While purchases fail, RemoveAd changes neither the advice count nor IsAdRemoved, and
            // its button stays enabled.
            Assert.Equal(advices, Advices);
            Assert.False(_.DataProvider.GlobalData.IsAdRemoved);
            Assert.DoesNotContain("[RemoveAd.Button] (disabled)", Screen);
        }

        [Fact]
        public void PaidPurchasesGrantAdvicesAndRemoveAds()
        {
            StartFreeScenario();
            var advices = Advices;
            Click("ShopButtons[0]");
            try
            {
                StandardPurchasingModule.PurchasesSucceed = true;
                Click("IAPBuyButtons[1].Button");
                Click("RemoveAd.Button");
            }
            finally
            {
                StandardPurchasingModule.PurchasesSucceed = false;
            }
            // The second pack adds 15 advices, measured against the count taken before the shop
            // opened.
            Assert.Equal(advices + 15, Advices);
            Assert.True(_.DataProvider.GlobalData.IsAdRemoved);
            Assert.Contains("[RemoveAd.Button] (disabled)", Screen);
        }

        [Fact]
        public void TopBarOpensFullShopWithPricesAndClosingRestoresStyle()
        {
            StartFreeScenario();
            var style = TopBarColor;
            // The price of advice_5 is set in its product metadata before the shop opens, so the
            // shop must show that localized price string.
            _.IAPModule.HasProduct("advice_5", out var product);
            product.metadata.localizedPriceString = "99 ₽";
            Click("ShopButtons[0]");
            Assert.Contains("Все товары", Screen);
            Assert.Contains("99 ₽", Screen);
            Assert.NotEqual(style, TopBarColor);
            Click("CloseButtons[0]");
            Assert.False(Visible("CloseButtons[0]"));
            Assert.Equal(style, TopBarColor);
        }

        [Fact]
        public void BannerRotatesAndSkipsAdsOnceRemoved()
        {
            StartFreeScenario();
            var banner = Engine.Find("Banner").GetComponentInChildren<AdBlockInformer>();
            Assert.Contains(banner.Name.text, _.DataProvider.DataRaw.Donaters.Select(d => d.ToUpper()));
            Assert.Equal(AdModule.BlockType.Donater, _.AdModule.CurrentBlockType);
            // Starting from a Donater block, four intervals give Ad, Ad, Donater and Boomstarter,
            // leaving the BoostarterBlock object visible.
            Assert.Equal(new[] { AdModule.BlockType.Ad, AdModule.BlockType.Ad, AdModule.BlockType.Donater, AdModule.BlockType.Boomstarter }, Rotate(4));
            Assert.True(Visible("BoostarterBlock"));

            _.DataProvider.GlobalData.IsAdRemoved = true;
            // With ads removed, the same rotation puts a Donater block where each Ad would have
            // been.
            Assert.Equal(new[] { AdModule.BlockType.Donater, AdModule.BlockType.Donater, AdModule.BlockType.Boomstarter, AdModule.BlockType.Donater }, Rotate(4));
            Assert.False(Visible("BoostarterBlock"));
        }

        /// <summary>
        /// Advances the engine by one UpdateInterval per step and records the block type after each
        /// one, so the array lists the next block types in order.
        /// </summary>
        private static AdModule.BlockType[] Rotate(int steps) => Enumerable.Range(0, steps).Select(i =>
        {
            Engine.Run(_.AdModule.UpdateInterval);
            return _.AdModule.CurrentBlockType;
        }).ToArray();

        [Fact]
        public void AnsweredQuestionSendsItsAnalyticsEvent()
        {
            StartFreeScenario();
            // SentEvents is static and shared, so it is cleared first to leave only this answer's
            // events.
            Analytics.SentEvents.Clear();
            Click("branch2/Button");
            // The question shown is found as the single branch 2 entry whose body key appears on
            // screen.
            var question = _.DataProvider.QuestionEntries.Values.Single(q => q.BranchId == 2 && Screen.Contains(q.BodyKey));
            Click("NegativeButton");
            var sent = Analytics.SentEvents.Single(e => e.Key == "question_answered").Value;
            Assert.Equal(question.Id, sent["question_id"]);
            Assert.Equal(1, sent["scenario_id"]);
            // The negative answer is sent as option 1.
            Assert.Equal(1, sent["option"]);
        }
    }
}

/*
 * The shop popup. It shows localized prices from IAPModule and sends purchases through
 * ShopProcessHelper.BuyProduct. The constructor wires the close, restore, remove-ads, buy,
 * rewarded-video and full-shop buttons. Each time the screen is shown, it rereads prices, ad
 * readiness and remove-ads ownership, because these can change while the screen is hidden. Buying
 * remove-ads sets GlobalData.IsAdRemoved, advances AdModule and disables that button. Video
 * buttons can be clicked only while the rewarded placement reports it is ready.
 */
using DataProvider.Entries;
using GUI.Base;
using Kernel.Game.StateMachine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using Game.Controller;
using Helpers.Extension;
using Assets.Scripts.Helpers;
namespace GUI.Shop
{
    using Advertisement = UnityEngine.Advertisements.Advertisement;
    [GUIComponent((int)GUIManager.LayerOrder.BaseScreen, "GUI/ShopScreen")]
    public class ShopScreen : GUIComponent<ShopScreenInformer>
    {
        /// <summary>
        /// The placement whose readiness, checked with Advertisement.IsReady, enables or disables
        /// every video button.
        /// </summary>
        private const string PlacementId = "rewardedVideo";

        public ShopScreen(GUIManager guiManager, UnityEngine.GameObject view) : base(guiManager, view)
        {
            SetActive(false);

            // Each close button hides the shop through ScenarioController with both flags false,
            // instead of calling SetActive directly.
            Informer.CloseButtons.ForEach(b => b.onClick.AddListener(() =>
            {
                _.GameController.ScenarioController.ShopSetActive(false, false);
            }));


            Informer.RestorePurcheses.onClick.AddListener(() =>
            {
                _.IAPModule.RestorePurcheses();
            });

            Informer.RemoveAd.Button.onClick.AddListener(() =>
            {
                RemoveAdRequest();
            });

            Product prod;
            // The boolean result decides ownership here, while the price lookups below only check
            // whether the out product is null. A true result marks ads as removed before the
            // button state is set.
            if (_.IAPModule.HasProduct(Informer.RemoveAd.ProductId, out prod))
            {
                _.DataProvider.GlobalData.IsAdRemoved = true;
            }

            //Ad remove
            UpdateAdRemove();


            //Buy buttons
            for (int i = 0; i < Informer.IAPBuyButtons.Length; i++)
            {
                // Copying the element into a loop-local variable gives each lambda its own helper.
                // Capturing i would share one variable, so every click would see i == Length.
                ShopScreenInformer.IAPButtonHelper helper = Informer.IAPBuyButtons[i];
                // The return value is ignored, and only a non-null product replaces the price
                // text; otherwise the text keeps its inspector value.
                _.IAPModule.HasProduct(helper.ProductId, out prod);
                if (prod != null)
                {
                    helper.PriceText.text = prod.metadata.localizedPriceString;
                }

                helper.Button.onClick.AddListener(()=>
                {
                    BuyProduct(helper);
                });
            }

            _.IAPModule.HasProduct(Informer.RemoveAd.ProductId, out prod);
            if (prod != null)
            {
                Informer.RemoveAd.PriceText.text = prod.metadata.localizedPriceString;
            }
            
            for (int i = 0; i < Informer.VideoButtons.Length; i++)
            {
                // Video buttons also buy through ShopProcessHelper, keyed by their ProductId, and
                // they use the same loop-local capture as the buy buttons.
                ShopScreenInformer.IAPButtonHelper helper = Informer.VideoButtons[i];

                helper.Button.onClick.AddListener(() =>
                {
                    VideoRequest(helper);
                });
            }

            Informer.ToFullShop.onClick.AddListener(()=>
            {
                _.GameController.ScenarioController.ShopSetActive(true, true);
            });
        }

        void UpdateVideoButtons()
        {
            // One readiness check is applied to all video buttons together.
            bool isReady = Advertisement.IsReady(PlacementId);
            Informer.VideoButtons.ForEach(b => b.Button.interactable = isReady);
        }

        void VideoRequest(ShopScreenInformer.IAPButtonHelper helper)
        {
            // The purchase result is ignored, and the callback only refreshes whether another
            // video can be requested.
            ShopProcessHelper.BuyProduct(helper.ProductId, (res) =>
            {
                UpdateVideoButtons();
            });
        }


        void BuyProduct(ShopScreenInformer.IAPButtonHelper helper)
        {
            // No callback is passed, so nothing on this screen updates after a plain purchase.
            ShopProcessHelper.BuyProduct(helper.ProductId, null);
        }

        void UpdateAdRemove()
        {
            Informer.RemoveAd.Button.interactable = !_.DataProvider.GlobalData.IsAdRemoved;
        }

        void RemoveAdRequest()
        {
            // On success, the flag is set and AdModule.Next is called. UpdateAdRemove runs either
            // way, so a failed purchase leaves the button clickable.
            ShopProcessHelper.BuyProduct(Informer.RemoveAd.ProductId, (res) =>
            {
                if (res)
                {
                    _.DataProvider.GlobalData.IsAdRemoved = true;
                    _.AdModule.Next();
                }

                UpdateAdRemove();
            });
        }

        /// <summary>
        /// Only showing the screen triggers a refresh; hiding it does nothing.
        /// </summary>
        protected override void OnSetActive(bool isActive)
        {
            if (!isActive)
            {
                return;
            }

            UpdateVideoButtons();

            for (int i = 0; i < Informer.IAPBuyButtons.Length; i++)
            {
                ShopScreenInformer.IAPButtonHelper helper = Informer.IAPBuyButtons[i];
                Product prod;
                _.IAPModule.HasProduct(helper.ProductId, out prod);
                if (prod != null)
                {
                    helper.PriceText.text = prod.metadata.localizedPriceString;
                }
            }

            Product prod1;
            _.IAPModule.HasProduct(Informer.RemoveAd.ProductId, out prod1);
            if (prod1 != null)
            {
                Informer.RemoveAd.PriceText.text = prod1.metadata.localizedPriceString;
            }

            // This repeats the constructor's ownership check, so a remove-ads purchase that was
            // restored while the shop was hidden disables the button the next time it opens.
            if (_.IAPModule.HasProduct(Informer.RemoveAd.ProductId, out prod1))
            {
                _.DataProvider.GlobalData.IsAdRemoved = true;
            }

            //Ad remove
            UpdateAdRemove();
        }

        /// <summary>
        /// Shows or hides the container for the extended product list.
        /// </summary>
        public void SetFull(bool isFull)
        {
            Informer.FullShopContainer.SetActive(isFull);           
        }

        public override void OnDispose()
        {
            // This removes every listener added in the constructor, including those on the
            // per-product and video buttons.
            Informer.CloseButtons.ForEach(b => b.onClick.RemoveAllListeners());
            Informer.RestorePurcheses.onClick.RemoveAllListeners();
            Informer.RemoveAd.Button.onClick.RemoveAllListeners();
            for (int i = 0; i < Informer.IAPBuyButtons.Length; i++)
            {
                ShopScreenInformer.IAPButtonHelper helper = Informer.IAPBuyButtons[i];
                helper.Button.onClick.RemoveAllListeners();
            }

            for (int i = 0; i < Informer.VideoButtons.Length; i++)
            {
                ShopScreenInformer.IAPButtonHelper helper = Informer.VideoButtons[i];
                helper.Button.onClick.RemoveAllListeners();
            }

            Informer.ToFullShop.onClick.RemoveAllListeners();
        }
    }
}

/*
 * Inspector data for the shop screen. Each purchasable entry pairs a product id with its button
 * and price label.
 */
using UnityEngine;
using UnityEngine.UI;
namespace GUI.Shop
{
	public class ShopScreenInformer : MonoBehaviour 
	{
        [System.Serializable]
        public class IAPButtonHelper
        {
            /// <summary>
            /// The key passed to IAPModule.HasProduct for the price and to
            /// ShopProcessHelper.BuyProduct for the purchase.
            /// </summary>
            public string ProductId;
            public Button Button;
            /// <summary>
            /// Overwritten with the product's localized price string when IAPModule returns that
            /// product.
            /// </summary>
            public Text PriceText;
        }

        public GameObject FullShopContainer;
        public Button[] CloseButtons;
        public IAPButtonHelper RemoveAd;
        public IAPButtonHelper[] IAPBuyButtons;
        public IAPButtonHelper[] VideoButtons;
        public Button ToFullShop;
        public Button RestorePurcheses;
	}
}

using System;
using System.Linq;
using Helpers.Extension;

namespace Assets.Scripts.Helpers
{
    /// <summary>
    /// Buys a product by id: video products through a rewarded video, the rest through the store.
    /// </summary>
    public static class ShopProcessHelper
    {
        /// <summary>
        /// On success an advice product adds its Count of advices; the callback gets the result.
        /// </summary>
        public static void BuyProduct(string productId, Action<bool> callback)
        {
            var info = _.DataProvider.DataRaw.IAPProducts.FirstOrDefault(p => p.ProductId == productId);
            Action<bool> onResult = result =>
            {
                if (result && info != null && info.IsAdvice)
                {
                    _.GameController.HelpAdviceManager.AddAmount(info.Count);
                }

                callback.SafeInvoke(result);
            };

            if (info != null && info.IsVideo)
            {
                _.IAPModule.PurchaseByVideo(onResult);
            }
            else
            {
                _.IAPModule.Purchase(productId, onResult);
            }
        }
    }
}

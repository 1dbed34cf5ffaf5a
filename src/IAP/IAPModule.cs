/*
 * Connects Unity IAP and two ad networks, AdMob and Unity Ads, into one module. Initialize
 * registers products, starts the asynchronous store setup and preloads ads; the store answers
 * through the IStoreListener callbacks. Purchases and rewarded videos share the single _callback
 * slot, so a new request replaces any pending one, and each outcome reaches it as true or false.
 * Ads are reloaded after each show or close so the next one is ready.
 */
using System;
using DataProvider.Entries;
using GoogleMobileAds.Api;
using Helpers.Extension;
using Helpers.Modules;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;

namespace IAP
{
    using Advertisement = UnityEngine.Advertisements.Advertisement;
	public class IAPModule : IStoreListener, IModule
	{
		private IStoreController _controller;
		private IExtensionProvider _extensions;
		private CrossPlatformValidator _validator;
		/// <summary>
		/// Pending result handler; the purchase callbacks clear it after invoking it.
		/// </summary>
		private Action<bool> _callback;
		private IAppleExtensions _appleExtensions;

		/// <summary>
		/// Set true on both store success and failure, so it marks that initialization finished,
		/// not that purchasing works.
		/// </summary>
		public bool IsInitialized { get; set; }

		private string _adUnitIdRew;
		private AdRequest _adRequest;
		private InterstitialAd _interstitial;
		private RewardBasedVideoAd _rewarded;

		private void InitializeAdMob()
		{
			var adunitId = _.AdModule.AdIntersentialUnitId;
			_adUnitIdRew = _.AdModule.AdRewardedUnitId;

			_adRequest = new AdRequest.Builder()
				.AddKeyword("game")
				.TagForChildDirectedTreatment(false)
				.Build();

			_interstitial = new InterstitialAd(adunitId);

			_interstitial.OnAdClosed += (e, a) =>
			{
				_interstitial.LoadAd(_adRequest);
			};

			_interstitial.LoadAd(_adRequest);

			_rewarded = RewardBasedVideoAd.Instance;
			_rewarded.OnAdRewarded += HandleRewardBasedVideoRewarded;
			_rewarded.OnAdClosed += HandleRewardBasedVideoClosed;

			_rewarded.LoadAd(_adRequest, _adUnitIdRew);
		}

		/// <summary>
		/// Reports a granted reward as success and preloads the next video.
		/// </summary>
		private void HandleRewardBasedVideoRewarded(object sender, Reward args)
		{
			_callback.SafeInvoke(true);
			_rewarded.LoadAd(_adRequest, _adUnitIdRew);
		}

		/// <summary>
		/// Reports a closed video as failure and preloads the next video.
		/// </summary>
		private void HandleRewardBasedVideoClosed(object sender, EventArgs args)
		{
			_callback.SafeInvoke(false);
			_rewarded.LoadAd(_adRequest, _adUnitIdRew);
		}

		public void Initialize()
		{
			var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

			// Scenario entries with a Google Play id become non-consumable products; entries
			// without one are skipped.
			foreach (var entry in _.DataProvider.ScenarioEntries.Values)
			{
				if (string.IsNullOrEmpty(entry.GooglePlayIAPId))
				{
					continue;
				}

				builder.AddProduct(entry.GooglePlayIAPId, ProductType.NonConsumable);
			}

			ProductCatalog catalog = ProductCatalog.LoadDefaultCatalog();

			foreach (var item in catalog.allProducts)
			{
				// Products with store-specific ids are added with that id map, others under their
				// plain id.
				if (item.allStoreIDs.Count > 0)
				{
					var ids = new IDs();

					foreach (StoreID id in item.allStoreIDs)
					{
						ids.Add(id.id, id.store);
					}

					builder.AddProduct(item.id, item.type, ids);
				}
				else
				{
					builder.AddProduct(item.id, item.type);
				}
			}

			// Created before the store starts, so ProcessPurchase can validate receipts.
			_validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), Application.bundleIdentifier);

			// The result arrives later in OnInitialized or OnInitializeFailed.
			UnityPurchasing.Initialize(this, builder);

			InitializeAdMob();

			// Set and saved on the first start only.
			if (!_.DataProvider.GlobalData.IsNotFirstGameStart)
			{
				_.DataProvider.GlobalData.IsNotFirstGameStart = true;
				_.DataProvider.GlobalData.PrefSave();
			}
			ShowBannerUnity();
		}

		public void Dispose()
		{
			IsInitialized = false;
		}

		public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
		{
			_controller = controller;
			_extensions = extensions;

			_appleExtensions = _extensions.GetExtension<IAppleExtensions>();

			IsInitialized = true;
		}

		public void OnInitializeFailed(InitializationFailureReason error)
		{
			Debug.Log("Billing failed to initialize!");
			switch (error)
			{
				case InitializationFailureReason.AppNotKnown:
					Debug.LogError("Is your App correctly uploaded on the relevant publisher console?");
					break;
				case InitializationFailureReason.PurchasingUnavailable:
					Debug.Log("Billing disabled!");
					break;
				case InitializationFailureReason.NoProductsAvailable:
					Debug.Log("No products available for purchase!");
					break;
			}

			IsInitialized = true;
		}

		/// <summary>
		/// Receipt fields are only logged. Complete is returned for valid and invalid receipts
		/// alike, so the store finishes the transaction either way; the caller learns the outcome
		/// through the callback.
		/// </summary>
		public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
		{
			Debug.Log("Purchase OK: " + e.purchasedProduct.definition.id);
			Debug.Log("Receipt: " + e.purchasedProduct.receipt);

			var validPurchase = false;

			try
			{
				var result = _validator.Validate(e.purchasedProduct.receipt);
				// For informational purposes, we list the receipt(s)
				Debug.Log("Receipt is valid. Contents:");
				foreach (var productReceipt in result)
				{
					Debug.Log(productReceipt.productID);
					Debug.Log(productReceipt.purchaseDate);
					Debug.Log(productReceipt.transactionID);
					var google = productReceipt as GooglePlayReceipt;
					if (google != null)
					{
						Debug.Log(google.purchaseState);
						Debug.Log(google.purchaseToken);
					}

					var apple = productReceipt as AppleInAppPurchaseReceipt;
					if (apple != null)
					{
						Debug.Log(apple.originalTransactionIdentifier);
						Debug.Log(apple.subscriptionExpirationDate);
						Debug.Log(apple.cancellationDate);
						Debug.Log(apple.quantity);
					}
				}

				validPurchase = true;
			}
			catch (IAPSecurityException)
			{
				Debug.Log("Invalid receipt, not unlocking content");
				_callback.SafeInvoke(false);
				_callback = null;
				return PurchaseProcessingResult.Complete;
			}

			_callback.SafeInvoke(validPurchase);
			_callback = null;

			return PurchaseProcessingResult.Complete;
		}

		/// <summary>
		/// Shows the reason in a message box, then reports false.
		/// </summary>
		public void OnPurchaseFailed(Product item, PurchaseFailureReason r)
		{
			Debug.Log("Purchase failed: " + item.definition.id);
			Debug.Log(r);
			_.GUIManager.MessageBoxPanel.Show("Покупка не удалась\n" + r, "", null, "Понятно");

			_callback.SafeInvoke(false);
			_callback = null;
		}

		/// <summary>
		/// False before the store is initialized; true only for a known product that has a receipt.
		/// </summary>
		public bool HasProduct(string prductId, out Product product)
		{
			if (_controller == null || _controller.products == null)
			{
				product = null;
				return false;
			}

			product = _controller.products.WithID(prductId);

			return product != null && product.hasReceipt;
		}

		/// <summary>
		/// Needs OnInitialized to have run, as _controller is not null-checked; the result arrives
		/// via ProcessPurchase or OnPurchaseFailed.
		/// </summary>
		public void Purchase(string prductId, Action<bool> callback)
		{
			_callback = callback;

			_controller.InitiatePurchase(prductId);
		}

		/// <summary>
		/// Tries the AdMob video first, then the Unity Ads rewardedVideo placement; if neither is
		/// ready, it reports false to the given callback without storing it.
		/// </summary>
		public void PurchaseByVideo(Action<bool> callback)
		{
			if (_rewarded.IsLoaded())
			{
				_callback = callback;
				_rewarded.Show();
				return;
			}

			if (Advertisement.IsReady("rewardedVideo"))
			{
				_callback = callback;
				// Only a finished video counts; skipped or failed ones report false.
				Advertisement.Show("rewardedVideo",
					new ShowOptions {resultCallback = r => { _callback.SafeInvoke(r == ShowResult.Finished); }});
				return;
			}

			_.GUIManager.MessageBoxPanel.Show("Видео недоступно, попробуйте позже", "Ок", null);
			callback.SafeInvoke(false);
		}

		/// <summary>
		/// Shows the AdMob interstitial unless ads are removed or none is loaded, then requests the
		/// next one.
		/// </summary>
		public void ShowBanner()
		{
			if (_.DataProvider.GlobalData.IsAdRemoved || !_interstitial.IsLoaded())
			{
				return;
			}

			_interstitial.Show();
			_interstitial.LoadAd(_adRequest);
		}

		public void ShowBannerUnity()
		{
			if (_.DataProvider.GlobalData.IsAdRemoved || !Advertisement.IsReady())
			{
				return;
			}

			Advertisement.Show();
		}

		public void RestorePurcheses()
		{
			// _appleExtensions stays null until the store has initialized, so restoring does
			// nothing before that.
			if (_appleExtensions != null)
			{
				_appleExtensions
					.RestoreTransactions(r =>
					{
						_.GUIManager.MessageBoxPanel.Show(r ? "Покупки успешно восстановлены" : "Произошла ошибка", "Ок",
							null);
					});
			}
		}
	}
}

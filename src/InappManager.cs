/*
 * Wraps Unity IAP as a persistent singleton. On Awake it builds a product catalog from the
 * inspector table, registers each entry under one store id for both Google Play and the Apple App
 * Store, and starts asynchronous store initialization with itself as the listener. Until
 * OnInitialized stores the controller, buyItem reports PurchasingUnavailable and the price lookup
 * fails. Purchase results arrive through ProcessPurchase and OnPurchaseFailed, which look up the
 * product id and forward the enum item to the public callbacks. Ownership of non-consumables is
 * kept in PlayerPrefs, so isItemOwned answers without the store.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Purchasing;
using System;

public class InappManager : MonoBehaviour, IStoreListener {
	public enum IAPItem {
		Charges_1,
		Charges_2,
		Charges_3,
		Premium
	}

	private static InappManager mInstance = null;

	public Action onIAPManagerInitialized = null;
	public Action<IAPItem> onItemPurchased = null;
	public Action<IAPItem> onItemRestored = null;
	public Action<IAPItem, PurchaseFailureReason> onItemFailedPurchase = null;

	public bool _useFakeStore = false;
	public string _defaultPriceStringId = string.Empty;
	public string GooglePublicKey = string.Empty;

	// Inspector参照情報テーブル
	[System.Serializable]
	public struct IAPInfo {
		public IAPItem type;
		public string productId;
		public string storeProductId;
		public bool consumable;
		public int itemCount;
	}
	/// <summary>
	/// Each entry needs a unique type and a unique productId, because init adds both to
	/// dictionaries with Add, which throws on a duplicate key.
	/// </summary>
	public IAPInfo[] _inappItems = new IAPInfo[] { };

	private IStoreController mController = null;

	private Dictionary<IAPItem, IAPInfo> mItemsByItemId = null;
	private Dictionary<string, IAPInfo> mItemsByProductId = null;

	public static InappManager Instance { get { return mInstance; } }
	

	public void Awake() {
		// シングルトン作成
		if (mInstance != null) {
			// Any later copy destroys itself and returns before init, so only the first instance
			// starts store initialization.
			Destroy(gameObject); return;
		}
		DontDestroyOnLoad(gameObject);
		mInstance = this;
		init();
	}

	// 初期化
	private void init() {
		var module = StandardPurchasingModule.Instance();
		// With the fake store on, purchases go through Unity's mock billing and its standard-user
		// UI instead of a real store.
		module.useMockBillingSystem = _useFakeStore;
		if (_useFakeStore) {
			module.useFakeStoreUIMode = FakeStoreUIMode.StandardUser;
		}
		var builder = ConfigurationBuilder.Instance(module);
		builder.Configure<IGooglePlayConfiguration>().SetPublicKey(GooglePublicKey);

		mItemsByItemId = new Dictionary<IAPItem, IAPInfo>();
		mItemsByProductId = new Dictionary<string, IAPInfo>();
		foreach (var item in _inappItems) {
			mItemsByItemId.Add(item.type, item);
			mItemsByProductId.Add(item.productId, item);

			builder.AddProduct(item.productId, item.consumable ?
				ProductType.Consumable : ProductType.NonConsumable,
				new IDs() {
					{ item.storeProductId, GooglePlay.Name },
					{ item.storeProductId, AppleAppStore.Name }
				});
		}

		// Initialization finishes later through OnInitialized or OnInitializeFailed, and
		// mController stays null until then.
		UnityPurchasing.Initialize(this, builder);
	}

	#region IStoreListener

	// IStoreListenerOnInitialized
	public void OnInitialized(IStoreController controller, IExtensionProvider extensions) {
		mController = controller;
		if (onIAPManagerInitialized != null) {
			onIAPManagerInitialized();
		}
	}

	// IStoreListenerOnInitializeFailed
	public void OnInitializeFailed(InitializationFailureReason error) {

		mController = null;
	}

	// IStoreListenerProcessPurchase
	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e) {
		// トランザクションを確認し、アイテムを購入したユーザーに購入したコンテンツをお届け
		IAPInfo resultInfo;
		// A product id missing from the table is still returned as Complete, but no callback fires
		// for it.
		if (mItemsByProductId.TryGetValue(e.purchasedProduct.definition.id, out resultInfo)) {
			if (!resultInfo.consumable) {
				// remember ownership of non-consumable items
				PlayerPrefs.SetInt("item_owned_" + resultInfo.productId, 1);
				PlayerPrefs.Save();
			}

			if (onItemPurchased != null) {
				onItemPurchased(resultInfo.type);
			}
		}

		// Complete tells Unity IAP the transaction is finished, so it is not delivered again.
		return PurchaseProcessingResult.Complete;
	}

	// IStoreListenerOnPurchaseFailed
	public void OnPurchaseFailed(Product product, PurchaseFailureReason reason) {
		IAPInfo resultInfo;
		if (!mItemsByProductId.TryGetValue(product.definition.id, out resultInfo)) {
			return;
		}

		if (onItemFailedPurchase != null) {
			onItemFailedPurchase(resultInfo.type, reason);
		}
	}


	public void buyItem(IAPItem item) {
		if (mController == null) {
			if (onItemFailedPurchase != null) {
				onItemFailedPurchase(item, PurchaseFailureReason.PurchasingUnavailable);
			}

			return;
		}

		IAPInfo resultInfo;
		if (!mItemsByItemId.TryGetValue(item, out resultInfo)) {
			if (onItemFailedPurchase != null) {
				onItemFailedPurchase(item, PurchaseFailureReason.ProductUnavailable);
			}

			return;
		}

		// The result arrives asynchronously through ProcessPurchase or OnPurchaseFailed.
		mController.InitiatePurchase(resultInfo.productId);
	}

	public bool getItemPrice(IAPItem item, ref string price) {
		if (mController == null) {
			return false;
		}

		IAPInfo resultInfo;
		if (!mItemsByItemId.TryGetValue(item, out resultInfo)) {
			return false;
		}

		var product = mController.products.WithID(resultInfo.productId);
		// A product missing from the store catalog, or one not available to purchase, counts as
		// having no price.
		if (product == null || !product.availableToPurchase) {
			return false;
		}

		price = product.metadata.localizedPriceString;
		return true;
	}
	public string getItemPrice(IAPItem item) {
		var price = string.Empty;
		if (getItemPrice(item, ref price)) {
			return price;
		}
		// When the store has no price this string is returned as stored, not passed through
		// LanguageManager.
		return _defaultPriceStringId;
	}

	public bool isItemOwned(IAPItem item) {
		IAPInfo resultInfo;
		if (!mItemsByItemId.TryGetValue(item, out resultInfo)) {
			return false;
		}
		if (resultInfo.consumable) {
			return false;
		}

		// GetInt returns 0 for a missing key, so items never bought read as not owned. Consumables
		// always read as not owned.
		return PlayerPrefs.GetInt("item_owned_" + resultInfo.productId) != 0;
	}

	public int getItemCount(IAPItem item) {
		IAPInfo resultInfo;
		if (!mItemsByItemId.TryGetValue(item, out resultInfo)) {
			return 0;
		}
		return resultInfo.itemCount;
	}

	#endregion // IStoreListener
}

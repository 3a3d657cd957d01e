/*
 * Slides a premium-purchase popup in from above the screen and back out with iTween, showing the
 * Premium price taken from InappManager. Pressing buy disables touch input and starts the
 * purchase. Every purchase result (success, restore or failure) hides the popup, and hide turns
 * input back on. Callbacks are subscribed in Awake and removed in OnDestroy, so
 * InappManager.Instance must already exist when this object wakes.
 */
using UnityEngine;
using UnityEngine.Purchasing;

public class PremiumPopup : MonoBehaviour {
	public float ShowTime = 0.0f;
	public float LeaveTime = 0.0f;
	public BackgroundBlocker _settingsBlocker = null;
	public SpriteRenderer _background = null;
	public TextMesh _premiumPriceLabel = null;
	public int _priceLabelNormalSize = 55;
	public int _priceLabelNoPriceSize = 45;

	private Vector3 mStartPos = Vector3.zero;

	private void Awake() {
		// 非表示状態（上部の画面外）に設定
		var height = _background.bounds.size.y;
		var topWorldPos = Camera.main.ViewportToWorldPoint(new Vector3(0.0f, 1.0f, 0.0f));
		// Centers the popup one unit above the top of the view. With the view top at y=5 and a
		// background height of 4, y = 5 + 2 + 1 = 8, so the bottom edge sits at 6.
		mStartPos = new Vector3(0.0f, topWorldPos.y + height * 0.5f + 1.0f, transform.position.z);
		transform.position = mStartPos;

		// 価格設定
		updatePrices();

		var mgr = InappManager.Instance;
		// Prices are refreshed again once the store finishes initializing, because the call above
		// may run before any price is known.
		mgr.onIAPManagerInitialized += updatePrices;
		mgr.onItemPurchased += onItemPurchased;
		mgr.onItemRestored += onItemPurchased;
		mgr.onItemFailedPurchase += onItemFailed;
	}

	private void OnDestroy() {
		var mgr = InappManager.Instance;
		mgr.onIAPManagerInitialized -= updatePrices;
		mgr.onItemPurchased -= onItemPurchased;
		mgr.onItemRestored -= onItemPurchased;
		mgr.onItemFailedPurchase -= onItemFailed;
	}

	private void updatePrices() {
		var mgr = InappManager.Instance;

		string price = string.Empty;
		if (!mgr.getItemPrice(InappManager.IAPItem.Premium, ref price)) {
			price = LanguageManager.getText("premium_popup_noprice");
			_premiumPriceLabel.fontSize = _priceLabelNoPriceSize;
		}
		else {
			_premiumPriceLabel.fontSize = _priceLabelNormalSize;
		}
		_premiumPriceLabel.text = price;
	}

	public void show() {
		gameObject.SetActive(true);

		_settingsBlocker.show(ShowTime);
		// Stopping first keeps a running show or hide tween from fighting the new one.
		iTween.Stop(gameObject);
		iTween.MoveTo(gameObject, iTween.Hash(
			"position", new Vector3(0.0f, 0.0f, transform.position.z),
			"time", ShowTime,
			"easetype", iTween.EaseType.easeOutQuart
		));
	}
	public void hide() {
		TouchController.Instance.setInputEnabled(true);
		_settingsBlocker.hide(LeaveTime);
		iTween.Stop(gameObject);
		// iTween calls onLeft by name when the slide ends, so renaming that method stops the popup
		// from being deactivated.
		iTween.MoveTo(gameObject, iTween.Hash(
			"position", mStartPos,
			"time", LeaveTime,
			"easetype", iTween.EaseType.easeInSine,
			"oncomplete", "onLeft"
		));
	}
	private void onLeft() {
		gameObject.SetActive(false);
	}

	public void onClosePressed() {
		hide();
	}

	public void onPressedPremium() {
		TouchController.Instance.setInputEnabled(false);
		// If the store is not initialized, buyItem fires the failure callback at once, which hides
		// the popup and turns input back on.
		InappManager.Instance.buyItem(InappManager.IAPItem.Premium);
	}

	private void onItemFailed(InappManager.IAPItem item, PurchaseFailureReason reason) {
		hide();
	}
	private void onItemPurchased(InappManager.IAPItem item) {
		hide();
	}
}

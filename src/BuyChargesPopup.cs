/*
 * A slide-in shop panel offering three charge packs, with counts and prices filled from
 * InappManager. It starts purchases, and it slides away when a purchase succeeds, is restored,
 * fails or is closed. Input is switched off while a purchase is pending and switched back on in
 * hide, which also raises onLeaving before the slide-out starts. Prices are refreshed again when
 * the purchase manager reports that it has initialized.
 */
using UnityEngine;
using System;
using UnityEngine.Purchasing;

public class BuyChargesPopup : MonoBehaviour
{
    public Action onLeaving;

    public float ShowTime;
    public float LeaveTime;
    public SpriteRenderer _background;
    public TextMesh _inapp1Counter;
    public TextMesh _inapp2Counter;
    public TextMesh _inapp3Counter;
    public TextMesh _inapp1Price;
    public TextMesh _inapp2Price;
    public TextMesh _inapp3Price;

    private Vector3 mStartPos;

    void Awake()
    {
        float width = _background.bounds.size.x;
        Vector3 maxPoint = Camera.main.ViewportToWorldPoint(new Vector3(1, 0.5f, 0));
        // The resting position lies just past the right screen edge, by half the panel width plus
        // one unit, so the whole panel is off screen. y is fixed at 0.
        mStartPos = new Vector3(maxPoint.x + width * 0.5f + 1, 0, transform.position.z);
        transform.position = mStartPos;

        InappManager iAPController = InappManager.Instance;

        _inapp1Counter.text = iAPController.getItemCount(InappManager.IAPItem.Charges_1).ToString();
        _inapp2Counter.text = iAPController.getItemCount(InappManager.IAPItem.Charges_2).ToString();
        _inapp3Counter.text = iAPController.getItemCount(InappManager.IAPItem.Charges_3).ToString();
        updatePrices();

        // These subscriptions are removed in OnDestroy. A restore is handled the same way as a
        // purchase.
        iAPController.onIAPManagerInitialized += updatePrices;
        iAPController.onItemPurchased += onItemPurchased;
        iAPController.onItemRestored += onItemPurchased;
        iAPController.onItemFailedPurchase += onItemFailed;
    }

    void OnDestroy()
    {
        InappManager iAPController = InappManager.Instance;
        iAPController.onIAPManagerInitialized -= updatePrices;
        iAPController.onItemPurchased -= onItemPurchased;
        iAPController.onItemRestored -= onItemPurchased;
        iAPController.onItemFailedPurchase -= onItemFailed;
    }

    private void onItemFailed(InappManager.IAPItem item, PurchaseFailureReason reason)
    {
        hide();
    }

    private void onItemPurchased(InappManager.IAPItem item)
    {
        hide();
    }

    private void updatePrices()
    {
        InappManager iAPController = InappManager.Instance;
        _inapp1Price.text = iAPController.getItemPrice(InappManager.IAPItem.Charges_1);
        _inapp2Price.text = iAPController.getItemPrice(InappManager.IAPItem.Charges_2);
        _inapp3Price.text = iAPController.getItemPrice(InappManager.IAPItem.Charges_3);
    }

    public void show()
    {
        gameObject.SetActive(true);

        iTween.Stop(gameObject);
        // Slides to x = 0, y = 0 and keeps its z.
        iTween.MoveTo(gameObject, iTween.Hash("position", new Vector3(0, 0, transform.position.z), "time", ShowTime, "easetype", iTween.EaseType.easeOutQuart));
    }

    public void hide()
    {
        // Re-enables the input that buy turned off, whichever way the popup is closing.
        TouchController.Instance.setInputEnabled(true);
        if (onLeaving != null)
        {
            onLeaving();
        }
        iTween.Stop(gameObject);
        // onLeft deactivates the panel once it is back at its off-screen start.
        iTween.MoveTo(gameObject, iTween.Hash("position", mStartPos, "time", LeaveTime, "easetype", iTween.EaseType.easeInSine, "oncomplete", "onLeft"));
    }

    private void onLeft()
    {
        gameObject.SetActive(false);
    }

    public void onClosePressed()
    {
        hide();
    }

    private void buy(InappManager.IAPItem item)
    {
        // Blocks further touches until a purchase, restore or failure callback hides the popup.
        TouchController.Instance.setInputEnabled(false);
        InappManager.Instance.buyItem(item);
    }

    public void onPressedInapp1()
    {
        buy(InappManager.IAPItem.Charges_1);
    }

    public void onPressedInapp2()
    {
        buy(InappManager.IAPItem.Charges_2);
    }

    public void onPressedInapp3()
    {
        buy(InappManager.IAPItem.Charges_3);
    }
}

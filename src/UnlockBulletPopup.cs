/*
 * Runs a popup that unlocks a bullet for one charge. Awake works out a rest position above the
 * view and a side-hide position left of it. It also keeps the charges label synced with
 * ChargerManager's event until OnDestroy. show sets the bullet icon, raises a background blocker
 * and tweens the popup to the centre; hide tweens it back up and deactivates it. Without enough
 * charges, the popup slides off to the left while the buy-charges popup is shown. It returns to
 * the centre when that popup raises onLeaving.
 */
using UnityEngine;

public class UnlockBulletPopup : MonoBehaviour
{
    #region Members
    public float ShowTime;
    public float LeaveTime;
    public BackgroundBlocker _settingsBlocker;
    public SpriteRenderer _background;
    public SpriteRenderer _bulletSprite;
    public TextMesh _chargesCounter;
    public BuyChargesPopup _buyChargesPopup;

    Vector3 mStartPos;
    Vector3 mTempHidePos;
    int mBulletIndex;
    #endregion

    #region Unity methods
    void Awake()
    {
        float width = _background.bounds.size.x;
        float height = _background.bounds.size.y;
        // Viewport (0,1) is the top-left corner, so topLeft.x is the left edge of the view and
        // topLeft.y its top.
        Vector3 topLeft = Camera.main.ViewportToWorldPoint(new Vector3(0.0f, 1.0f, 0.0f));
        // The rest position is one unit above the view. With top y 5 and height 4: 5 + 2 + 1 = 8,
        // and the bottom edge sits at 6.
        mStartPos = new Vector3(0.0f, topLeft.y + height * 0.5f + 1.0f, transform.position.z);
        transform.position = mStartPos;
        // The side-hide position is left of the view by half the width plus one unit, vertically
        // centred.
        mTempHidePos = new Vector3(topLeft.x - width * 0.5f - 1.0f, 0.0f, transform.position.z);

        updateChargesCounter();
        // The label was filled just above, so it is correct before the first change event arrives.
        ChargerManager.Instance.onChargesCountChanged += updateChargesCounter;
    }

    void OnDestroy()
    {
        ChargerManager.Instance.onChargesCountChanged -= updateChargesCounter;
    }

    void updateChargesCounter()
    {
        _chargesCounter.text = "x" + ChargerManager.Instance.getChargesLeft();
    }
    #endregion

    #region Methods
    public void show(int bulletIndex)
    {
        mBulletIndex = bulletIndex;
        _bulletSprite.sprite = GameController.Instance.getBulletIcon(mBulletIndex);

        gameObject.SetActive(true);
        _settingsBlocker.show(ShowTime);

        // Stopping any running tween first keeps a show that comes before a hide has finished from
        // being overridden.
        iTween.Stop(gameObject);
        iTween.MoveTo(gameObject, iTween.Hash(
            "position", new Vector3(0.0f, 0.0f, transform.position.z),
            "time", ShowTime,
            "easetype", iTween.EaseType.easeOutQuart
        ));
    }

    public void hide()
    {
        _settingsBlocker.hide(LeaveTime);

        iTween.Stop(gameObject);
        // Without oncompletetarget, onLeft is called on this object when the move ends, and it
        // deactivates the popup.
        iTween.MoveTo(gameObject, iTween.Hash(
            "position", mStartPos,
            "time", LeaveTime,
            "easetype", iTween.EaseType.easeInSine,
            "oncomplete", "onLeft"
        ));
    }

    void onLeft()
    {
        gameObject.SetActive(false);
    }

    public void onClosePressed()
    {
        hide();
    }

    public void onVideoButtonPressed()
    {
        Debug.Log("Pressed video button!");
    }

    public void onChargesButtonPressed()
    {
        // check charges
        // The bullet is unlocked only when a charge was actually spent. Otherwise the buy popup is
        // offered.
        if (ChargerManager.Instance.spendChargers(1)) {
            GameController.Instance.unlockBullet(mBulletIndex);
            hide();
        } else
            showBuyChargesPopup();
    }

    void showBuyChargesPopup()
    {
        // Subscribing here and unsubscribing in onBuyChargesLeaving keeps one handler per opening
        // of the buy popup.
        _buyChargesPopup.onLeaving += onBuyChargesLeaving;
        _buyChargesPopup.show();

        iTween.Stop(gameObject);
        // This slide has no completion callback, so the popup stays active while parked off
        // screen.
        iTween.MoveTo(gameObject, iTween.Hash(
            "position", mTempHidePos,
            "time", LeaveTime,
            "easetype", iTween.EaseType.easeInSine
        ));
    }

    void onBuyChargesLeaving()
    {
        _buyChargesPopup.onLeaving -= onBuyChargesLeaving;
        iTween.Stop(gameObject);
        // Returns to the same centre position that show uses.
        iTween.MoveTo(gameObject, iTween.Hash(
            "position", new Vector3(0.0f, 0.0f, transform.position.z),
            "time", ShowTime,
            "easetype", iTween.EaseType.easeOutSine
        ));
    }
    #endregion
}

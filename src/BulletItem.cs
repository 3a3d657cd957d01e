/*
 * One entry in the bullet list: it shows a bullet's localized short title and icon, and switches
 * between locked, unlocked and selected visuals. Setting bulletIndex loads the entry and
 * subscribes to GameController lock changes. After that, the item re-reads its own lock state
 * whenever its index is reported.
 */
using UnityEngine;

public class BulletItem : MonoBehaviour
{
    public BoxCollider _collider;
    public SpriteRenderer _bulletIcon;
    public GameObject _lockedObject;
    public GameObject _unlockedObject;
    public GameObject _selectedObject;
    public TextMesh _text;
    public TextMesh _timeRemainLabel;
    public BulletsInfo _bulletsInfo;

    private int mBulletIndex;
    private bool mSelected;
    private bool mLocked;

    void OnDestroy()
    {
        GameController.Instance.onBulletLockChanged -= onBulletLockChanged;
    }

    public int bulletIndex
    {
        get { return mBulletIndex; }
        set 
        {
            mBulletIndex = value;
            _text.text = LanguageManager.getText(_bulletsInfo._bullets[mBulletIndex].shortTitle_id);
            _bulletIcon.sprite = _bulletsInfo._bullets[mBulletIndex].icon;
            updateState();
            GameController.Instance.onBulletLockChanged += onBulletLockChanged;
        }
    }

    public bool selected
    {
        get { return mSelected; }
        set { mSelected = value; updateState(); }
    }

    public bool locked
    {
        get { return mLocked; }
        set { mLocked = value; updateState(); }
    }

    private void updateState()
    {
        _lockedObject.SetActive(locked);
        _unlockedObject.SetActive(!locked);
        // The selection highlight shows only on an unlocked item, and the countdown label only on
        // a locked one.
        _selectedObject.SetActive(!locked && selected);
        _timeRemainLabel.gameObject.SetActive(locked);

        if (locked)
        {
            GameController gameController = GameController.Instance;
            // Whole seconds left are rounded up to minutes and floored at zero. For 600 locked
            // seconds and a lock time of 130.5, floor gives 469, and 469 / 60 = 7.8 is shown as
            // "8MIN". A negative remainder shows 0.
            float timeRemain = (float)System.Math.Floor(gameController._bulletsInfo._lockedTimeInSeconds - gameController.getBulletLockedTime(mBulletIndex));
            _timeRemainLabel.text = Mathf.Max(0, Mathf.CeilToInt(timeRemain / 60)).ToString() + "MIN\nremaining";
        }
    }

    public void applyHorizontalScale(float scale, float textScaleMultiplier)
    {
        for (int i = transform.childCount - 1; i >= 0; i--)
        {
            Transform child = transform.GetChild(i);
            Vector3 position = child.localPosition;
            position.x *= scale;
            child.localPosition = position;
        }

        Vector3 colliderSize = _collider.size;
        colliderSize.x *= scale;
        _collider.size = colliderSize;

        // The text grows by the same factor times textScaleMultiplier but never shrinks. Scale 1.5
        // with multiplier 0.5 gives 0.75, which is raised to 1, leaving the text unchanged.
        scale = Mathf.Max(1, scale * textScaleMultiplier);
        Vector3 textScale = _text.transform.localScale;
        textScale.x *= scale;
        textScale.y*= scale;
        _text.transform.localScale = textScale;
    }

    private void onBulletLockChanged(int bulletIndex)
    {
        if (bulletIndex != mBulletIndex)
        {
            return;
        }
        locked = GameController.Instance.isBulletLocked(mBulletIndex);    
    }
}

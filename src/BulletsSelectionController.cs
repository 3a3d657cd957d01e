/*
 * Bullet selection screen. It fits a scrollable column of BulletItem entries into the gap between
 * the sidebar and the right arrow. A tap picks one unlocked bullet, or opens the unlock popup for
 * a locked one. The chosen index goes to GameController before the gun screen is shown. Vertical
 * pointer travel tells a scroll from a tap, and the next button stays dimmed and disabled until a
 * bullet is selected.
 */
using UnityEngine;

public class BulletsSelectionController : UIItem
{
    public AudioClip _bulletsItemClickSound;
    public LayerMask _bulletssLayer;
    public GameObject _sidebarObjectsNode;
    public GameObject _bulletsNode;
    public BulletsInfo _bulletsInfo;
    public SpriteRenderer _sidebar;
    public SpriteRenderer _leftArrow;
    public SpriteRenderer _rightArrow;
    public Button _nextButton;
    public float _nextDisabledAlpha;
    public TextMesh _chargesLabel;
    public BoxCollider _backCollider;
    public BulletItem _itemPrefab;
    public UnlockBulletPopup _unlockBulletPopup;
    public Vector2 _border;
    public Vector2 _spaceBetween;
    public float _minItemsScale;
    public float _maxItemsScale;
    public float _bulletTextScaleMultiplier;
    public SceneEffect _transitionEffect;
    public float _minDistanceToStartScroll;
    public float _startAnimationTime;

    private BulletItem[] mItems;
    private int mSelectedIndex;
    private Vector2 mLastTouchPosition;
    private bool mDragging;
    private float mUpperLimit;
    private float mLowerLimit;

    void Start()
    {
        // Centres the controller in the gap between the sidebar's right edge and the right arrow's
        // left edge, then resizes the back collider to span that gap at the sidebar's height.
        // setupBullets reads these bounds, so this step must come first.
        float leftOuterPos = _sidebar.bounds.max.x, rightOuterPos = _rightArrow.bounds.min.x;
        Vector3 position = transform.position;
        position.x = (leftOuterPos + rightOuterPos) * 0.5f;
        transform.position = position;

        Vector3 size = _backCollider.size;
        size.x = rightOuterPos - leftOuterPos;
        size.y = _sidebar.bounds.size.y;
        _backCollider.size = size;

        // Refreshes lock states before the items are created, so each item starts with the current
        // locked flag.
        GameController.Instance.updateLockedBullets();
        setupBullets();
        updateChargesCounter();
        ChargerManager.Instance.onChargesCountChanged += updateChargesCounter;

        position = _sidebarObjectsNode.transform.position;
        // Sidebar objects jump to half the sidebar height and then tween back to their placed
        // position.
        _sidebarObjectsNode.transform.position = new Vector3(position.x, size.y * 0.5f, position.z);
        iTween.MoveTo(_sidebarObjectsNode, iTween.Hash("position", position, "time", _startAnimationTime, "easetype", iTween.EaseType.easeOutSine));
        updateNextStatus();
    }

    protected override void OnDestroy()
    {
        ChargerManager.Instance.onChargesCountChanged -= updateChargesCounter;
        base.OnDestroy();
    }

    void Update()
    {
        GameController.Instance.updateLockedBullets();
    }
    
    private void updateChargesCounter()
    {
        _chargesLabel.text = "x" + ChargerManager.Instance.getChargesLeft();
    }

    private void setupBullets()
    {
        int count = _bulletsInfo._bullets.Length;
        mItems = new BulletItem[count];
        mSelectedIndex = -1;

        Vector2 itemSize = _itemPrefab._collider.size;
        // This width factor makes one item fill the back collider, kept within the min and max
        // scale. Only x is scaled, so items keep their height. For a 6-wide area and 4-wide items,
        // the factor is 1.5 before clamping.
        float scale = Mathf.Clamp(_backCollider.bounds.size.x / itemSize.x, _minItemsScale, _maxItemsScale);
        itemSize.x *= scale;

        // The first item's centre sits half an item in from the left edge and one border below the
        // top. Each next item sits one item height plus the y spacing lower.
        float x = _backCollider.bounds.min.x + itemSize.x * 0.5f;
        float y = _backCollider.bounds.max.y - itemSize.y * 0.5f - _border.y;
        float height = Camera.main.ViewportToWorldPoint(Vector3.one).y - Camera.main.ViewportToWorldPoint(Vector3.zero).y;
        Vector3 position = Vector3.zero;

        GameController gameController = GameController.Instance;
        for (int i = 0; i < count; i++)
        {
            position.x = x;
            position.y = y - i * (itemSize.y + _spaceBetween.y);
            position.z = transform.position.z - 0.1f;
            GameObject itemGO = (GameObject)GameObject.Instantiate(_itemPrefab.gameObject, position, Quaternion.identity);
            itemGO.transform.parent = _bulletsNode.transform;

            BulletItem bulletItem = itemGO.GetComponent<BulletItem>();
            bulletItem.bulletIndex = i;
            bulletItem.locked = gameController.isBulletLocked(i);
            bulletItem.selected = false;
            bulletItem.applyHorizontalScale(scale, _bulletTextScaleMultiplier);
            mItems[i] = bulletItem;
        }

        // Scroll range is content height minus screen height; a short list does not scroll.
        mUpperLimit = Mathf.Max(0, count * (itemSize.y + _spaceBetween.y) - height);
        mLowerLimit = 0;
    }

    public void onPreviousPressed()
    {
        Vector3 position = _sidebarObjectsNode.transform.position;
        position.z = -1;
        _sidebarObjectsNode.transform.position = position;
        _transitionEffect.transitionTo(GameController.Instance.getScene(GameController.SceneType.Characters));
    }

    public void onNextPressed()
    {
        // Nothing is stored until a bullet is selected, and the next button is disabled in that
        // case as well.
        if (mSelectedIndex < 0)
        {
            return;
        }
        GameController.Instance.bulletIndex = mSelectedIndex;
        TurnOfScreen.showTurnOfScreen(GameController.SceneType.Gun);
    }

    public override void onPress()
    {
        mLastTouchPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
    }

    public override void onDrag()
    {
        Vector2 currentTouchPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        // Vertical movement under _minDistanceToStartScroll is still treated as a tap. Once that
        // distance is reached, dragging stays on until release.
        if (!mDragging && Mathf.Abs(mLastTouchPosition.y - currentTouchPosition.y) >= _minDistanceToStartScroll)
        {
            mDragging = true;
        }

        if (mDragging)
        {
            Vector3 position = _bulletsNode.transform.position;
            position.y += currentTouchPosition.y - mLastTouchPosition.y;
            // The list node's y is clamped to the range 0 to mUpperLimit, so a list that fits on
            // screen cannot move at all.
            position.y = Mathf.Clamp(position.y, mLowerLimit, mUpperLimit);
            _bulletsNode.transform.position = position;

            mLastTouchPosition = currentTouchPosition;
        }
    }

    public override void onRelease()
    {
        // A release that ends a scroll never selects anything.
        if (mDragging)
        {
            mDragging = false;
            return;
        }

        RaycastHit hit;
        if (!Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, float.MaxValue, _bulletssLayer.value))
        {
            return;
        }

        BulletItem bullet = hit.collider.gameObject.GetComponent<BulletItem>();
        if (bullet == null)
        {
            return;
        }

        // A locked bullet opens the unlock popup, and a different unlocked bullet becomes the only
        // selected one. Tapping the bullet that is already selected changes nothing and plays no
        // sound.
        bool playSound = true;
        if (bullet.locked)
        {
            _unlockBulletPopup.show(bullet.bulletIndex);
        }
        else if (mSelectedIndex != bullet.bulletIndex)
        {
            mSelectedIndex = bullet.bulletIndex;
            for (int i = mItems.Length - 1; i >= 0; i--)
            {
                mItems[i].selected = mSelectedIndex == i;
            }
        }
        else
        {
            playSound = false;
        }

        if (playSound)
        {
            AudioManager.playOneShot(_bulletsItemClickSound);
        }

        updateNextStatus();
    }

    private void updateNextStatus()
    {
        bool disable = mSelectedIndex < 0;
        Color color = _rightArrow.color;
        color.a = disable ? _nextDisabledAlpha : 1;
        _rightArrow.color = color;
        _nextButton.enable = !disable;
    }
}

/*
 * Character selection screen. It lays out a three-column scrollable grid of CharacterItem cells in
 * the gap between the sidebar and the right arrow, and taps build an ordered list of selected
 * characters. Tapping a selected character removes it and renumbers the rest, tapping a locked one
 * opens the unlock popup, and any other tap appends it. At least two selections enable the next
 * button, which hands the list to GameController and moves on to the bullets screen.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharactersSelectionController : UIItem
{
    public AudioClip _characterSelectSound;
    public AudioClip _characterUnselectSound;
    public AudioClip _characterLockedSound;
    public LayerMask _charactersLayer;
    public GameObject _sidebarObjectsNode;
    public GameObject _charactersNode;
    public SpriteRenderer _sidebar;
    public SpriteRenderer _leftArrow;
    public SpriteRenderer _rightArrow;
    public Button _nextButton;
    public float _nextDisabledAlpha;
    public TextMesh _chargesLabel;
    public BoxCollider _backCollider;
    public CharacterItem _itemPrefab;
    public UnlockCharacterPopup _unlockCharacterPopup;
    public Vector2 _border;
    public Vector2 _spaceBetween;
    public float _minItemsScale;
    public float _maxItemsScale;
    public float _scaleStep;
    public SceneEffect _transitionEffect;
    public float _minDistanceToStartScroll;
    public float _startAnimationTime;

    private List<int> mSelections;
    private Vector2 mLastTouchPosition;
    private bool mDragging;
    private CharacterItem[] mCharacters;
    private float mUpperLimit;
    private float mLowerLimit;

    void Start()
    {
        // Centres the controller in the gap and sizes the back collider to it. This must happen
        // before setupCharacters, which sizes the grid from these bounds.
        float leftOuterPos = _sidebar.bounds.max.x, rightOuterPos = _rightArrow.bounds.min.x;
        Vector3 position = transform.position;
        position.x = (leftOuterPos + rightOuterPos) * 0.5f;
        transform.position = position;

        Vector3 size = _backCollider.size;
        size.x = rightOuterPos - leftOuterPos;
        size.y = _sidebar.bounds.size.y;
        _backCollider.size = size;

        setupCharacters();
        updateChargesCounter();
        ChargerManager.Instance.onChargesCountChanged += updateChargesCounter;

        position = _sidebarObjectsNode.transform.position;
        _sidebarObjectsNode.transform.position = new Vector3(position.x, size.y * 0.5f, position.z);
        iTween.MoveTo(_sidebarObjectsNode, iTween.Hash("position", position, "time", _startAnimationTime, "easetype", iTween.EaseType.easeOutSine));
        
        updateNextStatus();
    }

    protected override void OnDestroy()
    {
        ChargerManager.Instance.onChargesCountChanged -= updateChargesCounter;
        base.OnDestroy();
    }

    private void updateChargesCounter()
    {
        _chargesLabel.text = "x" + ChargerManager.Instance.getChargesLeft();
    }

    private void setupCharacters()
    {
        GameController gameController = GameController.Instance;
        int count = gameController._charactersInfo._characters.Length;
        const int cols = 3;

        mSelections = new List<int>();
        mCharacters = new CharacterItem[count];
        Vector2 characterSize = _itemPrefab._collider.size;
        Vector2 spaceBetween = _spaceBetween;
        float finalScale = _minItemsScale;
        // Tries scales from min to max in _scaleStep steps and keeps the largest at which three
        // columns fit the collider width. The extra half step lets the loop still reach the
        // maximum despite rounding in the repeated additions. For example, take 2-wide items, 0.5
        // spacing, an 8-wide area and steps 0.8 to 1.4. A row is 7 wide at scale 1.0 and 8.4 at
        // 1.2, so the result is 1.0. If even the minimum overflows, the minimum is kept.
        for ( float scale = _minItemsScale; scale <= _maxItemsScale + _scaleStep * 0.5f; scale += _scaleStep )
        {
            if ((characterSize.x * cols + spaceBetween.x * (cols - 1)) * scale > _backCollider.size.x)
            {
                break;
            }
            finalScale = scale;
        }

        characterSize *= finalScale;
        spaceBetween *= finalScale;

        float totalWidth = characterSize.x * cols + spaceBetween.x * (cols - 1) + _border.x;
        // Centres the grid in the collider. The border.x terms cancel, leaving the collider centre
        // minus half the scaled grid width plus half an item, which is the first column's centre.
        float x = _backCollider.bounds.min.x + _backCollider.size.x * 0.5f - totalWidth * 0.5f + characterSize.x * 0.5f + _border.x * 0.5f;
        float y = _backCollider.bounds.max.y - characterSize.y * 0.5f - _border.y;
        float height = Camera.main.ViewportToWorldPoint(Vector3.one).y - Camera.main.ViewportToWorldPoint(Vector3.zero).y;
        Vector3 position = Vector3.zero;

        for (int i = 0; i < count; i++)
        {
            // The grid fills row by row, so index 4 lands in column 1 of row 1.
            position.x = x + (i % cols) * (characterSize.x + spaceBetween.x);
            position.y = y - (i / cols) * (characterSize.y + spaceBetween.y);
            position.z = transform.position.z - 0.1f;
            GameObject itemGO = (GameObject)GameObject.Instantiate(_itemPrefab.gameObject, position, Quaternion.identity);
            itemGO.transform.parent = _charactersNode.transform;
            // Each item is scaled as a whole, so its face, labels and collider all shrink or grow
            // together.
            itemGO.transform.localScale = new Vector3(finalScale, finalScale, 1);

            CharacterItem characterItem = itemGO.GetComponent<CharacterItem>();
            characterItem.characterIndex = i;
            characterItem.locked = gameController.isCharacterLocked(i);
            characterItem.setSelected(false, 0);
            mCharacters[i] = characterItem;
        }

        // Counts a partly filled last row too, so every row can be scrolled into view; a short grid
        // does not scroll.
        mUpperLimit = Mathf.Max(0, (count + cols - 1) / cols * (characterSize.y + spaceBetween.y) - height);
        mLowerLimit = 0;
    }

    public void onPreviousPressed()
    {
        Vector3 position = _sidebarObjectsNode.transform.position;
        position.z = -1;
        _sidebarObjectsNode.transform.position = position;
        _transitionEffect.transitionTo(GameController.Instance.getScene(GameController.SceneType.Home));
    }

    public void onNextPressed()
    {
        // At least two characters are needed, and the next button is disabled below that count
        // too.
        if (mSelections.Count <= 1)
        {
            return;
        }

        // Characters are passed in tap order, as indices into the character list.
        GameController.Instance.characters = mSelections.ToArray();

        Vector3 position = _sidebarObjectsNode.transform.position;
        position.z = -1;
        _sidebarObjectsNode.transform.position = position;
        _transitionEffect.transitionTo(GameController.Instance.getScene(GameController.SceneType.Bullets));
    }

    public override void onPress()
    {
        mLastTouchPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
    }

    public override void onDrag()
    {
        Vector2 currentTouchPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        // A vertical move of at least _minDistanceToStartScroll turns the gesture into a scroll,
        // which lasts until release.
        if (!mDragging && Mathf.Abs(mLastTouchPosition.y - currentTouchPosition.y) >= _minDistanceToStartScroll)
        {
            mDragging = true;
        }

        if (mDragging)
        {
            Vector3 position = _charactersNode.transform.position;
            position.y += currentTouchPosition.y - mLastTouchPosition.y;
            // Clamping to the range 0 to mUpperLimit pins a grid that fits on screen in place.
            position.y = Mathf.Clamp(position.y, mLowerLimit, mUpperLimit);
            _charactersNode.transform.position = position;

            mLastTouchPosition = currentTouchPosition;
        }
    }

    public override void onRelease()
    {
        if (mDragging)
        {
            mDragging = false;
            return;
        }

        RaycastHit hit;
        if (!Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, float.MaxValue, _charactersLayer.value))
        {
            return;
        }

        CharacterItem character = hit.collider.gameObject.GetComponent<CharacterItem>();
        if (character == null)
        {
            return;
        }

        // Selection is checked before the lock, so a selected character can always be removed.
        if (character.isSelected())
        {
            AudioManager.playOneShot(_characterUnselectSound);
            // A character's order equals its position in mSelections, so it serves as the index to
            // remove. For example, with selections 5, 2, 7, removing 2 at order 1 leaves 5, 7.
            // updateCharactersOrder then renumbers 7 to order 1, shown as "2".
            mSelections.RemoveAt(character.order);
            character.setSelected(false);
            updateCharactersOrder();
        }
        else if (character.locked)
        {
            AudioManager.playOneShot(_characterLockedSound);
            _unlockCharacterPopup.show(character.characterIndex);
        }
        else
        {
            AudioManager.playOneShot(_characterSelectSound);
            // The new character's order is the current count, which becomes its index once it is
            // appended.
            character.setSelected(true, mSelections.Count);
            mSelections.Add(character.characterIndex);
        }

        updateNextStatus();
    }

    private void updateNextStatus()
    {
        bool disable = mSelections.Count <= 1;
        Color color = _rightArrow.color;
        color.a = disable ? _nextDisabledAlpha : 1;
        _rightArrow.color = color;
        _nextButton.enable = !disable;
    }

    private void updateCharactersOrder()
    {
        int count = mSelections.Count;
        for (int i = 0; i < count; i++)
        {
            // mSelections holds character indices, which are also positions in mCharacters.
            mCharacters[mSelections[i]].order = i;
        }
    }
}

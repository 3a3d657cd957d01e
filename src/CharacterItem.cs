/*
 * One cell of the character grid. It shows a character's face, name and lock icon, and, when
 * selected, a numbered badge in the character's colour. The face alpha reflects the item's state.
 * The item clears its own lock flag when GameController reports that its character is unlocked.
 */
using UnityEngine;

public class CharacterItem : MonoBehaviour
{
    public BoxCollider _collider;
    public SpriteRenderer _faceIcon;
    public SpriteRenderer _labelBack;
    public SpriteRenderer _lockedIcon;
    public SpriteRenderer _orderBack;
    public TextMesh _nameLabel;
    public TextMesh _orderLabel;
    public float _lockedAlpha;
    public float _selectedAlpha;
    public float _unselectedAlpha;

    private bool mSelected;
    private int mCharacterIndex;
    private int mOrder;
    private bool mLocked;

    void OnDestroy()
    {
        GameController.Instance.onCharacterUnlocked -= onCharacterUnlocked;
    }

    public int characterIndex
    {
        get
        {
            return mCharacterIndex;
        }
        set
        {
            GameController gameController = GameController.Instance;

            mCharacterIndex = value;
            _faceIcon.sprite = gameController.getCharacterFace(mCharacterIndex);
            _nameLabel.text = gameController.getCharacterName(mCharacterIndex);
            _orderBack.gameObject.SetActive(false);
            _orderLabel.gameObject.SetActive(false);
            _orderLabel.color = gameController.getCharacterColor(mCharacterIndex);

            // Because the subscription happens here, the item only hears unlock events after it
            // has been given an index.
            updateAlpha();
            gameController.onCharacterUnlocked += onCharacterUnlocked;
        }
    }

    /// <summary>
    /// order is the 0-based position in the selection sequence. Unselecting resets it to 0 and
    /// hides the badge.
    /// </summary>
    public void setSelected(bool selected, int order = 0)
    {
        mSelected = selected;
        this.order = order;
        _orderBack.gameObject.SetActive(selected);
        _orderLabel.gameObject.SetActive(selected);
        updateAlpha();
    }

    public bool isSelected()
    {
        return mSelected;
    }

    public int order
    {
        get
        {
            return mOrder;
        }
        set
        {
            mOrder = value;
            // The badge is 1-based, so order 0 shows "1".
            _orderLabel.text = (order + 1).ToString();
        }
    }

    public bool locked
    {
        get
        {
            return mLocked;
        }
        set
        {
            mLocked = value;
            updateAlpha();
            _lockedIcon.gameObject.SetActive(mLocked);
        }
    }

    private void updateAlpha()
    {
        // Locked wins over selected: a locked item uses _lockedAlpha even while selected, and
        // otherwise the selected or unselected alpha applies. The initial 1 is always overwritten.
        float alpha = 1;
        if (mLocked)
        {
            alpha = _lockedAlpha;
        }
        else if (mSelected)
        {
            alpha = _selectedAlpha;
        }
        else
        {
            alpha = _unselectedAlpha;
        }
        _faceIcon.color = new Color(1, 1, 1, alpha);
    }

    private void onCharacterUnlocked(int characterIndex)
    {
        if (characterIndex != mCharacterIndex)
        {
            return;
        }
        locked = false;
    }
}

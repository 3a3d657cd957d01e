/*
 * Builds and drives a pull-down results panel. Start measures the camera in world units, and
 * fillItems creates a header, one row per selected player and striped filler lines under
 * _itemsNode. The panel is then parked above the screen and deactivated. show slides it to mHideY,
 * and onButtonPressed toggles it between mHideY and mShowY, bringing it forward to mShowZ while
 * open. The UIItem touch callbacks scroll _itemsNode within limits when enough rows exist, and
 * updateItemsVisibility hides row text that passes the results button.
 */
using UnityEngine;

public class GameResultsScreen : UIItem
{
	// item prefabs
	public GameObject _headerPrefab;
	public GameObject _itemPrefab;
	
	// base node
	public GameObject _itemsNode;
	public BoxCollider _collider;
	
	// results button
	public SpriteLine _resultsButton;
	
	// blocker
	public BackgroundBlocker _blocker;

	public float _screenWidthFill;
	public float _screenHeightFill;
	public float _itemComponentsMargin;
	public float _itemComponentsOffset;
	
	public float _appearTime;
	public float _showTime;
	public float _hideTime;
	
	public Sprite[] _lineSprites;
	
	public float _hideZ;
	
	private float mHideY;
	private float mShowY;
	
	private float mHideZ;
	private float mShowZ;
	
	private bool mShowing;
	
	// scrolling data
	private Vector2 mLastTouchPosition;
	private bool mDragging;
	
	public float _minDistanceToStartScroll;
	
	private float mUpperLimit;
	private float mLowerLimit;
	
	private bool mCanScroll;
	
	// used for fading
	private GameResultsItem[] mItems;
	
	void Start()
	{
		// Gets the visible width and height in world units from the viewport corners.
		var camSize = new Vector2(Camera.main.ViewportToWorldPoint(Vector3.one).x - Camera.main.ViewportToWorldPoint(Vector3.zero).x,
		                          Camera.main.ViewportToWorldPoint(Vector3.one).y - Camera.main.ViewportToWorldPoint(Vector3.zero).y);
		
		mHideY = camSize.y * 0.5f;
	
		fillItems(camSize);
		updateItemsVisibility();
		
		mHideZ = _hideZ;
		mShowZ = transform.position.z;
		
		Vector3 pos = transform.position;
		// Starts one button-middle width beyond mHideY, so show has a distance to slide.
		pos.y = mHideY + _resultsButton._middle.bounds.size.x;
		pos.z = mHideZ;
		transform.position = pos;
		gameObject.SetActive(false);
	}
	
	private void fillItems(Vector2 camSize)
	{
		var game = GameController.Instance;
		
		var headerGObj = GameObject.Instantiate(_headerPrefab) as GameObject;
		headerGObj.transform.parent = _itemsNode.transform;
		
		var header = headerGObj.GetComponent<GameResultsHeader>();
		var itemWidth = header._background.bounds.size.x;
		var itemHeight = header._background.bounds.size.y;
		
		// Only shrinks: a camera width of 10, a fill of 0.9 and a background width of 12 give
		// scale 0.75 and width 9, and any scale above 1 is capped. Only x is scaled, so row height
		// is unchanged.
		var itemScale = (camSize.x * _screenWidthFill) / itemWidth;
		if (itemScale > 1) itemScale = 1;
		itemWidth *= itemScale;
		
		header._background.transform.localScale = new Vector3(itemScale, 1, 1);
		setLocalX(header._titleLabel.gameObject, -itemWidth * 0.5f + _itemComponentsOffset);
		
		// Counts the rows that fit in the filled height, less one for the header. A fill of 0.8, a
		// height of 10 and a row of 1.5 give ceil(5.33) - 1 = 5, so the header goes at 7.5 and the
		// first row at 6.
		var itemsCountPerScreen = Mathf.CeilToInt((_screenHeightFill * camSize.y) / itemHeight) - 1;
		var totalItemsCount = game.characters.Length;
		
		var itemYPos = itemsCountPerScreen * itemHeight;
		headerGObj.transform.localPosition = new Vector3(0, itemYPos, 0);
		
		// With _itemsNode unscrolled, this puts the header's top edge (itemYPos plus half a row)
		// at mHideY minus the button's local y.
		mShowY = mHideY - _resultsButton.transform.localPosition.y // btn y pos
			- itemYPos - itemHeight * 0.5f;
		itemYPos -= itemHeight;
		
		// items
		mItems = new GameResultsItem[totalItemsCount];
		
		for (int i = 0; i < totalItemsCount; ++i)
		{
			var objItem = GameObject.Instantiate(_itemPrefab) as GameObject;
			objItem.transform.parent = _itemsNode.transform;
			
			var item = objItem.GetComponent<GameResultsItem>();
			item._background.transform.localScale = new Vector3(itemScale, 1, 1);
			// Row backgrounds alternate between the first two line sprites by index.
			item._background.sprite = _lineSprites[i % 2];
			
			fillItem(game, item, i, itemWidth, _itemComponentsOffset, _itemComponentsMargin);
			
			mItems[i] = item;
			
			objItem.transform.localPosition = new Vector3(0, itemYPos, 0);
			itemYPos -= itemHeight;
		}
		
		// scroll should be visible
		mCanScroll = totalItemsCount >= itemsCountPerScreen;
		
		// The upper limit is the depth below the last row. Seven rows starting at 6 leave itemYPos
		// at -4.5, so the list can rise 4.5 above the panel.
		mUpperLimit = -itemYPos;
		mLowerLimit = 0;
		
		// empty lines after that
		int lineIndex = totalItemsCount;
		do
		{
			var objRect = GameObject.Instantiate(header._background.gameObject) as GameObject;
			objRect.transform.parent = _itemsNode.transform;
			objRect.transform.localScale = new Vector3(itemScale, 1, 1);
			
			var rect = objRect.GetComponent<SpriteRenderer>();
			rect.sprite = _lineSprites[lineIndex % 2];
			
			objRect.transform.localPosition = new Vector3(0, itemYPos, 0);
			itemYPos -= itemHeight;
			++lineIndex;
		}
		while (lineIndex < itemsCountPerScreen);
		
		// fix collider
		_collider.size = new Vector3(header._background.bounds.size.x,
		                             Mathf.Abs(_resultsButton.transform.position.y - header.transform.position.y) + 
		                             _resultsButton._middle.bounds.size.y,
		                             0.2f);
		// Centring at half the height makes the box span upward from the collider's origin.
		_collider.center = new Vector3(0, _collider.size.y * 0.5f, 0);
		
		// adjust results button
		_resultsButton.setSize(header._background.bounds.size.x + 0.1f);
	}
	
	private void fillItem(GameController game, GameResultsItem item, int index, float width, float offset, float margin)
	{
		item._characterFace.sprite = game.getCharacterFace(game.characters[index]);
		item._characterName.text = game.getCharacterName(game.characters[index]) + " -";
		
		// Places the face's left edge at offset from the row's left edge. Each later element
		// starts after the previous one's width plus margin, chained through setLocalX's return
		// value.
		float offX = setLocalX(item._characterFace.gameObject, (-width + item._characterFace.bounds.size.x) * 0.5f + offset)
			+ item._characterFace.bounds.size.x * 0.5f + margin;
		
		offX = setLocalX(item._characterName.gameObject, offX) + item._characterName.GetComponent<Renderer>().bounds.size.x + margin;
		
		// Looks up bullets by the player's position, the same index used for game.characters.
		var bullets = game.getBulletsForCharacter(index);
		var bulletsCount = bullets.Count;
		if (bulletsCount > 0)
		{
			item._bulletIcon.sprite = game._bulletsInfo._bullets[bullets[0]].icon;
			offX = setLocalX(item._bulletIcon.gameObject, offX) + item._bulletIcon.bounds.size.x + margin;
			
			for (int i = 1; i < bulletsCount; ++i )
			{
				// Extra icons are clones of the first icon, parented to the row and set slightly
				// forward at z -0.1.
				GameObject objIcon = GameObject.Instantiate(item._bulletIcon.gameObject) as GameObject;
				objIcon.transform.parent = item.transform;
				
				SpriteRenderer icon = objIcon.GetComponent<SpriteRenderer>();
				icon.sprite = game._bulletsInfo._bullets[bullets[i]].icon;
				objIcon.transform.localPosition = new Vector3(offX, 0, -0.1f);
				
				offX += icon.bounds.size.x + margin;
			}
		}
		else
		{
			item._bulletIcon.gameObject.SetActive(false);
		}
		
		// missed means not lucky guy
		if (game.luckyCharacterIndex != index)
		{
			setLocalX(item._missLabel.gameObject, offX);
		}
		else
		{
			// The lucky player's label is made transparent rather than inactive, because
			// updateItemsVisibility calls SetActive on it and would show it again.
			var alpha = item._missLabel.color;
			alpha.a = 0;
			item._missLabel.color = alpha;
		}
	}
	
	// set x local position and return that value
	private float setLocalX(GameObject obj, float x)
	{
		Vector3 pos = obj.transform.localPosition;
		pos.x = x;
		obj.transform.localPosition = pos;
		return x;
	}
	
	private void setZ(float z)
	{
		Vector3 pos = transform.position;
		pos.z = z;
		transform.position = pos;
	}
	
	public void show()
	{
		gameObject.SetActive(true);
		setZ(mHideZ);
		
		iTween.MoveTo(gameObject, iTween.Hash(
			"position", new Vector3(transform.position.x, mHideY, transform.position.z),
			"time", _appearTime,
			"easetype", iTween.EaseType.easeOutQuint
		));
		
		// Clearing the flag makes the next button press take the opening branch.
		mShowing = false;
	}
	
	// callbacks
	public void onButtonPressed()
	{
		// Stopping first lets a press reverse a slide that is still running.
		iTween.Stop(gameObject);
		
		if (!mShowing)
		{
			// Moves forward before sliding so the open panel draws in front; onHidden moves it
			// back only after the closing slide ends.
			setZ(mShowZ);
			mShowing = true;
			_blocker.show(_showTime);
			iTween.MoveTo(gameObject, iTween.Hash(
				"position", new Vector3(transform.position.x, mShowY, transform.position.z),
				"time", _showTime,
				"easetype", iTween.EaseType.easeInOutQuint
				));
		}
		else
		{
			_blocker.hide(_hideTime);
			iTween.MoveTo(gameObject, iTween.Hash(
				"position", new Vector3(transform.position.x, mHideY, transform.position.z),
				"time", _hideTime,
				"easetype", iTween.EaseType.easeInOutQuint,
				"oncomplete", "onHidden"
				));
		}
	}
	
	/// <summary>
	/// iTween's oncomplete calls this by name.
	/// </summary>
	private void onHidden()
	{
		mShowing = false;
		setZ(mHideZ);
	}
	
	public override void onPress()
	{
		if (!mCanScroll) return;
		
		mLastTouchPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
	}
	
	public override void onDrag()
	{
		if (!mCanScroll) return;
		
		Vector2 touch = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		// The threshold is measured from the press point, since mLastTouchPosition changes only
		// while dragging.
		if (!mDragging && Mathf.Abs(mLastTouchPosition.y - touch.y) >= _minDistanceToStartScroll)
		{
			mDragging = true;
		}
		
		if (mDragging)
		{
			Vector3 pos = _itemsNode.transform.position;
			pos.y += touch.y - mLastTouchPosition.y;
			
			// The limits are relative to the panel: a panel y of 2 and an upper limit of 4.5 keep
			// the list between 2 and 6.5.
			pos.y = Mathf.Clamp(pos.y, transform.position.y + mLowerLimit, transform.position.y + mUpperLimit);
			
			_itemsNode.transform.position = pos;
			mLastTouchPosition = touch;
			
			updateItemsVisibility();
		}
	}
	
	public override void onRelease()
	{
		mDragging = false;
	}
	
	private void updateItemsVisibility()
	{
		foreach (var item in mItems)
		{
			// Rows at or below the button's y hide their name and miss label, while the face and
			// icons stay.
			var bShow = item.transform.position.y > _resultsButton.transform.position.y;
			
			item._characterName.gameObject.SetActive(bShow);
			item._missLabel.gameObject.SetActive(bShow);
		}
	}
}

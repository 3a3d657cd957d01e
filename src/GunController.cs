/*
 * Runs the gun scene as a three-state machine. onTriggerActivated swaps in the gun animation,
 * decides hit or miss by comparing the current player with the lucky one, and starts a countdown.
 * When Update sees the countdown run out, it activates either the miss message with a next button,
 * or the hit message with new game, next round, bullet info and the results screen. Those elements
 * fade in through setAlpha while TouchController input is off, and onFadeInDone turns input back
 * on.
 */
using UnityEngine;

public class GunController : MonoBehaviour 
{
	public GameObject _gunNode;
	public GameObject _gunAnimation;
	
	public GameObject _shotMessageNode;
	public GameObject _missedMessageNode;
	
	public SpriteRenderer _playerFaceSprite;
	
	public TextMesh _missedMessageTitle;
	public TextMesh _missedMessageText;
	public TextMesh _shotMessageTitle;
	public SpriteRenderer _shotMessageSprite;
	public TextMesh _shotMessageText;
	public SpriteRenderer _nextButton;
	
	public SpriteRenderer _newGameButton;
	public SpriteRenderer _nextRoundButton;
	public SpriteRenderer _bulletInfoButton;
	
	public DescriptionController _bulletDescription;
	
	public float _timeForMessage;
	public float _messageShowDuration;
	
	public SceneEffect _transitionEffect;
	
	public GameResultsScreen _resultsScreen;
	
	private enum GameState
	{
		WaitingForTrigger,
		WaitingForMessage,
		ShowingMessage
	}
	
	private GameState mGameState;
	
	private float mTimeLeft;
	private bool mMissedShot;
	
	void Start()
	{
		mGameState = GameState.WaitingForTrigger;
		
		// The background takes the current player's colour.
		Camera.main.backgroundColor = GameController.Instance.getCurrentCharacterColor();
	}
	
	void Update() 
	{
		switch (mGameState)
		{
		case GameState.WaitingForTrigger:
			break;
			
		case GameState.WaitingForMessage:
			// Only this state counts down; the other two do nothing per frame.
			mTimeLeft -= Time.deltaTime;
			if (mTimeLeft <= 0)
			{
				_missedMessageNode.SetActive(mMissedShot);
				_shotMessageNode.SetActive(!mMissedShot);
				
				_nextButton.gameObject.SetActive(mMissedShot);
				_newGameButton.gameObject.SetActive(!mMissedShot);
				_nextRoundButton.gameObject.SetActive(!mMissedShot);
				_bulletInfoButton.gameObject.SetActive(!mMissedShot);
				
				if (!mMissedShot) _resultsScreen.show();
				
				_playerFaceSprite.gameObject.SetActive(true);
				
				TouchController.Instance.setInputEnabled(false);
				// Alpha is set to 0 before the tween so nothing shows at full opacity; iTween then
				// calls setAlpha by name from 0 to 1.
				setAlpha(0);
				iTween.ValueTo(gameObject, iTween.Hash(
					"from", 0f,
					"to", 1f,
					"time", _messageShowDuration,
					"onupdate", "setAlpha",
					"easetype", iTween.EaseType.easeOutSine,
					"oncomplete", "onFadeInDone"
					));
				
				mGameState = GameState.ShowingMessage;
			}
			break;
			
		case GameState.ShowingMessage:
			break;
		}
	}
	
	private void setAlpha(float alpha)
	{
		_playerFaceSprite.color = colorAlpha(_playerFaceSprite.color, alpha);
		// Only the set of elements activated for this outcome is faded.
		if (mMissedShot)
		{
			_nextButton.color = colorAlpha(_nextButton.color, alpha);
			_missedMessageTitle.color = colorAlpha(_missedMessageTitle.color, alpha);
			_missedMessageText.color = colorAlpha(_missedMessageText.color, alpha);
		}
		else
		{
			_newGameButton.color = colorAlpha(_newGameButton.color, alpha);
			_nextRoundButton.color = colorAlpha(_nextRoundButton.color, alpha);
			_bulletInfoButton.color = colorAlpha(_bulletInfoButton.color, alpha);
			_shotMessageTitle.color = colorAlpha(_shotMessageTitle.color, alpha);
			_shotMessageText.color = colorAlpha(_shotMessageText.color, alpha);
			_shotMessageSprite.color = colorAlpha(_shotMessageSprite.color, alpha);
		}
	}
	
	private Color colorAlpha(Color color, float alpha)
	{
		color.a = alpha;
		return color;
	}
	
	private void onFadeInDone()
	{
		TouchController.Instance.setInputEnabled(true);
	}
	
	// callback on sstate changes
	public void onTriggerActivated()
	{
		_gunAnimation.SetActive(true);
		_gunNode.SetActive(false);
		mTimeLeft = _timeForMessage;
		mGameState = GameState.WaitingForMessage;
		
		var game = GameController.Instance;
		// Both values are positions in the selection, so a hit means the current player is the
		// lucky one.
		mMissedShot = (game.currentCharacterIndex != game.luckyCharacterIndex);
		
		_playerFaceSprite.sprite = game.getCurrentCharacterFace();
		
		if (!mMissedShot)
		{
			var title = game.getCurrentBulletShotTitle();
			var bullets = game.getBulletsForCharacter(game.currentCharacterIndex);
			var bulletsCount = bullets.Count;
			// Three bullets give the shot title plus " x3", while a single bullet hides the title.
			if (bulletsCount > 1)
			{
				title += " x" + bulletsCount;
			}
			
			_shotMessageTitle.gameObject.SetActive((bulletsCount > 1));
			_shotMessageTitle.text = title;
			_shotMessageText.text = game.getCurrentBulletTitle();
			_shotMessageSprite.sprite = game.getCurrentBulletIcon();
			
			// fix icon position after changing sprite
			Vector3 iconPos = _shotMessageSprite.transform.localPosition;
			// A 3-unit-wide sprite ends at x = -1.5.
			iconPos.x = -_shotMessageSprite.bounds.size.x * 0.5f;
			_shotMessageSprite.transform.localPosition = iconPos;
		}
	}
	
	public void onNextPressed()
	{
		GameController.Instance.advanceCharacter();
		
		// A miss passes the turn to the next player on the gun scene again. A hit goes to the
		// bullets scene, with the following player first.
		if (mMissedShot)
		{
			TurnOfScreen.showTurnOfScreen(GameController.SceneType.Gun);
		}
		else
		{
			TurnOfScreen.showTurnOfScreen(GameController.SceneType.Bullets);
		}
	}
	
	public void onNewGamePressed()
	{
		_transitionEffect.transitionTo(GameController.Instance.getScene(GameController.SceneType.Home));
	}
	
	public void onBulletInfoPressed()
	{
		// Shows the description of the bullet chosen for this round.
		_bulletDescription.show(GameController.Instance.bulletIndex);
	}
}

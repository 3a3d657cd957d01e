/*
 * Holds game state that survives scene loads: the selected characters, the bullets each player
 * received, the lucky player and the lock state of characters and bullets kept in PlayerPrefs. A
 * game begins by assigning characters, which resets round data. Each round then sets bulletIndex,
 * which picks a random lucky player, records the bullet and locks it. Owning Premium, or setting
 * _forcePremiumVersion, makes the lock checks report unlocked and turns lock and unlock calls into
 * no-ops.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class GameController : MonoBehaviour
{
	public Action<int> onCharacterUnlocked;
	public Action<int> onBulletLockChanged;
	
	public bool _forcePremiumVersion;
	
	private static GameController mInstance = null;
	public static GameController Instance {
		get { return mInstance; }
	}
	
	public enum SceneType
	{
		Home,
		Characters,
		Bullets,
		Gun
	}
	
	public CharactersInfo _charactersInfo;
	public BulletsInfo _bulletsInfo;
	public string[] _sceneNames;

	private int[] mSelectedCharacters;
	private int mBulletIndex;

	private int mCurrentCharacterIndex;
	private int mLuckyCharacterIndex;
	private int mCurrentRound;
	
	private struct CharacterRoundInfo
	{
		public List<int> bullets;
	}
	
	private struct RoundInfo
	{
		public CharacterRoundInfo[] characters;
	}
	
	private RoundInfo mRoundInfo;
	
	
	
	private void Awake()
	{
		if (mInstance != null) {
			Destroy(gameObject);
			return;
		}
		
		DontDestroyOnLoad(gameObject);
		mInstance = this;
		
		mSelectedCharacters = new int[0];
		mBulletIndex = -1;
	}
	
	public string getScene(SceneType scene)
	{
		// The enum value is used as the array index, so _sceneNames must list scenes in Home,
		// Characters, Bullets, Gun order.
		return _sceneNames[(int)scene];
	}
	
	public int[] characters {
		get { return mSelectedCharacters; }
		set 
		{
			int participantsCount = value.Length;
			mSelectedCharacters = new int[participantsCount];
			// The array is copied, so later changes to the caller's array do not alter the
			// selection.
			Array.Copy(value, mSelectedCharacters, participantsCount);
			
			mCurrentCharacterIndex = 0;
			// The round starts at -1 so the first bulletIndex assignment makes it 0.
			mCurrentRound = -1;
			
			mRoundInfo.characters = new CharacterRoundInfo[participantsCount];
			for (int i = 0; i < participantsCount; ++i)
			{
				// Writing through the array element changes the stored struct in place, whereas a
				// local copy of the struct would not.
				mRoundInfo.characters[i].bullets = new List<int>();
			}
		}
	}
	
	public int bulletIndex {
		get { return mBulletIndex; }
		set 
		{
			mBulletIndex = value;
			// Integer Range excludes the upper bound, so with 4 players the lucky value is 0 to 3.
			// It is a position in the selection, not a character id.
			mLuckyCharacterIndex = UnityEngine.Random.Range(0, mSelectedCharacters.Length);
			mCurrentRound++;
			// The same player may be picked in several rounds, so bullets accumulate, for example
			// [2, 5].
			addBulletToCharacter(mBulletIndex, mLuckyCharacterIndex);
			// Bullet 0 is never locked.
			if (mBulletIndex != 0)
			{
				lockBullet(mBulletIndex);
			}
		}
	}
	
	public int currentCharacterIndex {
		get { return mCurrentCharacterIndex; }
	}
	
	public int luckyCharacterIndex {
		get { return mLuckyCharacterIndex; }
	}
	
	public int currentRound {
		get { return mCurrentRound; }
	}
	
	private void addBulletToCharacter(int bulletIndex, int characterIndex)
	{
		mRoundInfo.characters[characterIndex].bullets.Add(bulletIndex);
	}
	
	public List<int> getBulletsForCharacter(int characterIndex)
	{
		return mRoundInfo.characters[characterIndex].bullets;
	}
	
	public void advanceCharacter()
	{
		// Wraps back to the first player: with 3 players, position 2 becomes 0. At least one
		// character must be selected.
		mCurrentCharacterIndex = (mCurrentCharacterIndex + 1) % mSelectedCharacters.Length;
	}
	
	public Sprite getCharacterFace(int characterIndex)
	{
		return _charactersInfo._characters[characterIndex].face;
	}
	
	public string getCharacterName(int characterIndex)
	{
		return LanguageManager.getText(_charactersInfo._characters[characterIndex].name_id);
	}
	
	public Color getCharacterColor(int characterIndex)
	{
		return _charactersInfo._characters[characterIndex].color;
	}
	
	public bool isCharacterLocked(int characterIndex)
	{
		if (hasPremiumVersion()) return false;
		if (!_charactersInfo._characters[characterIndex].locked) return false;

		// A character marked locked stays locked until unlockCharacter stores 1 under its key.
		return PlayerPrefs.GetInt("character_unlocked_" + characterIndex, 0) == 0;
	}
	
	public void unlockCharacter(int characterIndex)
	{
		if (!hasPremiumVersion()) {
			PlayerPrefs.SetInt("character_unlocked_" + characterIndex, 1);
			PlayerPrefs.Save();
			if (onCharacterUnlocked != null) onCharacterUnlocked(characterIndex);
		}
	}
	
	public Sprite getCurrentCharacterFace()
	{
		// Maps the current position to a character id before the lookup.
		return getCharacterFace(characters[currentCharacterIndex]);
	}
	
	public string getCurrentCharacterName()
	{
		return getCharacterName(characters[currentCharacterIndex]);
	}
	
	public Color getCurrentCharacterColor()
	{
		return getCharacterColor(characters[currentCharacterIndex]);
	}
	
	public Sprite getBulletIcon(int bulletIndex)
	{
		return _bulletsInfo._bullets[bulletIndex].icon;
	}
	
	public string getBulletTitle(int bulletIndex)
	{
		return LanguageManager.getText(_bulletsInfo._bullets[bulletIndex].title_id);
	}
	
	public string getBulletDescription(int bulletIndex)
	{
		return LanguageManager.getText(_bulletsInfo._bullets[bulletIndex].description_id);
	}
	
	public string getBulletShortTitle(int bulletIndex)
	{
		return LanguageManager.getText(_bulletsInfo._bullets[bulletIndex].shortTitle_id);
	}
	
	public string getBulletShotTitle(int bulletIndex)
	{
		return LanguageManager.getText(_bulletsInfo._bullets[bulletIndex].shotTitle_id);
	}
	
	public Sprite getCurrentBulletIcon()
	{
		return getBulletIcon(mBulletIndex);
	}
	
	public string getCurrentBulletTitle()
	{
		return getBulletTitle(mBulletIndex);
	}
	
	public string getCurrentBulletDescription()
	{
		return getBulletDescription(mBulletIndex);
	}
	
	public string getCurrentBulletShortTitle()
	{
		return getBulletShortTitle(mBulletIndex);
	}
	
	public string getCurrentBulletShotTitle()
	{
		return getBulletShotTitle(mBulletIndex);
	}
	
	public bool isBulletLocked(int bulletIndex)
	{
		if (hasPremiumVersion()) return false;
		// A missing key reads as 0, so a bullet that was never locked counts as unlocked.
		return PlayerPrefs.GetInt("bullet_locked_" + bulletIndex) != 0;
	}
	
	public void updateLockedBullets()
	{
		if (hasPremiumVersion()) return;
		
		for (int i = _bulletsInfo._bullets.Length-1; i >= 0; --i)
		{
			if (isBulletLocked(i))
			{
				var lockedTime = getBulletLockedTime(i);
				// With _lockedTimeInSeconds at 3600, a bullet locked 3600 or more seconds ago is
				// unlocked here.
				if (lockedTime >= _bulletsInfo._lockedTimeInSeconds)
				{
					unlockBullet(i);
				}
			}
		}
	}
	
	public double getBulletLockedTime(int bulletIndex)
	{
		if (hasPremiumVersion()) return 0;
		
		// The time is stored as a local-time string in the invariant culture by lockBullet and read
		// back with the same culture rules, whatever the device's language or region.
		DateTime date = DateTime.Parse(PlayerPrefs.GetString("bullet_locked_time_" + bulletIndex), CultureInfo.InvariantCulture);
		TimeSpan span = DateTime.Now.Subtract(date);
		// Returns the seconds elapsed since lockBullet stored the time.
		return span.TotalSeconds;
	}
	
	private void lockBullet(int bulletIndex)
	{
		if (!hasPremiumVersion()) {
			PlayerPrefs.SetInt("bullet_locked_" + bulletIndex, 1);
			// The flag and the time are saved together so updateLockedBullets can measure how long
			// the bullet has been locked.
			PlayerPrefs.SetString("bullet_locked_time_" + bulletIndex, DateTime.Now.ToString(CultureInfo.InvariantCulture));
			PlayerPrefs.Save();
			if (onBulletLockChanged != null) onBulletLockChanged(bulletIndex);
		}
	}
	
	public void unlockBullet(int bulletIndex)
	{
		if (!hasPremiumVersion()) {
			// Only the flag is cleared; the stored time stays until the next lock.
			PlayerPrefs.SetInt("bullet_locked_" + bulletIndex, 0);
			PlayerPrefs.Save();
			if (onBulletLockChanged != null) onBulletLockChanged(bulletIndex);
		}
	}
	
	public bool hasPremiumVersion()
	{
		return _forcePremiumVersion || 
			InappManager.Instance.isItemOwned(InappManager.IAPItem.Premium);
	}
}

/*
 * Slides a bullet description panel down from above the screen to the centre and back, with a
 * BackgroundBlocker dimming behind it. Awake parks the panel off-screen and inactive. show fills
 * it from GameController before sliding in, and hide slides it out and deactivates it at the end.
 */
using UnityEngine;

public class DescriptionController : MonoBehaviour
{
	public float ShowTime;
	public float LeaveTime;
	
	public BackgroundBlocker _blocker;
	public SpriteRenderer _background;
	public SpriteRenderer _bulletIcon;
	public TextMesh _bulletTitle;
	public TextMesh _bulletDescription;

	private Vector3 mStartPos;
	
	private void Awake()
	{
		float height = _background.bounds.size.y;
		Vector3 topLeft = Camera.main.ViewportToWorldPoint(new Vector3(0, 1, 0));
		
		// Puts the panel centre half its height plus one unit above the top edge: a top of 5 and a
		// height of 4 give y 8.
		mStartPos = new Vector3(0, topLeft.y + height * 0.5f + 1, transform.position.z);
		
		transform.position = mStartPos;
		gameObject.SetActive(false);
	}
	
	public void show(int bulletIndex)
	{
		GameController game = GameController.Instance;
		
		_bulletTitle.text = game.getBulletTitle(bulletIndex);
		_bulletDescription.text = game.getBulletDescription(bulletIndex);
		_bulletIcon.sprite = game.getBulletIcon(bulletIndex);
		
		// fix icon position after changing sprite
		Vector3 iconPos = _bulletIcon.transform.localPosition;
		// Shifts the icon left by half its new width, so a 2-unit sprite sits at x = -1.
		iconPos.x = -_bulletIcon.bounds.size.x * 0.5f;
		_bulletIcon.transform.localPosition = iconPos;
		
		gameObject.SetActive(true);
		_blocker.show(ShowTime);
		// Stopping first also cancels a running hide, whose onLeft would otherwise deactivate the
		// panel after it was reopened.
		iTween.Stop(gameObject);
		iTween.MoveTo(gameObject, iTween.Hash(
			"position", new Vector3(0, 0, transform.position.z), 
			"time", ShowTime,
			"easetype", iTween.EaseType.easeOutQuart
		));
	}
	
	public void hide()
	{
		_blocker.hide(LeaveTime);
		iTween.Stop(gameObject);
		iTween.MoveTo(gameObject, iTween.Hash(
			"position", mStartPos,
			"time", LeaveTime,
			"easetype", iTween.EaseType.easeInSine,
			"oncomplete", "onLeft"
		));
	}
	
	/// <summary>
	/// iTween's oncomplete calls this by name, so renaming it breaks hiding.
	/// </summary>
	private void onLeft()
	{
		gameObject.SetActive(false);
	}
	
	// callback
	public void onClosePressed()
	{
		hide();
	}
}

/*
 * Slides a reward popup in from above the screen and back out with iTween, dimming the background
 * through the blocker over the same durations.
 */
using UnityEngine;

public class RewardPopup : MonoBehaviour {
	public float ShowTime = 0.0f;
	public float LeaveTime = 0.0f;
	public BackgroundBlocker _settingsBlocker = null;
	public SpriteRenderer _background = null;

	private Vector3 mStartPos = Vector3.zero;

	private void Awake() {
		// 非表示状態（上部の画面外）に設定
		var height = _background.bounds.size.y;
		var topWorldPos = Camera.main.ViewportToWorldPoint(new Vector3(0.0f, 1.0f, 0.0f));
		mStartPos = new Vector3(0.0f, topWorldPos.y + height * 0.5f + 1.0f, transform.position.z);
		// The object stays active here and only waits above the view until show slides it to the
		// origin.
		transform.position = mStartPos;
	}

	public void show() {
		gameObject.SetActive(true);

		_settingsBlocker.show(ShowTime);
		iTween.Stop(gameObject);
		iTween.MoveTo(gameObject, iTween.Hash(
			"position", new Vector3(0.0f, 0.0f, transform.position.z),
			"time", ShowTime,
			"easetype", iTween.EaseType.easeOutQuart
		));
	}
	public void hide() {
		_settingsBlocker.hide(LeaveTime);
		iTween.Stop(gameObject);
		iTween.MoveTo(gameObject, iTween.Hash(
			"position", mStartPos,
			"time", LeaveTime,
			"easetype", iTween.EaseType.easeInSine,
			"oncomplete", "onLeft"
		));
	}
	/// <summary>
	/// Runs only if the hide slide finishes. show stops that tween first, so reopening in the
	/// middle of the slide never deactivates the popup.
	/// </summary>
	private void onLeft() {
		gameObject.SetActive(false);
	}

	public void onClosePressed() {
		hide();
	}
}

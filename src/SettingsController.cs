/*
 * A settings panel that slides in from above the view. It mirrors the two AudioManager volumes in
 * sliders, writes slider changes back, and opens mail and web links. Awake places it off screen
 * and deactivates it, so it appears only when show is called.
 */
using UnityEngine;

public class SettingsController : MonoBehaviour {
	public float ShowTime = 0.0f;
	public float LeaveTime = 0.0f;
	public BackgroundBlocker _settingsBlocker = null;
	public SpriteRenderer _background = null;

	// inspector
	public string _moreGamesLink = string.Empty;
	public string _emailAddress = string.Empty;
	public string _emailSubject = string.Empty;
	public string _emailBody = string.Empty;
	public UISlider _sfxVolume = null;
	public UISlider _musicVolume = null;

	private Vector3 mStartPos = Vector3.zero;

	private void Awake() {
		// 非表示状態（上部の画面外）に設定
		var height = _background.bounds.size.y;
		var topWorldPos = Camera.main.ViewportToWorldPoint(new Vector3(0.0f, 1.0f, 0.0f));
		mStartPos = new Vector3(0.0f, topWorldPos.y + height * 0.5f + 1.0f, transform.position.z);
		transform.position = mStartPos;

		// アイテムの状態を反映する
		_sfxVolume.value = AudioManager.sfxVolume;
		// Sliders are seeded from the current volumes before the change handlers are attached.
		_musicVolume.value = AudioManager.musicVolume;

		_sfxVolume.onValueChanged += onSFXVolumeChanged;
		_musicVolume.onValueChanged += onMusicVolumeChanged;

		// 初期状態はオフ
		gameObject.SetActive(false);
	}

	private void OnDestroy() {
		_sfxVolume.onValueChanged -= onSFXVolumeChanged;
		// Removes the slider handlers so the sliders keep no reference to the destroyed
		// controller.
		_musicVolume.onValueChanged -= onMusicVolumeChanged;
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
	private void onLeft() {
		gameObject.SetActive(false);
	}

	public void onRatePressed() {
		Debug.Log("onRatePressed");
	}
	public void onMailPressed() {
		// Only the subject and body are escaped; the address is inserted as it is.
		string url =
			"mailto:" + _emailAddress +
			"?subject=" + escapeURL(_emailSubject) +
			"&body=" + escapeURL(_emailBody);
		Application.OpenURL(url);
	}
	private string escapeURL(string url) {
		// EscapeURL encodes spaces as '+', which mail clients show literally in mailto links, so
		// each one becomes %20. A real '+' has already been encoded as %2B, so it is untouched.
		// For example, 'Hi there' becomes 'Hi+there' and then 'Hi%20there'.
		return WWW.EscapeURL(url).Replace("+", "%20");
	}
	public void onFacebookPressed() {
		Debug.Log("onFacebookPressed");
	}
	public void onMoreGamesPressed() {
		Application.OpenURL(_moreGamesLink);
	}
	public void onClosePressed() {
		hide();
	}

	private void onSFXVolumeChanged() {
		// Each slider move writes straight through to AudioManager.
		AudioManager.sfxVolume = _sfxVolume.value;
	}
	private void onMusicVolumeChanged() {
		AudioManager.musicVolume = _musicVolume.value;
	}
}

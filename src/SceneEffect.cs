/*
 * Covers the screen with a sprite that slides in from the right, then loads the next scene. The
 * sprite survives the load and shrinks away horizontally. Touch input stays off for the whole
 * transition and comes back only when the shrink ends and the object is destroyed.
 */
using UnityEngine;

public class SceneEffect : MonoBehaviour {
	public float _transitionTime = 0.0f;
	public float _transitionOutTime = 0.0f;

	private string mNextScene = string.Empty;

	private void Awake() {
		// とりあえず表示しない
		gameObject.SetActive(false);
	}

	public void transitionTo(string nextScene) {
		mNextScene = nextScene;

		// タッチ操作を受けない様に
		TouchController.Instance.setInputEnabled(false);

		// 画面全体をスケールさせる
		var renderer = GetComponent<SpriteRenderer>();
		// Scale is set before bounds are read below, so the start and target positions use the
		// full-screen size.
		transform.localScale = ScaleToCamera.getFullCameraScale(renderer, Vector2.one);

		{
			var targetPos = new Vector3(
				-renderer.bounds.size.x * 0.5f,
				0.0f,
				Mathf.Min(transform.position.z, -2.0f)
			);

			// 初期位置設定
			transform.position = new Vector3(
				renderer.bounds.size.x + 0.1f,
				0.0f,
				targetPos.z
			);

			// 表示開始
			gameObject.SetActive(true);
			// Activation comes first because iTween runs as a component on this object, and it
			// would not update while the object is inactive.
			iTween.MoveTo(gameObject, iTween.Hash(
				"position", targetPos,
				"time", _transitionTime,
				"easetype", iTween.EaseType.easeOutQuart,
				"oncomplete", "onTransitionInEnded"
			));
		}
	}

	private void onTransitionInEnded() {
		// Keeps this object alive across LoadScene so that OnLevelWasLoaded can play the exit
		// animation.
		DontDestroyOnLoad(gameObject);

		// シーン遷移
		UnityEngine.SceneManagement.SceneManager.LoadScene(mNextScene);
	}

	// Scene遷移完了時に呼ばれる
	private void OnLevelWasLoaded(int level) {
		var scale = transform.localScale;
		// Only x shrinks to 0, so the cover collapses horizontally.
		scale.x = 0.0f;
		iTween.ScaleTo(gameObject, iTween.Hash(
			"scale", scale,
			"time", _transitionOutTime,
			"easetype", iTween.EaseType.easeInQuart,
			"oncomplete", "onTransitionOutEnded"
		));
	}
	private void onTransitionOutEnded() {
		Destroy(gameObject);

		TouchController.Instance.setInputEnabled(true);
	}
}

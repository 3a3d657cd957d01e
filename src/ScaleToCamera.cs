/*
 * Stretches a sprite to fill the main camera's view, made larger or smaller by a multiplier.
 */
using UnityEngine;

public class ScaleToCamera : MonoBehaviour {
	public Vector2 _scaleMultiplier = new Vector2(1.1f, 1.1f);

	private void Awake() {
		var renderer = GetComponent<SpriteRenderer>();
		// Objects without a SpriteRenderer keep their scale.
		if (renderer == null) {
			return;
		}

		transform.localScale = getFullCameraScale(renderer, _scaleMultiplier);
	}

	public static Vector3 getFullCameraScale(SpriteRenderer spriteRenderer, Vector2 scaleMultiplier) {
		var camera = Camera.main;
		var screenSize = (Vector2)(camera.ViewportToWorldPoint(Vector3.one) -
			camera.ViewportToWorldPoint(Vector3.zero)); // スクリーンサイズ
		// bounds already include the current scale, so the returned localScale is exact only when
		// the sprite starts at scale 1. For example, a 10×20 view and a 2×4 sprite with multiplier
		// 1.1 give (5.5, 5.5, 1).
		var renderSize = (Vector2)spriteRenderer.bounds.size; // Renderサイズ
			
		return new Vector3(
			screenSize.x / renderSize.x * scaleMultiplier.x,
			screenSize.y / renderSize.y * scaleMultiplier.y,
			1
		);
	}
}

/*
 * Builds a horizontal line of a given width from five sprites: fixed end caps, a fixed middle
 * piece, and two stretchable fillers between them.
 */
using UnityEngine;

public class SpriteLine : MonoBehaviour {
	public SpriteRenderer _left = null;
	public SpriteRenderer _leftScalable = null;
	public SpriteRenderer _middle = null;
	public SpriteRenderer _rightScalable = null;
	public SpriteRenderer _right = null;

	public void setSize(float size) {
		float halfSize = size * 0.5f;

		// Positions are in world x, so the line is centered on world x=0. The left cap's left edge
		// sits at -size/2 and the right cap's right edge sits at +size/2.
		setX(_left, -halfSize + _left.bounds.size.x * 0.5f);
		setX(_right, halfSize - _right.bounds.size.x * 0.5f);
		setX(_middle, 0.0f);

		setMiddle(_leftScalable,_left.transform.position.x + _left.bounds.size.x * 0.5f
			, _middle.transform.position.x - _middle.bounds.size.x * 0.5f);
		setMiddle(_rightScalable, _middle.transform.position.x + _middle.bounds.size.x * 0.5f
			, _right.transform.position.x - _right.bounds.size.x * 0.5f);
	}

	private void setX(SpriteRenderer sprite, float x) {
		var pos = sprite.transform.position;
		pos.x = x;
		sprite.transform.position = pos;
	}
	private void setMiddle(SpriteRenderer sprite, float left, float right) {
		setX(sprite, (left + right) * 0.5f);
		// The new scale is the gap times the old scale divided by the old width, so a 3-unit gap
		// with scale 1 and width 0.5 gives scale 6. The y scale is reset to 1.
		sprite.transform.localScale = new Vector3((right - left) * sprite.transform.localScale.x / sprite.bounds.size.x, 1, 1);
	}
}

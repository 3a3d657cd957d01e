/*
 * Replaces the TextMesh text at Start, using its authored text as the LanguageManager key.
 */
using UnityEngine;

public class TextLabelLocalization : MonoBehaviour {
	public TextMesh _textMesh = null;

	private void Start() {
		if (_textMesh != null) {
			_textMesh.text = LanguageManager.getText(_textMesh.text);
		}
	}
}

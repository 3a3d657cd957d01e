/*
 * Plays the assigned clip through AudioManager when the scene starts.
 */
using UnityEngine;

public class PlayMusic : MonoBehaviour {
	public AudioClip _music = null;

	private void Start() {
		AudioManager.playMusic(_music);
	}
}

/*
 * Plays the assigned gunshot clip once through AudioManager.
 */
using UnityEngine;

public class GunAnimation : MonoBehaviour
{
	public AudioClip _gunshotSound;
	
	public void playGunshotSound()
	{
		AudioManager.playOneShot(_gunshotSound);
	}
}

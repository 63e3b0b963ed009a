/*
 * Maps a key string to one of seven clips set in the inspector and plays it on the object's
 * AudioSource. Nothing happens while GameManager.opt_voiceover is off.
 */
using System;
using UnityEngine;

/// <summary>
/// Plays the game's voice-over clips by key, when voice-overs are switched on.
/// </summary>
[Serializable]
[RequireComponent(typeof(AudioSource))]
public class voiceOvers : MonoBehaviour
{
	public AudioClip commencing;
	public AudioClip promoted;
	public AudioClip danger;
	public AudioClip gameover;
	public AudioClip retarget;
	public AudioClip pDestroyed;
	public AudioClip pAvailable;

	public void playVO(string key)
	{
		if (!GameManager.opt_voiceover)
			return;
		AudioClip clip = null;
		switch (key)
		{
			case "commencing": clip = commencing; break;
			case "promoted": clip = promoted; break;
			case "danger": clip = danger; break;
			case "gameover": clip = gameover; break;
			case "retarget": clip = retarget; break;
			case "pDestroyed": clip = pDestroyed; break;
			case "pAvailable": clip = pAvailable; break;
		}
		// An unknown key or an unset clip leaves clip null, so nothing plays. A new clip replaces
		// whatever the single source was playing.
		if (clip)
		{
			audio.clip = clip;
			audio.Play();
		}
	}
}

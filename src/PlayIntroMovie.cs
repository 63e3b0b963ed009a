/*
 * Plays an intro movie on the GUITexture and then loads levelToLoad. Start plays the movie and
 * launches a coroutine that keeps the attached audio running as long as the movie plays, then
 * waits levelLoadDelay seconds before loading. Update lets the player skip earlier with a click,
 * Enter, Return or Escape.
 */
using UnityEngine;
using System.Collections;

[System.Serializable] 
[RequireComponent (typeof (GUITexture))]
[RequireComponent (typeof (AudioSource))]
public class PlayIntroMovie : MonoBehaviour {
	// Level to load
	public string levelToLoad;
	public float levelLoadDelay;
	
	// Movie texture
	public GUITexture video;
	
	private	float	timer;
	
	public void Start() {
		transform.audio.Stop();
		// Play movie
		((MovieTexture)video.texture).Play();
		
		StartCoroutine(WaitForAudioToFinish());
	}
	
	public void Update() {
		// In the Windows player, the skip keys are ignored for the first two seconds of the scene.
		if (Application.platform == RuntimePlatform.WindowsPlayer) {
			timer += UnityEngine.Time.deltaTime;
			if (timer > 2.0f) {
				if (Input.GetKeyUp ("mouse 0"))
			      Application.LoadLevel (levelToLoad);
     		  if (Input.GetKeyUp ("enter"))
			      Application.LoadLevel (levelToLoad);
			    if (Input.GetKeyUp ("return"))
			      Application.LoadLevel (levelToLoad);
			    if (Input.GetKeyUp ("escape"))
			      Application.LoadLevel (levelToLoad);
			}
		} else {
			if (Input.GetKeyUp ("mouse 0"))
		      Application.LoadLevel (levelToLoad);
 		  if (Input.GetKeyUp ("enter"))
		      Application.LoadLevel (levelToLoad);
		    if (Input.GetKeyUp ("return"))
		      Application.LoadLevel (levelToLoad);
		    if (Input.GetKeyUp ("escape"))
		      Application.LoadLevel (levelToLoad);
		}
	}
	
	public IEnumerator WaitForAudioToFinish () {
		// Restarts the audio whenever it stops while the movie is still playing.
		while (((MovieTexture)video.texture).isPlaying) {
			if (!transform.audio.isPlaying)
				transform.audio.Play ();
			yield return null;
		}
		
		yield return new WaitForSeconds (this.levelLoadDelay);
		
		// Time to play the menu
		Application.LoadLevel (levelToLoad);
	}
}

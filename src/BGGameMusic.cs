/*
 * Wraps the background-music AudioSource behind a static instance set in Awake, which also applies
 * the saved volume levels.
 */
using UnityEngine;

public class BGGameMusic : MonoBehaviour {

	public AudioSource bg;
	public static BGGameMusic instance;
	// Use this for initialization
	void Awake () {
		BGGameMusic.instance = this;
		// Music ignores AudioListener.volume, so the sound setting on the next lines scales only
		// the other audio.
		bg.ignoreListenerVolume = true;
		bg.volume = UserData.instance.Music;
		AudioListener.volume = UserData.instance.Sound;
	}

	public void Play()
	{
		bg.Play ();
	}

	public void SetVolumn(float vol)
	{
		bg.volume = vol;
	}

	public void Pause()
	{
		bg.Pause ();
	}

	public void Resume()
	{
		bg.Play ();
	}
}

/*
 * Plays menu music: Awake stores the instance and applies the saved music and sound volumes, then
 * Start plays it.
 */
using UnityEngine;

public class BGMenuMusic : MonoBehaviour {

	public AudioSource bg;
	public static BGMenuMusic instance;
	// Use this for initialization
	void Awake () {
		BGMenuMusic.instance = this;
		bg.ignoreListenerVolume = true;
		bg.volume = UserData.instance.Music;
		AudioListener.volume = UserData.instance.Sound;
	}

	void Start () {
		bg.Play ();
	}

	public void SetVolumn(float vol)
	{
		bg.volume = vol;
	}
}

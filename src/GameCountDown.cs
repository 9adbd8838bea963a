/*
 * Starts a match. Start enables the camera's listener and the joystick and picks the pause button
 * for the joystick side. For an online game already playing it starts at once; otherwise it runs a
 * 3-2-1 countdown with sounds. UpdateGameData then copies score, opponent count and hearts into
 * the HUD, unpauses Tank3D, shows the pause button, starts the music and shows the player's
 * shield.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class GameCountDown : MonoBehaviour {

	public Text countDownText;
	public AudioSource three;
	public AudioSource two;
	public AudioSource one;
	private GameObject pauseButton;
	public GameObject pauseButton1;
	public GameObject pauseButton2;

	void Awake()
	{
		// Reset in Awake so firing timers left over from an earlier match are cleared before
		// Start.
		Tank3D.myCannonFiringTime = 0;
		Tank3D.myCannonFiringTimeTarget = 0;
	}

	// Use this for initialization
	void Start () {
		SmoothFollowCam.instance.auListener.enabled = true;
		JoystickController.instance.joystick.enabled = true;
		countDownText.text = string.Empty;

		Tank3D.isVibrate = UserData.instance.IsVibrated;

		if (UserData.instance.JoystickLeft) 
		{
			pauseButton = pauseButton2;	
		} 
		else 
		{
			pauseButton =  pauseButton1;	
		}

		pauseButton.SetActive (false);

		if (TankOnline.instance != null && TankOnline.instance.status == ConnectStatus.OnPlaying) 
		{
			UpdateGameData ();
		} else 
		{
			this.StartCoroutine (CountDown ());
		}
	}

	IEnumerator CountDown()
	{
		((MyTank)Tank3D.myTank).shield.gameObject.SetActive (true);
			
		yield return new WaitForSeconds (0.5f);

		countDownText.text = "3";
		three.Play ();
		yield return new WaitForSeconds (1f);
		countDownText.text = "2";
		two.Play ();
		yield return new WaitForSeconds (1f);
		countDownText.text = "1";
		one.Play ();
		yield return new WaitForSeconds (1f);
		UpdateGameData ();
	}

	private void UpdateGameData()
	{
		HUDController.instance.ScoreAll = Tank3D.GetScoreByOppTank ();
		HUDController.instance.NumberOfOppTank = Tank3D.oppTank.Count;

		// The heart total is parsed from the HUD's text, so that text must be a plain integer or
		// int.Parse throws.
		HUDController.instance.HeartAll = int.Parse (HUDController.instance.heart.text);

		Tank3D.isPause = false;
		pauseButton.SetActive (true);
		countDownText.gameObject.SetActive (false);

		BGGameMusic.instance.Play ();
		((MyTank)Tank3D.myTank).ShowShield (1f);
	}
}

/*
 * Options and pause dialog shared by menu and game scenes. Each time it is enabled, it loads the
 * saved settings into its controls and adapts its title and buttons to the loaded scene. Its
 * handlers write changes back to UserData and apply them at once. In game scenes it also disables
 * the joystick, and in the game scene itself it pauses the music; OnOK restores both.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class PauseDialog : BaseDialog {
	public Text title;
	public Slider music;
	public Slider sound;
	public Toggle vibrate;
	public Toggle leftJoystick;
	public Toggle rightJoystick;
	public GameObject menuButton;
	public GameObject vibrateObject;
	public GameObject joyObject;
	public GameObject helpOpject;
	public GameObject logoutButton;
	void OnEnable() {
		music.value = UserData.instance.Music;
		sound.value = UserData.instance.Sound;
		vibrate.isOn = UserData.instance.IsVibrated;
		if(UserData.instance.JoystickLeft){
			leftJoystick.isOn = true;
			rightJoystick.isOn = false;
		} else
		{
			leftJoystick.isOn = false;
			rightJoystick.isOn = true;
		}

		// Scenes that match neither group keep the title and menu button as they were.
		if(Application.loadedLevelName == "menu" || Application.loadedLevelName == "shop" || Application.loadedLevelName == "main"){
			menuButton.SetActive(false);
			title.GetComponent<Localization>().key = "options";
			title.text = LanguageManager.instance.langResource["options"][LanguageManager.instance.CurrentLanguage].Value;
		} else if(Application.loadedLevelName == "game" || Application.loadedLevelName.Contains("online")){
			if(Application.loadedLevelName == "game")
				BGGameMusic.instance.Pause();
			JoystickController.instance.joystick.enabled = false;
			title.GetComponent<Localization>().key = "pause";
			title.text = LanguageManager.instance.langResource["pause"][LanguageManager.instance.CurrentLanguage].Value;
		}

		if (Application.platform == RuntimePlatform.OSXPlayer) {
			vibrateObject.SetActive(false);
			joyObject.SetActive(false);
			helpOpject.SetActive(true);
		}

		if (FBManager.instance.IsLogin()) {
			logoutButton.SetActive(true);
		} else {
			logoutButton.SetActive(false);
		}
	}

	public void OnOK () {
		// Resumes play by restoring the time scale, pause flag, joystick and music. This test
		// needs "online_", so a scene name that contains "online" alone goes to the last branch.
		if(Application.loadedLevelName == "game" || Application.loadedLevelName.Contains("online_")){
			gameObject.SetActive (false);
			Time.timeScale = 1;
			Tank3D.isPause = false;
			JoystickController.instance.joystick.enabled = true;
			BGGameMusic.instance.Resume();
		} else if(Application.loadedLevelName == "main"){
			HUDRoom.instance.OnBackButton();
		} else {
			HUDMenuController.instance.OnBackButton();
		}
	}

	public void OnMenu () {
		// The time scale is reset first so a paused value does not carry into the next scene.
		Time.timeScale = 1;
		if(Application.loadedLevelName.Contains("online")){
			SceneManager.instance.LoadScene(SceneName.main);
		} else {
			SceneManager.instance.LoadScene(SceneName.menu);
		}
	}

	public void OnMusicChange(float val) {
		UserData.instance.Music = val;
		// The shop scene matches neither branch, so there the value is only saved.
		if(Application.loadedLevelName == "game" || Application.loadedLevelName.Contains("online")){
			BGGameMusic.instance.SetVolumn(val);
		} else if(Application.loadedLevelName == "menu" || Application.loadedLevelName == "main"){
			BGMenuMusic.instance.SetVolumn(val);
		}
	}

	public void OnSoundChange(float val) {
		UserData.instance.Sound = val;
		// AudioListener.volume scales all audio output, so the setting takes effect at once.
		AudioListener.volume = sound.value;
	}

	public void OnVibrateChange(bool isOn) {
		UserData.instance.IsVibrated = isOn;
		Tank3D.isVibrate = isOn;
	}
	
	/// <summary>
	/// Only the toggle being switched on acts, so a side switch runs the work once. Without a
	/// JoystickController only the preference is saved. The pause button moves to the side opposite
	/// the joystick.
	/// </summary>
	public void OnControlLeft(bool e) {
		if(e){
			UserData.instance.JoystickLeft = true;
			if(JoystickController.instance != null){
				JoystickController.instance.SetLeftJoystick();
				HUDController.instance.ShowRighPauseButton();
			}
		}
	}
	
	public void OnControlRight(bool e) {
		if(e){
			UserData.instance.JoystickLeft = false;
			if(JoystickController.instance != null){
				JoystickController.instance.SetRightJoystick();
				HUDController.instance.ShowLeftPauseButton();
			}
		}
	}

	public void OnLogout() {
		FBManager.instance.Logout ();
		logoutButton.SetActive(false);
	}
}

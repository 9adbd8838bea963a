/*
 * Runs the main menu HUD: button handlers open dialogs, load other scenes, open store pages and
 * keep the gold text current. Opened dialogs move through two stacks, with the visible one in
 * stack and the ones it replaced in stackPrevious. Each Back press, from the button or Escape,
 * closes the current dialog and restores the one before it. After every change CheckForBackButton
 * fades the back button and home buttons in or out, using coroutines that share the fadedIn map.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class HUDMenuController : MonoBehaviour {
	/// <summary>
	/// Set in Awake. Other scripts, such as LanguageButton in its Start, reach the controller
	/// through instance.
	/// </summary>
	public static HUDMenuController _instance;
	public GameObject backButton;
	public GameObject infoDialog;
	public GameObject exitGameScreen;
	public BaseDialog shopDialog;
	public BaseDialog selectMissionDialog;
	public BaseDialog selectLevelDialog;
	public BaseDialog optionDialog;
	public BaseDialog buyGoldDialog;
	public Text goldBar;
	public GameObject homeButtonField;
	public TankMsgDialog msgDialog;
	public EnterNameDialog enterNameDialog;
	public LanguageDialog languageDialog;
	public RateDialog rateDialog;
	/// <summary>
	/// Holds the visible dialog. Every path here pops before it pushes, so it never holds more than
	/// one dialog.
	/// </summary>
	Stack<BaseDialog> stack = new Stack<BaseDialog>();
	Stack<BaseDialog> stackPrevious = new Stack<BaseDialog>();
	/// <summary>
	/// Whether the last fade started on an object was a fade in; an earlier fade of the other way
	/// stops, so it cannot undo the later one.
	/// </summary>
	Dictionary<GameObject, bool> fadedIn = new Dictionary<GameObject, bool>();

	public static HUDMenuController instance {
		get {
			return _instance;
		}
	}
	
	void Awake ()
	{
		_instance = this;
		TankMsgDialog.instance = msgDialog;
		TankMsgDialog.instance.gameObject.SetActive (true);
	}
	
	// Use this for initialization
	void Start () {
		AnalysticManager.instance.SendScreenHit("menu");
		UpdateGoldBar ();
		StartCoroutine (_FadeOutUI (backButton));
		StartCoroutine (_WaitToCheckCommand ());
		
		// The prompt is skipped on the first launch: isFirst defaults to 1 and is set to 0 just
		// below. It can show from the second launch on, unless neverRating is nonzero.
		if (PlayerPrefs.GetInt ("neverRating", 0) == 0 && PlayerPrefs.GetInt ("isFirst", 1) == 0 && rateDialog != null) {
			rateDialog.callback = delegate() {
			};
			rateDialog.gameObject.SetActive(true);
		}
		PlayerPrefs.SetInt ("isFirst", 0);
	}
	
	void Update() {
		if (Input.GetKeyUp (KeyCode.Escape)) {
			OnBackButton();
		}
	}
	
	public void OnBackButton() {
		// Example: Play, then a mission, gives stack [level] and stackPrevious [mission]. Back
		// closes level, keeps the back button because history is not empty, and restores mission.
		// A second Back empties both stacks, so the home buttons fade back in.
		if (stack.Count > 0) {
			BaseDialog dialog = stack.Pop();
			if (dialog != null) {
				dialog.PopOutScene();
				CheckForBackButton();
			}
		} else {
			// With no dialog open the history is empty too, so Back only toggles the exit screen.
			if (exitGameScreen != null) {
				if(exitGameScreen.activeSelf){
					exitGameScreen.SetActive(false);
				} else {
					exitGameScreen.SetActive(true);
				}
			}
		}
		
		if (stackPrevious.Count > 0) {	
			BaseDialog dialog = stackPrevious.Pop();
			dialog.PushOnScene ();
			stack.Push(dialog);
		}
	}
	
	public void OnBuyGoldButton() {
		// Opening a dialog that is already showing does nothing. Only the visible stack is
		// checked, so a dialog parked in history can be opened again and then sit in both stacks.
		if (stack.Contains (buyGoldDialog))
			return;
			
		HandlePreviousDialog ();
		
		buyGoldDialog.PushOnScene ();
		stack.Push (buyGoldDialog);
		
		CheckForBackButton ();
	}
	
	public void OnOptionButton(){
		if (stack.Contains(optionDialog))
			return;
			
		HandlePreviousDialog ();
		
		optionDialog.PushOnScene();
		stack.Push(optionDialog);
		
		CheckForBackButton ();
	}
	
	/// <summary>
	/// The language and info dialogs are only activated and never go on the stack, so Back does not
	/// close them.
	/// </summary>
	public void OnLanguageButton(){
		languageDialog.gameObject.SetActive (true);
	}
	
	public void OnPlayButton() {
		if (stack.Contains (selectMissionDialog))
			return;

		StartCoroutine (_FadeOutUI (homeButtonField));
		HandlePreviousDialog ();
		
		selectMissionDialog.PushOnScene ();
		stack.Push (selectMissionDialog);
		
		CheckForBackButton ();
	}
	
	public void OnMultiplayer() {		
		if (VersionManager.instance.hasNewVersion) {
			TankMsgDialog.instance.SetMessage(LanguageManager.instance.GetStringByKey("update_new_version")).SetTitle(LanguageManager.instance.GetStringByKey("message")).SetOnOKListener(delegate(TankMsgDialog dialog){
				if(Application.platform == RuntimePlatform.Android){
					Application.OpenURL("https://play.google.com/store/apps/details?id=com.dorrinex.tankamazing");
				} else if(Application.platform == RuntimePlatform.IPhonePlayer){
					Application.OpenURL("https://itunes.apple.com/np/app/tank-amazing-3d/id1062155160?mt=8");
				} else if(Application.platform == RuntimePlatform.OSXPlayer){
					Application.OpenURL("https://itunes.apple.com/app/tank-amazing-3d/id1074181186");
				}
			}).SetOnCancelListener(delegate(TankMsgDialog dialog) {
				dialog.Hide();
			}).Show();
		} else {
			// A missing tankname key reads as empty. A player without a saved name must enter one
			// before the multiplayer scene loads.
			if(UnityEngine.PlayerPrefs.GetString("tankname", string.Empty) == string.Empty){
				enterNameDialog.OKCallback = delegate(){
					enterNameDialog.gameObject.SetActive(false);
					SceneManager.instance.LoadScene(SceneName.main);
				};
				enterNameDialog.gameObject.SetActive(true);
			} else {
				SceneManager.instance.LoadScene(SceneName.main);
			}
		}
	}
	
	private void Connect() {
		TankMsgDialog.instance.SetMessage(LanguageManager.instance.GetStringByKey("connecting_to_server")).SetTitle (LanguageManager.instance.GetStringByKey("message")).Show ();
		TankNetworkManager.instance.ConnectToserver (true);
	}
	
	public void OnUpgradeButton() {
		SceneManager.instance.LoadScene (SceneName.shop);
	}
	
	public void OnFBLoginButton(){
		// Each friend reported earns 5 gold, so 3 friends add 15. An amount of zero or less
		// changes nothing.
		FBManager.instance.RequestFriends (delegate(int amount) {
			if(amount > 0){
				UserData.instance.GoldBar += amount * 5;
				UpdateGoldBar();
			}
		});
	}
	
	public void OnRateusButton() {
		AnalysticManager.instance.SendEventHit (AnalysticCategory.Etc, "Rate us click", "rate us");

		if (Application.platform == RuntimePlatform.Android) {
					Application.OpenURL (AppStore.GooglePlayLink);
		} else if (Application.platform == RuntimePlatform.IPhonePlayer) {
					Application.OpenURL (AppStore.AppStoreLink);
		} else if (Application.platform == RuntimePlatform.OSXPlayer) {
					Application.OpenURL (AppStore.MacAppStoreLink);
		} else {
			Debug.Log("Go to Appstore");
		}
	}
	
	public void OnRankingButton() {
		RankingManager.instance.ShowLeaderBoard();
	}
	
	public void OnShowMissonLevel(MissionType type) {
		if (stack.Contains (selectLevelDialog))
			return;
		
		// selectLevelDialog must hold a SelectLevelDialog or the casts below throw. Its levels are
		// rebuilt for the chosen mission before it shows.
		UserData.instance.LastMission = type.ToString();
		((SelectLevelDialog)selectLevelDialog).missionType = type;
		((SelectLevelDialog)selectLevelDialog).UpdateLevel ();
		HandlePreviousDialog ();
		
		selectLevelDialog.PushOnScene ();
		stack.Push (selectLevelDialog);
		
		CheckForBackButton ();
	}

	public void OnShowShop() {
		// Unlike the other dialogs, the shop is also refused while it is parked in history, so it
		// never appears twice across the stacks.
		if (stack.Contains (shopDialog) || stackPrevious.Contains (shopDialog))
			return;
		
		HandlePreviousDialog ();
		
		shopDialog.PushOnScene ();
		stack.Push (shopDialog);
		
		CheckForBackButton ();
	}
	
	public void OnBestTanker() {
	}
	
	/// <summary>
	/// Parks the visible dialog in history so Back can restore it. Called before each new dialog is
	/// pushed.
	/// </summary>
	private void HandlePreviousDialog() {
		if (stack.Count > 0) {	
			BaseDialog popDialog = stack.Pop ();	
			popDialog.PopOutScene ();
			stackPrevious.Push (popDialog);
		}
	}
	
	private void CheckForBackButton() {
		if (stack.Count == 0 && stackPrevious.Count == 0) {
			StartCoroutine (_FadeOutUI (backButton));
			StartCoroutine(_FadeInUI(homeButtonField));
		} else {
			StartCoroutine (_FadeInUI (backButton));
		}
	}
	
	/// <summary>
	/// Lowers alpha by 0.04 per step on the object's Image and on the Images and Texts in it and
	/// its active children, then deactivates it. From 1, alpha reaches zero after about 25 steps.
	/// Each wait lasts at least one frame, so the fade spans about 25 frames.
	/// </summary>
	IEnumerator _FadeOutUI (GameObject btnField) {
		if (btnField == null)
			yield break;
			
		float alpha = 1f;
		Image imgThis;
		imgThis = btnField.GetComponent<Image> ();
		fadedIn[btnField] = false;
		
		while (true) {
			yield return new WaitForSeconds (0.001f);
			if (fadedIn[btnField])
				yield break;
			
			alpha -= 0.04f;

			if (alpha <= 0) {
				break;
			}

			if (imgThis != null) {
				imgThis.color = new Color(imgThis.color.r, imgThis.color.g, imgThis.color.b, alpha);
			}
			
			Image[] imgs = btnField.GetComponentsInChildren<Image>();
			foreach (Image img in imgs) {
				img.color = new Color(img.color.r, img.color.g, img.color.b, alpha);
			}
			
			Text[] txts = btnField.GetComponentsInChildren<Text>();
			foreach (Text txt in txts) {
				txt.color = new Color(txt.color.r, txt.color.g, txt.color.b, alpha);
			}
		}
		
		btnField.SetActive (false);
	}
	
	/// <summary>
	/// Activates the object first so it renders, then raises alpha by 0.04 per step, clamped at 1.
	/// The first write comes after the first wait, so for that moment the object shows whatever
	/// alpha its graphics last had.
	/// </summary>
	IEnumerator _FadeInUI (GameObject btnField) {
		if (btnField == null)
			yield break;
			
		btnField.SetActive (true);
		
		float alpha = 0f;
		Image imgThis;
		imgThis = btnField.GetComponent<Image> ();
		fadedIn[btnField] = true;
		
		while (true) {
			yield return new WaitForSeconds (0.001f);
			if (!fadedIn[btnField])
				yield break;
			
			alpha += 0.04f;

			if (alpha >= 1) {
				alpha = 1;
			}

			if (imgThis != null) {
				imgThis.color = new Color(imgThis.color.r, imgThis.color.g, imgThis.color.b, alpha);
			}
			
			Image[] imgs = btnField.GetComponentsInChildren<Image>();
			foreach (Image img in imgs) {
				img.color = new Color(img.color.r, img.color.g, img.color.b, alpha);
			}
			
			Text[] txts = btnField.GetComponentsInChildren<Text>();
			foreach (Text txt in txts) {
				txt.color = new Color(txt.color.r, txt.color.g, txt.color.b, alpha);
			}
			
			if (alpha >= 1) {
				break;
			}
		}
	}
	
	public void UpdateGoldBar() {
		// "#,##0" adds group separators and keeps at least one digit: 1234567 becomes 1,234,567
		// under an English culture, and 0 stays 0.
		goldBar.text = UserData.instance.GoldBar.ToString("#,##0");
	}
	
	private IEnumerator _WaitToCheckCommand() {
		// After half a second, a pending Tank3D command opens mission selection as if Play were
		// pressed.
		yield return new WaitForSeconds(0.5f);
		if (!string.IsNullOrEmpty(Tank3D.currentCommand))
			OnPlayButton ();
		else
			yield break;
	}

	public void OnFBButton() {
		Application.OpenURL("https://www.facebook.com/ExampleStudioPage");
	}
	
	public void OnInfoButton() {
		infoDialog.SetActive (true);
	}
}

/*
 * Sets a 200 fps target, disables screen sleep and asks SceneManager to load the menu. It keeps
 * this object across scene loads, then initializes billing, game services, analytics and ads in
 * that order.
 */
using UnityEngine;

public class GameIniter : MonoBehaviour {

	// Use this for initialization
	void Start () 
	{
		Application.targetFrameRate = 200;

		Screen.sleepTimeout = SleepTimeout.NeverSleep;

		SceneManager.instance.LoadScene (SceneName.menu);

		DontDestroyOnLoad (this.gameObject);

		BillingManager.instance.InitBilling ();
		GameServiceManager.instance.InitGameService ();
		AnalysticManager.instance.InitTracking ();

		AdController.instance.InitAd ();
	}
}

/*
 * Info and exit dialog. Enabling it logs an analytics event, and its buttons hide it, quit the
 * application, or open a page of other games on Android or macOS; other platforms open nothing.
 */
using UnityEngine;

public class InfoDialog : MonoBehaviour {

	void OnEnable() {
		AnalysticManager.instance.SendEventHit (AnalysticCategory.Dialog, "Info/Exit dialog", "Info/Exit dialog");
	}
	
	public void OnBack(){
		gameObject.SetActive (false);
	}
	
	public void ExitGame(){
		Application.Quit ();
	}

	public void MoreGames(){
		AnalysticManager.instance.SendEventHit (AnalysticCategory.Etc, "Open More Games", "Open More Games");

		if (Application.platform == RuntimePlatform.Android) {
					Application.OpenURL ("https://play.google.com/store/apps/dev?id=0000000000000000000");
		} else if (Application.platform == RuntimePlatform.OSXPlayer) {
					Application.OpenURL ("https://itunes.apple.com/us/developer/example-developer/id000000000");
		}
	}
}

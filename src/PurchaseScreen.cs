/*
 * Cover shown while a purchase is pending. OnEnable resets it to the loading message with every
 * success panel hidden. ShowSuccess swaps the message for the bought pack's panel, and a coroutine
 * hides the cover 1.5 seconds later.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class PurchaseScreen : MonoBehaviour {
	public LoadingEffect msgEffect;
	public GameObject noAd;
	public GameObject pack200;
	public GameObject pack500;
	public GameObject pack1500;
	public GameObject pack7000;
	public GameObject pack20000;
	
	public void ShowScreen() {
		gameObject.SetActive (true);
	}
	
	public void HideScreen() {
		gameObject.SetActive (false);
	}
	
	public void UpdateMsg(string msg) {
		msgEffect.StopEffect ();
		msgEffect.text.text = msg;
	}

	public void ShowSuccess(PackageType pack) {
		// A package without a panel, such as Free, leaves the message showing but still starts the
		// hide timer.
		switch (pack) {
		case PackageType.NoAd:
			msgEffect.gameObject.SetActive(false);
			noAd.SetActive (true);
			break;
		case PackageType.GoldBar200:
			msgEffect.gameObject.SetActive(false);
			pack200.SetActive (true);
			break;
		case PackageType.GoldBar500:
			msgEffect.gameObject.SetActive(false);
			pack500.SetActive (true);
			break;
		case PackageType.GoldBar1500:
			msgEffect.gameObject.SetActive(false);
			pack1500.SetActive (true);
			break;
		case PackageType.GoldBar7000:
			msgEffect.gameObject.SetActive(false);
			pack7000.SetActive (true);
			break;
		case PackageType.GoldBar20000:
			msgEffect.gameObject.SetActive(false);
			pack20000.SetActive (true);
			break;
		default:
			break;
		}
		
		StartCoroutine (_WaitToHide());
	}
	
	IEnumerator _WaitToHide() {
		// Deactivating the GameObject stops this coroutine, so hiding early cancels the timer.
		// Each ShowSuccess call starts a timer of its own.
		yield return new WaitForSeconds(1.5f);
		HideScreen ();
	}
	
	/// <summary>
	/// Runs only on the switch from inactive to active, so calling ShowScreen on a cover that is
	/// already visible leaves its panels as they are.
	/// </summary>
	void OnEnable() {
		msgEffect.gameObject.SetActive(true);
		noAd.SetActive (false);
		pack200.SetActive (false);
		pack500.SetActive (false);
		pack1500.SetActive (false);
		pack7000.SetActive (false);
		pack20000.SetActive (false);
	}
}

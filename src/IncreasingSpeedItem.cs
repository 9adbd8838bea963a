/*
 * One-time speed upgrade. The button shows the bought or unbought panel from
 * UserData.instance.IsHighSpeed, and OnBuy charges 30 gold bars and sets that flag.
 */
using UnityEngine;

public class IncreasingSpeedItem : MonoBehaviour {
	public GameObject unbuy;
	public GameObject bought;

	void OnEnable () {
		UpdateButton();
	}

	void UpdateButton() {
		unbuy.SetActive (false);
		bought.SetActive (false);
		
		if(UserData.instance.IsHighSpeed) {
			bought.SetActive (true);
		} else {
			unbuy.SetActive (true);
		}
	}

	public void OnBuy() {
		if(bought.activeSelf) {
			// da mua roi
			return ;
		}
		
		int bar = UserData.instance.GoldBar;
		// 30 bars or more buys it; fewer opens the gold offer and changes nothing.
		if(bar < 30) {
			HUDMenuController.instance.OnBuyGoldButton();
			
			return ;
		}
		
		UserData.instance.IsHighSpeed = true;
		UserData.instance.GoldBar = bar - 30;
		HUDMenuController.instance.UpdateGoldBar();
		
		UpdateButton();
		
		AnalysticManager.instance.SendEventHit (AnalysticCategory.BuyCannon, "Increase Speed", "buycannon");
	}
}

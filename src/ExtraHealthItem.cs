/*
 * One-time extra-health upgrade. The button shows the bought or unbought panel from
 * UserData.instance.IsExtraHealth, and OnBuy charges 21 gold bars and sets that flag.
 */
using UnityEngine;

public class ExtraHealthItem : MonoBehaviour {
	public GameObject unbuy;
	public GameObject bought;

	void OnEnable () {
		UpdateButton();
	}

	void UpdateButton() {
		unbuy.SetActive (false);
		bought.SetActive (false);
		
		if(UserData.instance.IsExtraHealth) {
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
		// 21 bars or more buys it; fewer opens the gold offer and changes nothing.
		if(bar < 21) {
			HUDMenuController.instance.OnBuyGoldButton();
			
			return ;
		}
		
		UserData.instance.IsExtraHealth = true;
		UserData.instance.GoldBar = bar - 21;
		HUDMenuController.instance.UpdateGoldBar();
		
		UpdateButton();
		
		AnalysticManager.instance.SendEventHit (AnalysticCategory.BuyCannon, "Extra health", "buycannon");
	}
}

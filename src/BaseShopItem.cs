/*
 * Base for shop cards that sell ammo packs. On enable it shows a locked or unlocked panel based on
 * mission progress. BuyCannon charges gold bars and then runs a subclass callback that grants the
 * item.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public abstract class BaseShopItem : MonoBehaviour {
	public Text yourValue;
	public int unlockAtLevel = 1;
	public MissionType unlockAtMission;
	public GameObject locked;
	public GameObject unlocked;
	public Text requiredText;

	protected void OnEnable () {
		// kiem tra unlock
		bool isLocked = false;
		// Locked when the mission has no completed-level entries, or fewer entries than
		// unlockAtLevel. For example, unlockAtLevel 3 with 2 entries stays locked.
		MissionCompletedData data = UserData.instance.GetMissionData(unlockAtMission);
		if(data.data == null || data.data.Length == 0) {
			isLocked = true;
		}

		if(data.data != null && data.data.Length < unlockAtLevel) {
			isLocked = true;
		}

		if(isLocked) {
			locked.SetActive(true);
			unlocked.SetActive(false);
			
			// The key is the mission name with underscores removed and lowercased, plus
			// "_level_x"; unlockAtLevel fills its {0}.
			string level = LanguageManager.instance.GetStringByKey(unlockAtMission.ToString().Replace("_", string.Empty).ToLower() + "_level_x");
			requiredText.text = string.Format(level, unlockAtLevel.ToString());
		} else {
			locked.SetActive(false);
			unlocked.SetActive(true);
		}
	}

	#region IPurchaseableItem implementation

	public virtual void OnBuyPackage1() {

	}
	
	public virtual void OnBuyPackage2() {
		
	}
	
	public virtual void OnBuyPackage3() {
		
	}

	protected void BuyCannon(int price, Action updateCannon) {
		int bar = UserData.instance.GoldBar;
		// Equal gold is enough: 20 bars pays a price of 20 and leaves 0. Too little gold opens the
		// gold offer and the callback never runs.
		if(bar < price) {
			HUDMenuController.instance.OnBuyGoldButton();
			
			return;
		}
		
		UserData.instance.GoldBar = bar - price;
		HUDMenuController.instance.UpdateGoldBar();
		updateCannon ();
	}
	#endregion
}

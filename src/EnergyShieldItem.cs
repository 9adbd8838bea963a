/*
 * Shop card for the energy shield, which sells a duration in seconds rather than a stack. Each
 * package sets the stored seconds to 5, 8 or 12 for 30, 40 or 50 gold bars, but only when the
 * current value is lower. It charges gold itself instead of going through BuyCannon.
 */
using UnityEngine;

public class EnergyShieldItem : BaseShopItem {

	/// <summary>
	/// Does not call base.OnEnable, so only the seconds label is refreshed. A value of 0 uses the
	/// plain key; any other value uses the plural one.
	/// </summary>
	void OnEnable () {
		int amount = UserData.instance.EnergyShieldSecond;
		if(amount == 0) {
			yourValue.text = string.Format(LanguageManager.instance.GetStringByKey("energy_shield_amount"), 0);
		} else {
			yourValue.text = string.Format(LanguageManager.instance.GetStringByKey("energy_shield_amount_rich"), amount);
		}
	}

	#region IPurchaseableItem implementation
	public override void OnBuyPackage1 () {
		// The seconds are replaced, not added. Holding 8 and buying this 5-second pack does
		// nothing and charges nothing, while holding 3 sets the value to 5 and takes 30 bars.
		if(UserData.instance.EnergyShieldSecond < 5) {
			int bar = UserData.instance.GoldBar;
			if(bar < 30) {
				HUDMenuController.instance.OnBuyGoldButton();
				
				return;
			}
			
			UserData.instance.EnergyShieldSecond = 5;
			UserData.instance.GoldBar = bar - 30;
			yourValue.text = string.Format(LanguageManager.instance.GetStringByKey("energy_shield_amount_rich"), 5);
			HUDMenuController.instance.UpdateGoldBar();
			
			AnalysticManager.instance.SendEventHit (AnalysticCategory.BuyCannon, "Shield 5", "buycannon");
		}
	}
	
	public override void OnBuyPackage2 () {
		if(UserData.instance.EnergyShieldSecond < 8) {
			int bar = UserData.instance.GoldBar;
			if(bar < 40) {
				HUDMenuController.instance.OnBuyGoldButton();
				
				return;
			}
			
			UserData.instance.EnergyShieldSecond = 8;
			UserData.instance.GoldBar = bar - 40;
			yourValue.text = string.Format(LanguageManager.instance.GetStringByKey("energy_shield_amount_rich"), 8);
			HUDMenuController.instance.UpdateGoldBar();
			
			AnalysticManager.instance.SendEventHit (AnalysticCategory.BuyCannon, "Shield 8 ", "buycannon");
		}
	}
	
	public override void OnBuyPackage3 () {
		if(UserData.instance.EnergyShieldSecond < 12) {
			int bar = UserData.instance.GoldBar;
			if(bar < 50) {
				HUDMenuController.instance.OnBuyGoldButton();
				
				return;
			}
			
			UserData.instance.EnergyShieldSecond = 12;
			UserData.instance.GoldBar = bar - 50;
			yourValue.text = string.Format(LanguageManager.instance.GetStringByKey("energy_shield_amount_rich"), 12);
			HUDMenuController.instance.UpdateGoldBar();
			
			AnalysticManager.instance.SendEventHit (AnalysticCategory.BuyCannon, "Shield 12 ", "buycannon");
		}
	}
	#endregion
}

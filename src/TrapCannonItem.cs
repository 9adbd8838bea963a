/*
 * Shop card for trap cannon ammo. It shows the owned count and sells packs of 10, 20 or 30 through
 * BuyCannon, then updates the label and logs an analytics event.
 */
using UnityEngine;

public class TrapCannonItem : BaseShopItem {
	void OnEnable () {
		// Runs the base lock check before writing the count label.
		base.OnEnable ();

		string v = " bullet";
		string str = string.Empty;
		int amount = UserData.instance.TrapCannon;
		// Counts above 1 use the plural text; 0 and 1 use the singular text.
		if(amount > 1) {
			str = "you_have_bullet_rich";
		} else {
			str = "you_have_bullet";
		}
		
		v = string.Format(LanguageManager.instance.GetStringByKey(str), amount);
		
		yourValue.text = v;
	}

	#region IPurchaseableItem implementation
	public override void OnBuyPackage1 () {
		int price = 50;
		int pack = 10;
		// Pack 1 costs 50 bars for 10 bullets. With 60 bars and 3 bullets, the result is 10 bars
		// and 13 bullets.
		BuyCannon (price, () => {
			UserData.instance.TrapCannon += pack;
			// Uses the plural key because the count is now at least 10.
			yourValue.text = string.Format(LanguageManager.instance.GetStringByKey("you_have_bullet_rich"), UserData.instance.TrapCannon);
			
			AnalysticManager.instance.SendEventHit (AnalysticCategory.BuyCannon, "Trap " + pack + ", price " + price, "buycannon");
		});
	}
	
	public override void OnBuyPackage2 () {
		int price = 90;
		int pack = 20;
		BuyCannon (price, () => {
			UserData.instance.TrapCannon += pack;
			yourValue.text = string.Format(LanguageManager.instance.GetStringByKey("you_have_bullet_rich"), UserData.instance.TrapCannon);
			
			AnalysticManager.instance.SendEventHit (AnalysticCategory.BuyCannon, "Trap " + pack + ", price " + price, "buycannon");
		});
	}
	
	public override void OnBuyPackage3 () {
		int price = 130;
		int pack = 30;
		BuyCannon (price, () => {
			UserData.instance.TrapCannon += pack;
			yourValue.text = string.Format(LanguageManager.instance.GetStringByKey("you_have_bullet_rich"), UserData.instance.TrapCannon);
			
			AnalysticManager.instance.SendEventHit (AnalysticCategory.BuyCannon, "Trap " + pack + ", price " + price, "buycannon");
		});
	}
	#endregion
}

/*
 * Shop card for laser cannon ammo. It shows the owned count and sells packs of 15, 30 or 45
 * through BuyCannon, then updates the label and logs an analytics event.
 */
using UnityEngine;

public class LaserCannonItem : BaseShopItem {
	void OnEnable () {
		// Runs the base lock check before writing the count label.
		base.OnEnable ();

		string v = " bullet";
		string str = string.Empty;
		int amount = UserData.instance.LaserCannon;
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
		int price = 70;
		int pack = 15;
		// Pack 1 costs 70 bars for 15 bullets. With 80 bars and 0 bullets, the result is 10 bars
		// and 15 bullets.
		BuyCannon (price, () => {
			UserData.instance.LaserCannon += pack;
			// Uses the plural key because the count is now at least 15.
			yourValue.text = string.Format(LanguageManager.instance.GetStringByKey("you_have_bullet_rich"), UserData.instance.LaserCannon);
			
			AnalysticManager.instance.SendEventHit (AnalysticCategory.BuyCannon, "Laser " + pack + ", price " + price, "buycannon");
		});
	}
	
	public override void OnBuyPackage2 () {
		int price = 135;
		int pack = 30;
		BuyCannon (price, () => {
			UserData.instance.LaserCannon += pack;
			yourValue.text = string.Format(LanguageManager.instance.GetStringByKey("you_have_bullet_rich"), UserData.instance.LaserCannon);
			
			AnalysticManager.instance.SendEventHit (AnalysticCategory.BuyCannon, "Laser " + pack + ", price " + price, "buycannon");
		});
	}
	
	public override void OnBuyPackage3 () {
		int price = 200;
		int pack = 45;
		BuyCannon (price, () => {
			UserData.instance.LaserCannon += pack;
			yourValue.text = string.Format(LanguageManager.instance.GetStringByKey("you_have_bullet_rich"), UserData.instance.LaserCannon);
			
			AnalysticManager.instance.SendEventHit (AnalysticCategory.BuyCannon, "Laser " + pack + ", price " + price, "buycannon");
		});
	}
	#endregion
}

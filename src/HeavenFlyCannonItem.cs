/*
 * Shop card for heaven cannon ammo. It shows the owned count and sells packs of 10, 20 or 30
 * through BuyCannon, then updates the label and logs an analytics event.
 */
using UnityEngine;

public class HeavenFlyCannonItem : BaseShopItem {
	void OnEnable () {
		// Runs the base lock check before writing the count label.
		base.OnEnable ();
		string v = " bullet";
		string str = string.Empty;
		int amount = UserData.instance.HeavenCannon;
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
		int price = 48;
		int pack = 10;
		// Pack 1 costs 48 bars for 10 bullets. With 100 bars and 5 bullets, the result is 52 bars
		// and 15 bullets.
		BuyCannon (price, () => {
			UserData.instance.HeavenCannon += pack;
			// Uses the plural key because the count is now at least 10.
			yourValue.text = string.Format(LanguageManager.instance.GetStringByKey("you_have_bullet_rich"), UserData.instance.HeavenCannon);
			
			AnalysticManager.instance.SendEventHit (AnalysticCategory.BuyCannon, "Heaven " + pack + ", price " + price, "buycannon");
		});
	}
	
	public override void OnBuyPackage2 () {
		int price = 86;
		int pack = 20;
		BuyCannon (price, () => {
			UserData.instance.HeavenCannon += pack;
			yourValue.text = string.Format(LanguageManager.instance.GetStringByKey("you_have_bullet_rich"), UserData.instance.HeavenCannon);
			
			AnalysticManager.instance.SendEventHit (AnalysticCategory.BuyCannon, "Heaven " + pack + ", price " + price, "buycannon");
		});
	}
	
	public override void OnBuyPackage3 () {
		int price = 124;
		int pack = 30;
		BuyCannon (price, () => {
			UserData.instance.HeavenCannon += pack;
			yourValue.text = string.Format(LanguageManager.instance.GetStringByKey("you_have_bullet_rich"), UserData.instance.HeavenCannon);
			
			AnalysticManager.instance.SendEventHit (AnalysticCategory.BuyCannon, "Heaven " + pack + ", price " + price, "buycannon");
		});
	}
	#endregion
}

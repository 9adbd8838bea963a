/*
 * Shop card for ReflectX2 charges, stored as ReflectX2Amount. It shows the owned count and sells
 * packs of 30, 60 or 90 through BuyCannon, then updates the label and logs an analytics event.
 */
using UnityEngine;

public class ReflectX2Item : BaseShopItem {
	void OnEnable () {
		// Runs the base lock check before writing the count label.
		base.OnEnable ();
		string v = " bullet";
		string str = string.Empty;
		int amount = UserData.instance.ReflectX2Amount;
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
		int price = 20;
		int pack = 30;
		// Pack 1 costs 20 bars for 30 charges. With 25 bars and 0 charges, the result is 5 bars
		// and 30 charges.
		BuyCannon (price, () => {
			UserData.instance.ReflectX2Amount += pack;
			// Uses the plural key because the count is now at least 30.
			yourValue.text = string.Format(LanguageManager.instance.GetStringByKey("you_have_bullet_rich"), UserData.instance.ReflectX2Amount);
			
			AnalysticManager.instance.SendEventHit (AnalysticCategory.BuyCannon, "ReflectX2 " + pack + ", price " + price, "buycannon");
		});
	}
	
	public override void OnBuyPackage2 () {
		int price = 35;
		int pack = 60;
		BuyCannon (price, () => {
			UserData.instance.ReflectX2Amount += pack;
			yourValue.text = string.Format(LanguageManager.instance.GetStringByKey("you_have_bullet_rich"), UserData.instance.ReflectX2Amount);
			
			AnalysticManager.instance.SendEventHit (AnalysticCategory.BuyCannon, "ReflectX2 " + pack + ", price " + price, "buycannon");
		});
	}
	
	public override void OnBuyPackage3 () {
		int price = 45;
		int pack = 90;
		BuyCannon (price, () => {
			UserData.instance.ReflectX2Amount += pack;
			yourValue.text = string.Format(LanguageManager.instance.GetStringByKey("you_have_bullet_rich"), UserData.instance.ReflectX2Amount);
			
			AnalysticManager.instance.SendEventHit (AnalysticCategory.BuyCannon, "ReflectX2 " + pack + ", price " + price, "buycannon");
		});
	}
	#endregion
}

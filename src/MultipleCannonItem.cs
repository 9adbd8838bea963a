/*
 * Shop card for multiple cannon ammo. It shows the owned count and sells packs of 25, 50 or 75
 * through BuyCannon, then updates the label and logs an analytics event.
 */
using UnityEngine;

public class MultipleCannonItem : BaseShopItem {
	void OnEnable () {
		// Runs the base lock check before writing the count label.
		base.OnEnable ();

		string v = " bullet";
		string str = string.Empty;
		int amount = UserData.instance.MultipleCannon;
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
		int price = 26;
		int pack = 25;
		// Pack 1 costs 26 bars for 25 bullets. With 30 bars and 1 bullet, the result is 4 bars and
		// 26 bullets.
		BuyCannon (price, () => {
			UserData.instance.MultipleCannon += pack;
			// Uses the plural key because the count is now at least 25.
			yourValue.text = string.Format(LanguageManager.instance.GetStringByKey("you_have_bullet_rich"), UserData.instance.MultipleCannon);
			
			AnalysticManager.instance.SendEventHit (AnalysticCategory.BuyCannon, "Multiple " + pack + ", price " + price, "buycannon");
		});
	}
	
	public override void OnBuyPackage2 () {
		int price = 39;
		int pack = 50;
		BuyCannon (price, () => {
			UserData.instance.MultipleCannon += pack;
			yourValue.text = string.Format(LanguageManager.instance.GetStringByKey("you_have_bullet_rich"), UserData.instance.MultipleCannon);
			
			AnalysticManager.instance.SendEventHit (AnalysticCategory.BuyCannon, "Multiple " + pack + ", price " + price, "buycannon");
		});
	}
	
	public override void OnBuyPackage3 () {
		int price = 47;
		int pack = 75;
		BuyCannon (price, () => {
			UserData.instance.MultipleCannon += pack;
			yourValue.text = string.Format(LanguageManager.instance.GetStringByKey("you_have_bullet_rich"), UserData.instance.MultipleCannon);
			
			AnalysticManager.instance.SendEventHit (AnalysticCategory.BuyCannon, "Multiple " + pack + ", price " + price, "buycannon");
		});
	}
	#endregion
}

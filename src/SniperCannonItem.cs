/*
 * Shop card for sniper ammo, stored as FollowCannon. It shows the owned count and sells packs of
 * 24, 48 or 72 through BuyCannon, then updates the label and logs an analytics event.
 */
using UnityEngine;

public class SniperCannonItem : BaseShopItem {
	void OnEnable () {
		// Runs the base lock check before writing the count label.
		base.OnEnable ();

		string v = " bullet";
		string str = string.Empty;
		int amount = UserData.instance.FollowCannon;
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
		int price = 24;
		int pack = 24;
		// Pack 1 costs 24 bars for 24 bullets. With 24 bars and 2 bullets, the result is 0 bars
		// and 26 bullets.
		BuyCannon (price, () => {
			UserData.instance.FollowCannon += pack;
			// Uses the plural key because the count is now at least 24.
			yourValue.text = string.Format(LanguageManager.instance.GetStringByKey("you_have_bullet_rich"), UserData.instance.FollowCannon);
			
			AnalysticManager.instance.SendEventHit (AnalysticCategory.BuyCannon, "Sniper " + pack + ", price " + price, "buycannon");
		});
	}
	
	public override void OnBuyPackage2 () {
		int price = 37;
		int pack = 48;
		BuyCannon (price, () => {
			UserData.instance.FollowCannon += pack;
			yourValue.text = string.Format(LanguageManager.instance.GetStringByKey("you_have_bullet_rich"), UserData.instance.FollowCannon);
			
			AnalysticManager.instance.SendEventHit (AnalysticCategory.BuyCannon, "Sniper " + pack + ", price " + price, "buycannon");
		});
	}
	
	public override void OnBuyPackage3 () {
		int price = 46;
		int pack = 72;
		BuyCannon (price, () => {
			UserData.instance.FollowCannon += pack;
			yourValue.text = string.Format(LanguageManager.instance.GetStringByKey("you_have_bullet_rich"), UserData.instance.FollowCannon);
			
			AnalysticManager.instance.SendEventHit (AnalysticCategory.BuyCannon, "Sniper " + pack + ", price " + price, "buycannon");
		});
	}
	#endregion
}

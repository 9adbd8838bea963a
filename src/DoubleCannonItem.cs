/*
 * Shop card for double cannon ammo. It shows the owned count and sells three packs through
 * BuyCannon; each pack adds bullets, refreshes the label and sends an analytics event.
 */
using UnityEngine;

public class DoubleCannonItem : BaseShopItem {
	void OnEnable () {
		// Runs the base lock check before writing the count label.
		base.OnEnable();

		string v = " bullet";
		string str = string.Empty;
		int amount = UserData.instance.DoubleCannon;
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
		// Pack 1 costs 20 bars for 30 bullets. The lambda runs only after the gold is taken, so 50
		// bars and 10 bullets become 30 bars and 40 bullets.
		BuyCannon (price, () => {
			UserData.instance.DoubleCannon += pack;
			// Uses the plural key because the count is now at least 30.
			yourValue.text = string.Format(LanguageManager.instance.GetStringByKey("you_have_bullet_rich"), UserData.instance.DoubleCannon);
			
			AnalysticManager.instance.SendEventHit (AnalysticCategory.BuyCannon, "Double " + pack + ", price " + price, "buycannon");
		});
	}
	
	public override void OnBuyPackage2 () {
		int price = 35;
		int pack = 60;
		BuyCannon (price, () => {
			UserData.instance.DoubleCannon += pack;
			yourValue.text = string.Format(LanguageManager.instance.GetStringByKey("you_have_bullet_rich"), UserData.instance.DoubleCannon);
			
			AnalysticManager.instance.SendEventHit (AnalysticCategory.BuyCannon, "Double " + pack + ", price " + price, "buycannon");
		});
	}
	
	public override void OnBuyPackage3 () {
		int price = 45;
		int pack = 90;
		BuyCannon (price, () => {
			UserData.instance.DoubleCannon += pack;
			yourValue.text = string.Format(LanguageManager.instance.GetStringByKey("you_have_bullet_rich"), UserData.instance.DoubleCannon);
			
			AnalysticManager.instance.SendEventHit (AnalysticCategory.BuyCannon, "Double " + pack + ", price " + price, "buycannon");
		});
	}
	#endregion
}

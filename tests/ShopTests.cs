// Jobs 5-7: the weapon shop, buying gold and the tank shop.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ShopTests
{
	/// <summary>
	/// With 50 gold, a reflect pack costs 20 for 30 bullets and a shield pack costs 30 for 5
	/// seconds. Counts use singular and plural wording.
	/// </summary>
	[Fact]
	public void WeaponShopSellsPacksForGold()
	{
		Game.Start(setup: () => UserData.instance.GoldBar = 50);
		HUDMenuController hud = HUDMenuController.instance;
		hud.OnShowShop();
		EngineHost.Step();
		ReflectX2Item reflect = Game.Find<ReflectX2Item>();
		Assert.True(Game.Shown(reflect.unlocked));
		Assert.Equal("You have 0 bullet", reflect.yourValue.text);
		reflect.OnBuyPackage1();
		Assert.Equal(30, UserData.instance.ReflectX2Amount);
		Assert.Equal("30", hud.goldBar.text);
		Assert.Equal("You have 30 bullets", reflect.yourValue.text);

		EnergyShieldItem shield = Game.Find<EnergyShieldItem>();
		Assert.Equal("Shield: 0 second", shield.yourValue.text);
		shield.OnBuyPackage1();
		Assert.Equal(5, UserData.instance.EnergyShieldSecond);
		Assert.Equal("Shield: 5 seconds", shield.yourValue.text);
		Assert.Equal(0, UserData.instance.GoldBar);

		ExtraHealthItem health = Game.Find<ExtraHealthItem>();
		// With no gold, extra health is not bought and the gold dialog opens; going back returns
		// to the shop.
		health.OnBuy();
		Assert.False(UserData.instance.IsExtraHealth);
		Assert.True(Game.Shown(hud.buyGoldDialog));
		hud.OnBackButton();
		EngineHost.Run(1.2f);
		Assert.True(Game.Shown(hud.shopDialog));
		UserData.instance.GoldBar = 21;
		// Two presses with 21 gold leave the item bought, shown as such, with 0 gold.
		health.OnBuy();
		health.OnBuy();
		Assert.True(UserData.instance.IsExtraHealth);
		Assert.True(Game.Shown(health.bought));
		Assert.Equal("0", hud.goldBar.text);

		UserData.instance.PlayingLevel = 5;
		// Playing from the inventory loads the game at level 1, whatever PlayingLevel held.
		Game.Find<InventoryDialog>().OnPlayButton();
		EngineHost.Step();
		Assert.Equal("game", Application.loadedLevelName);
		Assert.Equal(1, UserData.instance.PlayingLevel);
	}

	/// <summary>
	/// Gold packs are only credited when the store reports payment. Paying for noad hides that
	/// button the next time the dialog opens.
	/// </summary>
	[Fact]
	public void BuyGoldGoesThroughTheStore()
	{
		Game.Start();
		HUDMenuController hud = HUDMenuController.instance;
		hud.OnBuyGoldButton();
		EngineHost.Step();
		PurchaseGoldDialog dialog = (PurchaseGoldDialog)hud.buyGoldDialog;
		Assert.Equal(new[] { "$0.99", "$1.99", "$4.99", "$19.99", "$49.99" }, dialog.PriceText.Select(t => t.text));
		Assert.True(Game.Shown(dialog.noAdButton));
		Assert.False(Game.Shown(dialog.adDescription));
		Assert.False(dialog.videoAdButton.interactable);
		dialog.OnFreePack();
		Assert.True(Game.Logged("AdController.ShowUnityRewardedVideo"));
		dialog.OnPack1500();
		Assert.True(Game.Logged("IAPManager.Purchase " + Game.Product + "1500golds: not paid"));
		Assert.False(Game.Shown(dialog.purchaseScreen));
		Assert.Equal(0, UserData.instance.GoldBar);
		IAPManager.instance.RaisePaidForTest(Game.Product + "1500golds");
		Assert.Equal(1500, UserData.instance.GoldBar);
		// The gold bar groups thousands with commas.
		Assert.Equal("1,500", hud.goldBar.text);
		dialog.OnNoAd();
		IAPManager.instance.RaisePaidForTest(Game.Product + "noad");
		dialog.OnOK();
		EngineHost.Run(1.2f);
		Assert.False(Game.Shown(dialog));
		hud.OnBuyGoldButton();
		EngineHost.Step();
		Assert.False(Game.Shown(dialog.noAdButton));
	}

	/// <summary>
	/// Browses the tank models, buys one for gold and uses it. A dollar tank is not granted without
	/// payment.
	/// </summary>
	[Fact]
	public void TankShopBrowsesBuysAndUsesTanks()
	{
		Game.Start("shop", () => UserData.instance.GoldBar = 600);
		ShopController shop = ShopController.instance;
		ModelProperties model = shop.model;
		ModelPurchaseButton button = model.purchaseButton;
		EngineHost.Run(1f);
		Assert.False(Game.Shown(shop.restoreButton));
		Assert.Equal("Tank", model.tankName.text);
		Assert.Equal("Reflect Cannon", model.cannonName.text);
		Assert.InRange(model.heart.slider.value, 2.99f, 3f);
		Assert.True(Game.Shown(button.isusing));
		Assert.False(button.GetComponent<Button>().interactable);

		shop.OnNextModel();
		EngineHost.Step();
		// The heart slider eases toward the new value: it passes 3.1 after one step and nears 4
		// after a second.
		Assert.InRange(model.heart.slider.value, 3.1f, 3.2f);
		EngineHost.Run(1f);
		Assert.InRange(model.heart.slider.value, 3.99f, 4f);
		Assert.Equal("Parallel Power Tank", model.tankName.text);
		Assert.Equal("Double Cannon", model.cannonName.text);
		Assert.Same(shop.cannonImg[1], model.cannon.sprite);
		Assert.False(Game.Shown(shop.tankModels[0]));
		Assert.True(Game.Shown(shop.tankModels[1]));
		Assert.Equal("500", button.goldValue.text);
		// Buying for 500 leaves 100 gold, and a second click puts the tank in use.
		button.OnButtonClick();
		Assert.Equal(100, UserData.instance.GoldBar);
		Assert.True(Game.Shown(button.use));
		button.OnButtonClick();
		Assert.Equal("MyTank_ParallelPowerTank", UserData.instance.SelectedTank);
		Assert.True(Game.Shown(button.isusing));

		// Going back twice from the second model wraps around to the seventh, Super Tank.
		shop.OnPrevModel();
		shop.OnPrevModel();
		Assert.Equal("Super Tank", model.tankName.text);
		Assert.True(Game.Shown(shop.tankModels[6]));
		Assert.True(Game.Shown(button.byDollar));
		Assert.Equal("$9.99", button.dollarValue.text);
		button.OnButtonClick();
		Assert.False(Game.Shown(shop.purchaseScreen));
		Assert.DoesNotContain("SupperTank", UserData.instance.BoughtTanks);
		shop.OnExit();
		EngineHost.Step();
		Assert.Equal("menu", Application.loadedLevelName);

		// The restore button shows only on iPhone. Restoring here changes neither gold nor bought
		// tanks.
		Game.Start("shop", () => System.Environment.SetEnvironmentVariable("UNITY_PLATFORM", "IPhonePlayer"));
		shop = ShopController.instance;
		Assert.True(Game.Shown(shop.restoreButton));
		string tanks = UserData.instance.BoughtTanks;
		shop.OnRestorePurchaseButton();
		EngineHost.Step();
		Assert.False(Game.Shown(shop.purchaseScreen));
		Assert.Equal("shop", Application.loadedLevelName);
		Assert.Equal(0, UserData.instance.GoldBar);
		Assert.Equal(tanks, UserData.instance.BoughtTanks);
	}
}

/*
 * Gold shop dialog. On each enable it logs a view, picks the buttons and notes that fit the
 * platform and ad state, and fills the price labels from the store. Purchase handlers show
 * PurchaseScreen while BillingManager works. They then show the success panel or hide the screen,
 * log the outcome and refresh the gold text of the scene's HUD controller. Closing goes back
 * through that same controller.
 */
using UnityEngine;
using UnityEngine.UI;

public class PurchaseGoldDialog : BaseDialog {
	public PurchaseScreen purchaseScreen;
	public GameObject adDescription;
	public GameObject noAdButton;
	public RectTransform closeButton;
	public Button videoAdButton;
	public Text[] PriceText;
	
	void OnEnable() {
		AnalysticManager.instance.SendEventHit (AnalysticCategory.Dialog, "Purchase Gold", "Purchase Gold");
		// The no-ad button is hidden once IsNoAdVer2 is set, and always on macOS and iOS. In that
		// case the close button is centred at x 0, keeping its y and z.
		if (UserData.instance.IsNoAdVer2 || Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.IPhonePlayer) {
			noAdButton.SetActive (false);
			closeButton.localPosition = new Vector3(0, closeButton.localPosition.y, closeButton.localPosition.z);
		} else {
			noAdButton.SetActive (true);
		}
		if (Application.platform == RuntimePlatform.IPhonePlayer) {
			adDescription.SetActive (true);
		} else {
			adDescription.SetActive (false);
		}
		// Enabled only if a rewarded video is ready at the moment the dialog is enabled.
		videoAdButton.interactable = AdController.instance.IsUnityRewardedVideoReady ();
		// PriceText needs at least five entries, filled smallest pack first. A shorter array
		// throws IndexOutOfRangeException here and leaves the later labels unset.
		PriceText[0].text = IAPManager.instance.GetPriceString ("com.dorrinex.tankamazing.200golds");
		PriceText[1].text = IAPManager.instance.GetPriceString ("com.dorrinex.tankamazing.500golds");
		PriceText[2].text = IAPManager.instance.GetPriceString ("com.dorrinex.tankamazing.1500golds");
		PriceText[3].text = IAPManager.instance.GetPriceString ("com.dorrinex.tankamazing.7000golds");
		PriceText[4].text = IAPManager.instance.GetPriceString ("com.dorrinex.tankamazing.20000golds");
	}
	
	public void OnOK() {
		// In the game scene the dialog is just hidden. Elsewhere the scene's HUD controller
		// handles Back, so the menu's dialog history stays consistent.
		if (Application.loadedLevelName == "game") {
			gameObject.SetActive(false);
		} else if(Application.loadedLevelName == "main"){
			HUDRoom.instance.OnBackButton();
		} else {
			HUDMenuController.instance.OnBackButton();
		}
	}

	public void OnNoAd() {
		AnalysticManager.instance.SendEventHit (AnalysticCategory.Transaction, "Start purchase No ad", "Purchase no ad");
		purchaseScreen.ShowScreen ();
		// No gold is granted here, so unlike the gold packs a success only shows the panel, which
		// PurchaseScreen hides after 1.5 seconds. A failure hides the screen at once.
		BillingManager.instance.Purchase (PackageType.NoAd, delegate (bool success) {
			if (success) {
				purchaseScreen.ShowSuccess (PackageType.NoAd);
				AnalysticManager.instance.SendEventHit (AnalysticCategory.Transaction, "Success purchase No ad", "Purchase no ad");
			} else {
				purchaseScreen.HideScreen ();
				AnalysticManager.instance.SendEventHit (AnalysticCategory.Transaction, "Fail purchase No ad", "Purchase no ad");
			}
		});
	}

	public void OnFreePack() {
		// On macOS the free offer is replaced by a notice in adDescription. Elsewhere the purchase
		// runs without PurchaseScreen, so nothing covers the dialog while it is pending.
		if (Application.platform == RuntimePlatform.OSXPlayer) {
			adDescription.SetActive(true);
			adDescription.GetComponent<Text>().text = "There are no offers right now.";
		} else {
			AnalysticManager.instance.SendEventHit (AnalysticCategory.Etc, "Free gold click", "free gold");
			BillingManager.instance.Purchase (PackageType.Free, delegate (bool success) {
				if (success) {
					UpdateHUD ();
					AnalysticManager.instance.SendEventHit (AnalysticCategory.Etc, "Success free gold", "free gold");
				} else {
					AnalysticManager.instance.SendEventHit (AnalysticCategory.Etc, "Fail free gold", "free gold");
				}
			});
		}

	}

	/// <summary>
	/// All five gold pack handlers follow the same order: log the start, cover the dialog, then
	/// purchase. On success they refresh the gold text before showing the pack's panel, and they
	/// set IsNoAd, which is a different flag from the IsNoAdVer2 read in OnEnable. On failure they
	/// hide the cover. Only the PackageType and the logged labels differ between them.
	/// </summary>
	public void OnPack200() {
		AnalysticManager.instance.SendEventHit (AnalysticCategory.Transaction, "Start purchase 200 golds", "Purchase Gold");
		purchaseScreen.ShowScreen ();
		BillingManager.instance.Purchase (PackageType.GoldBar200, delegate (bool success) {
						if (success) {
								UpdateHUD ();
								purchaseScreen.ShowSuccess (PackageType.GoldBar200);
								UserData.instance.IsNoAd = true;
								AnalysticManager.instance.SendEventHit (AnalysticCategory.Transaction, "Success purchase 200 golds", "Purchase Gold");
						} else {
								purchaseScreen.HideScreen ();
								AnalysticManager.instance.SendEventHit (AnalysticCategory.Transaction, "Fail purchase 200 golds", "Purchase Gold");
						}
				});
	}

	public void OnPack500() {
		AnalysticManager.instance.SendEventHit (AnalysticCategory.Transaction, "Start purchase 500 golds", "Purchase Gold");
		purchaseScreen.ShowScreen ();
		BillingManager.instance.Purchase (PackageType.GoldBar500, delegate (bool success) {
						if (success) {
								UpdateHUD ();
								purchaseScreen.ShowSuccess (PackageType.GoldBar500);
								UserData.instance.IsNoAd = true;
								AnalysticManager.instance.SendEventHit (AnalysticCategory.Transaction, "Success purchase 500 golds", "Purchase Gold");
						} else {
								purchaseScreen.HideScreen ();
								AnalysticManager.instance.SendEventHit (AnalysticCategory.Transaction, "Fail purchase 500 golds", "Purchase Gold");
						}
				});
	}

	public void OnPack1500() {
		AnalysticManager.instance.SendEventHit (AnalysticCategory.Transaction, "Start purchase 1500 golds", "Purchase Gold");
		purchaseScreen.ShowScreen ();
		BillingManager.instance.Purchase (PackageType.GoldBar1500, delegate (bool success) {
						if (success) {
								UpdateHUD ();
								purchaseScreen.ShowSuccess (PackageType.GoldBar1500);
								UserData.instance.IsNoAd = true;
								AnalysticManager.instance.SendEventHit (AnalysticCategory.Transaction, "Success purchase 1500 golds", "Purchase Gold");
						} else {
								purchaseScreen.HideScreen ();
								AnalysticManager.instance.SendEventHit (AnalysticCategory.Transaction, "Fail purchase 1500 golds", "Purchase Gold");
						}
				});
	}

	public void OnPack7000() {
		AnalysticManager.instance.SendEventHit (AnalysticCategory.Transaction, "Start purchase 7000 golds", "Purchase Gold");
		purchaseScreen.ShowScreen ();
		BillingManager.instance.Purchase (PackageType.GoldBar7000, delegate (bool success) {
						if (success) {
								UpdateHUD ();
								purchaseScreen.ShowSuccess (PackageType.GoldBar7000);
								UserData.instance.IsNoAd = true;
								AnalysticManager.instance.SendEventHit (AnalysticCategory.Transaction, "Success purchase 7000 golds", "Purchase Gold");
						} else {
								purchaseScreen.HideScreen ();
								AnalysticManager.instance.SendEventHit (AnalysticCategory.Transaction, "Fail purchase 7000 golds", "Purchase Gold");
						}
				});
	}

	public void OnPack20000() {
		AnalysticManager.instance.SendEventHit (AnalysticCategory.Transaction, "Start purchase 20000 golds", "Purchase Gold");
		purchaseScreen.ShowScreen ();
		BillingManager.instance.Purchase (PackageType.GoldBar20000, delegate (bool success) {
						if (success) {
								UpdateHUD ();
								purchaseScreen.ShowSuccess (PackageType.GoldBar20000);
								UserData.instance.IsNoAd = true;
								AnalysticManager.instance.SendEventHit (AnalysticCategory.Transaction, "Success purchase 20000 golds", "Purchase Gold");
						} else {
								purchaseScreen.HideScreen ();
								AnalysticManager.instance.SendEventHit (AnalysticCategory.Transaction, "Fail purchase 20000 golds", "Purchase Gold");
						}
				});
	}

	private void UpdateHUD() {
		// Refreshes the gold text through whichever controller the scene has. In the game scene
		// nothing is updated.
		if (Application.loadedLevelName == "menu" || Application.loadedLevelName == "shop") {
			HUDMenuController.instance.UpdateGoldBar();
		} else if (Application.loadedLevelName == "main") {
			HUDRoom.instance.UpdateGoldBar();
		}
	}

	public void OnEarnByRequestFB() {
		FBManager.instance.RequestFriends (delegate(int amount) {
			if(amount > 0){
				// Adds 5 gold per friend, so 4 friends add 20. The text is refreshed only in the
				// menu scene.
				UserData.instance.GoldBar += amount * 5;
				if(Application.loadedLevelName == "menu"){
					HUDMenuController.instance.UpdateGoldBar();
				}
			}
		});
	}
}

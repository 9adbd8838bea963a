/*
 * Drives the shop's action button for the tank that ShopController is showing, with four faces:
 * buy with gold, buy with real money, use, and in use. _UpdateButton derives the status from the
 * tank's prices, the stored bought-tank list and the selected tank, then shows the matching face.
 * OnButtonClick acts on that status and calls _UpdateButton again so the face follows the new
 * state. ModelProperties calls UpdateButton whenever the shown tank changes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Model purchase button.
/// </summary>
public class ModelPurchaseButton : MonoBehaviour
{
    // <summary>
    // The by gold object.
    // </summary>
    public GameObject byGold;
    /// <summary>
    /// The by dollar object.
    /// </summary>
    public GameObject byDollar;
    /// <summary>
    /// The use object.
    /// </summary>
    public GameObject use;
    /// <summary>
    /// The isusing object.
    /// </summary>
    public GameObject isusing;
    /// <summary>
    /// The gold value.
    /// </summary>
    public Text goldValue;
    /// <summary>
    /// The dollar value.
    /// </summary>
    public Text dollarValue;

	public ModelPurchaseButtonStatus status { get; set; }

	public PurchaseScreen purchaseScreen;

	// Use this for initialization
	void Start () {
		// Outside iPhone and macOS players the button is moved to a fixed height of 37.
		if(Application.platform != RuntimePlatform.IPhonePlayer && Application.platform != RuntimePlatform.OSXPlayer)
		{
			RectTransform rectTransform = GetComponent<RectTransform>();
			rectTransform.anchoredPosition = new Vector2(rectTransform.anchoredPosition.x, 37);
		}
		SetInActiveAll();
		_UpdateButton();
	}

	public void OnButtonClick()
	{
		// A tank already in use needs no action, so the click is ignored.
		if(status == ModelPurchaseButtonStatus.Using)
		{
			return;
		}

		TankDataModel tankModel = ShopController.instance.GetCurrentTankData();
		// tankId counts from 1 while myTankType is indexed from 0, so tank 1 maps to entry 0.
		MyTankType type = MyTank.myTankType[tankModel.tankId - 1];
		if(status == ModelPurchaseButtonStatus.Purchased)
		{
			UserData.instance.SelectedTank = type.ToString();
			_UpdateButton();
		}
		else if(status == ModelPurchaseButtonStatus.UnPurchasedByGold)
		{
			// Too little gold opens the gold purchase screen and changes nothing else.
			if(UserData.instance.GoldBar < (int)tankModel.goldPrice)
			{
				HUDMenuController.instance.OnBuyGoldButton();
				return;
			}
			// Gold is spent before the tank is recorded and the HUD gold display refreshed.
			UserData.instance.GoldBar -= (int)tankModel.goldPrice;
            UserData.instance.AddBoughtTank(type.ToString());
			HUDMenuController.instance.UpdateGoldBar();
			_UpdateButton();
		}
		else if(status == ModelPurchaseButtonStatus.UnPurchaseByDollar)
		{
			// The purchase screen stays up until the billing callback hides it; success also
			// refreshes the button.
			purchaseScreen.ShowScreen();
			switch(type)
			{
			case MyTankType.MyTank_AgileTank:
			{
				BillingManager.instance.Purchase(PackageType.AgileTank, (bool success) => {
					if(success)
					{
						_UpdateButton();
						purchaseScreen.HideScreen();
					}
					else
					{
						purchaseScreen.HideScreen();
					}
				});
			}break;
			case MyTankType.MyTank_PrismTank:
			{
				BillingManager.instance.Purchase(PackageType.PrismTank, (bool success) => {
					if(success)
					{
						_UpdateButton();
						purchaseScreen.HideScreen();
					}
					else
					{
						purchaseScreen.HideScreen();
					}
				});
			}break;
			case MyTankType.MyTank_GiantTank:
			{
				BillingManager.instance.Purchase(PackageType.GiantTank, (bool success) => {
					if(success)
					{
						_UpdateButton();
						purchaseScreen.HideScreen();
					}
					else
					{
						purchaseScreen.HideScreen();
					}
				});
			}break;
			case MyTankType.MyTank_SupperTank:
			{
				BillingManager.instance.Purchase(PackageType.SuperTank, (bool success) => {
					if(success)
					{
						_UpdateButton();
						purchaseScreen.HideScreen();
					}
					else
					{
						purchaseScreen.HideScreen();
					}
				});
			}break;
			}
		}
	}

	public void UpdateButton()
	{
		// Public entry used by ModelProperties after it switches tanks.
		_UpdateButton();
	}

	private void _UpdateButton()
	{
		SetInActiveAll();
		Button button = GetComponent<Button>();
		TankDataModel tankModel = ShopController.instance.GetCurrentTankData();
		MyTankType type = MyTank.myTankType[tankModel.tankId - 1];
        string boughtTanks = UserData.instance.BoughtTanks;
        // Tanks with no gold and no dollar price count as owned without being in the bought list.
        if (tankModel.dollarPrice == 0 && tankModel.goldPrice == 0)
        {
            status = ModelPurchaseButtonStatus.Purchased;
            if (UserData.instance.SelectedTank == type.ToString())
            {
                status = ModelPurchaseButtonStatus.Using;
                isusing.SetActive(true);
            }
            else
            {
                use.SetActive(true);
            }
            if (status == ModelPurchaseButtonStatus.Using)
            {
                button.interactable = false;
            }
            else
            {
                button.interactable = true;
            }
			return;
        }

        // Ownership is a substring test of the tank type name against the stored bought-tanks
        // string.
        if (boughtTanks.Contains(type.ToString()))
        {
            status = ModelPurchaseButtonStatus.Purchased;
            if (UserData.instance.SelectedTank == type.ToString())
            {
                status = ModelPurchaseButtonStatus.Using;
                isusing.SetActive(true);
            }
            else
            {
                use.SetActive(true);
            }
        }
        else
        {
            // A dollar price takes precedence: a tank with both prices is offered only for money,
            // with the price text fetched from the store for its product id.
            if (tankModel.dollarPrice > 0)
            {
				byDollar.SetActive(true);
				status = ModelPurchaseButtonStatus.UnPurchaseByDollar;
				dollarValue.text = IAPManager.instance.GetPriceString(GetTankProductId(tankModel.tankId - 1));
            }
            else if (tankModel.goldPrice > 0)
            {
				byGold.SetActive(true);
				status = ModelPurchaseButtonStatus.UnPurchasedByGold;
				goldValue.text = tankModel.goldPrice.ToString();
			}
		}

		// Only the in-use face makes the button non-interactable.
		if(status == ModelPurchaseButtonStatus.Using)
		{
			button.interactable = false;
		}
		else
		{
			button.interactable = true;
		}
    }

	/// <summary>
	/// Hides all four faces so that only the face chosen next stays visible.
	/// </summary>
	private void SetInActiveAll()
	{
		byGold.SetActive(false);
		byDollar.SetActive(false);
		use.SetActive(false);
		isusing.SetActive(false);
	}

	/// <summary>
	/// Takes the myTankType index (tankId-1); product ids exist only for indexes 3..6, any other gives an empty string.
	/// </summary>
	private string GetTankProductId(int i)
	{
		switch (i)
		{
		case 3:
		{
			return "com.dorrinex.tankamazing.agiletank";
		}
		case 4:
		{
			return "com.dorrinex.tankamazing.prismtank";
		}
		case 5:
		{
			return "com.dorrinex.tankamazing.gianttank";
		}
		case 6:
		{
			return "com.dorrinex.tankamazing.supertank";
		}
		}
		return string.Empty;
	}
}

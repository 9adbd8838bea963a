/*
 * Revives the destroyed player tank, either for gold at a price that rises with each paid revive
 * or for a rewarded video. Either way Tank3D.saveMyTank returns at the stored position as the
 * active tank, the game unpauses, and a pending win opens the win dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class SaveLifeDialog : MonoBehaviour {
	public Text price;
	public GameObject purchaseGold;
	public Button videoButton;
	
	private int saveTime = 1;

	private void OnEnable()
	{
		price.text = GetPrice().ToString();
		// The video revive is clickable only if a rewarded video is ready when the dialog opens.
		videoButton.interactable = AdController.instance.IsUnityRewardedVideoReady();
		AdController.instance.ShowBanner();
	}

	private void SaveTank(bool fullLife = true)
	{
		Tank3D.saveMyTank.SaveLife(fullLife);
		Tank3D.saveMyTank.transform.position = Tank3D.myPosition;
		Tank3D.saveMyTank.gameObject.SetActive(true);
		Tank3D.myTank = Tank3D.saveMyTank;
		Tank3D.saveMyTank = null;
		((MyTank)Tank3D.myTank).ShowShield(1f);
	}

	public void OnPlayonButtonClick()
	{
		int price = GetPrice();
		int gold = UserData.instance.GoldBar;
		if(gold >= price)
		{
			UserData.instance.GoldBar = gold - price;
			SaveTank();
			// Only paid revives raise saveTime, so a video revive leaves the next price unchanged.
			saveTime++;
			AdController.instance.HideBanner();
			gameObject.SetActive(false);
			Tank3D.isPause = false;
			if(HUDController.instance.isWin)
			{
				HUDController.instance.ShowWinDialog();
			}
		}
		else
		{
			purchaseGold.SetActive(true);
		}
	}

	public void OnMenuButton()
	{
		SceneManager.instance.LoadScene(SceneName.menu);
	}

	public void OnGiveUpButton()
	{
		HUDController.instance.ShowLostDialog();
		gameObject.SetActive(false);
	}

	private int GetPrice()
	{
		// The first revive costs 10. After n paid revives the price is (n+1)*10, so the third
		// revive costs 30.
		int price = 10;
		if(saveTime > 1)
		{
			price = saveTime * 10;
		}

		return price;
	}

	public void OnPlayOnByVideo()
	{
		AdController.instance.ShowUnityRewardedVideo((bool result) => {
			if(result)
			{
				SaveTank(false);
				AdController.instance.HideBanner();
				gameObject.SetActive(false);
				Tank3D.isPause = false;
				if(HUDController.instance.isWin)
				{
					HUDController.instance.ShowWinDialog();
				}
			}
		});
	}
}

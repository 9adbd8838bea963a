/*
 * Singleton shop screen that shows one tank model at a time and cycles through them with next and
 * previous, wrapping at both ends. The current index selects both the model object and the tank
 * data passed to ModelProperties, which ModelPurchaseButton reads back through GetCurrentTankData.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopController : MonoBehaviour {
	private int index = 0;
	public GameObject[] tankModels;
	public Sprite[] cannonImg;
	public TankDataList tankList;
	public ModelProperties model;

	public GameObject restoreButton;

	public PurchaseScreen purchaseScreen;

	private static ShopController _instance;
	public static ShopController instance{
		get{
			return _instance;
		}
	}

	void Awake(){
		_instance = this;
	}
	// Use this for initialization
	void Start () {

		// Restore stays visible only on iPhone and macOS players.
		if(Application.platform != RuntimePlatform.IPhonePlayer && Application.platform != RuntimePlatform.OSXPlayer)
			restoreButton.SetActive(false);

		SetModelView(index);
	}

	public void OnExit(){
		SceneManager.instance.LoadScene(SceneName.menu);
	}

	public void OnNextModel(){
		index++;
		SetModelView(index);
	}

	public void OnPrevModel(){
		index--;
		SetModelView(index);
	}

	private void SetModelView(int i)
	{
		// Only one step past either end is corrected: from the last model, Next gives index 0, and
		// from the first, Previous gives the last.
		if(i >= tankModels.Length)
		{
			index = 0;
		}
		else if(i < 0)
		{
			index = tankModels.Length - 1;
		}

		foreach(GameObject g in tankModels)
		{
			g.SetActive(false);
		}
		
		tankModels[index].SetActive(true);

		model.SetModelIndex(tankList.tankList[index]);
	}

	public TankDataModel GetCurrentTankData(){
		return tankList.tankList[index];
	}

	public void OnRestorePurchaseButton()
	{
		purchaseScreen.ShowScreen();
		BillingManager.instance.RestorePurchase((bool success)=>{
			if(success)
			{
				SceneManager.instance.LoadScene(SceneName.shop);
			}
			purchaseScreen.HideScreen();
		});
	}
}

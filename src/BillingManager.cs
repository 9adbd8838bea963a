/*
 * Maps package choices to store product IDs, starts purchases through IAPManager, and grants gold,
 * tanks or ad flags on UserData when IAPManager raises its success event. InitBilling must run
 * before any purchase so the success and failure handlers are subscribed. A single callbackAction
 * holds the callback of the latest paid purchase and gets true or false from whichever handler
 * fires. RestorePurchase on iPhone starts a coroutine that sends the saved receipt to a check
 * endpoint and grants the product again when the reply is exactly "1"; off iPhone it reports false
 * at once.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using SimpleJSON;

/// <summary>
/// Holds a product ID with the purchase JSON and its signature; the Android check sends those last
/// two base64-encoded.
/// </summary>
[Serializable]
public class AndroidPurchaseData
{
	public string productId;	
	public string originJson;
	public string signature;

	public AndroidPurchaseData(){}

	public AndroidPurchaseData(string productId , string originJson , string signature)
	{
		this.productId = productId;
		this.originJson = originJson;
		this.signature = signature;
	}

}

/// <summary>
/// Holds a product ID and a receipt; the iOS check puts the receipt into its URL as the recept
/// query value.
/// </summary>
[Serializable]
public class  iOSPurchaseData
{
	public string productId;	
	public string recept;
	public iOSPurchaseData(){}

	public iOSPurchaseData(string productID , string recept)
	{
		productId = productID;
		this.recept = recept;
	}
}

public class BillingManager : MonoSingleton<BillingManager> {
	

	/// <summary>
	/// Every paid purchase shares this field, and so does the check coroutine. A newer purchase
	/// overwrites it, so only the most recent caller hears the outcome.
	/// </summary>
	public Action <bool> callbackAction;
	/// <summary>
	/// Only RestorePurchase sets this and Purchase clears it, so a purchase started during a
	/// restore silences the restore's later results.
	/// </summary>
	private Action <bool> restoreCallback;
	// Use this for initialization
	void Start () 
	{
	}

	public void InitBilling()
	{
		// GameIniter calls this once at startup. Each extra call adds another subscription, and
		// every subscription grants the product again.
		IAPManager.instance.PurchaseSuccessEvent += OnPurchaseSuccess;
		IAPManager.instance.PurchaseFailedEvent += OnPurchaseFailed;
	}

	void OnPurchaseSuccess(object sender, System.EventArgs args)
	{
		// The cast expects PurchaseSuccessEventArgs; any other args type throws
		// InvalidCastException.
		ZaldeTro.PurchaseSuccessEventArgs responseArgs = (ZaldeTro.PurchaseSuccessEventArgs)args;

		string productId = responseArgs.BillingReception.ProductId;


		// Each gold pack and tank also sets IsNoAd, while the no-ad product sets the separate
		// IsNoAdVer2 flag. An unknown ID grants nothing but still reports success below.
		if(productId == "com.dorrinex.tankamazing.noad")
		{
			UserData.instance.IsNoAdVer2 = true;
		}else if(productId == "com.dorrinex.tankamazing.200golds")
		{
			UserData.instance.GoldBar += 200;
			UserData.instance.IsNoAd = true;
		}else if(productId == "com.dorrinex.tankamazing.500golds")
		{
			UserData.instance.GoldBar += 500;
			UserData.instance.IsNoAd = true;
		}else if(productId == "com.dorrinex.tankamazing.1500golds")
		{
			UserData.instance.GoldBar += 1500;
			UserData.instance.IsNoAd = true;
		}else if(productId == "com.dorrinex.tankamazing.7000golds")
		{
			UserData.instance.GoldBar += 7000;
			UserData.instance.IsNoAd = true;
		}else if(productId == "com.dorrinex.tankamazing.20000golds")
		{
			UserData.instance.GoldBar += 20000;
			UserData.instance.IsNoAd = true;
		}else if(productId == "com.dorrinex.tankamazing.agiletank")
		{
			UserData.instance.AddBoughtTank(MyTankType.MyTank_AgileTank.ToString());
			UserData.instance.IsNoAd = true;
		}else if(productId == "com.dorrinex.tankamazing.prismtank")
		{
			UserData.instance.AddBoughtTank(MyTankType.MyTank_PrismTank.ToString());
			UserData.instance.IsNoAd = true;
		}else if(productId == "com.dorrinex.tankamazing.gianttank")
		{
			UserData.instance.AddBoughtTank(MyTankType.MyTank_GiantTank.ToString());
			UserData.instance.IsNoAd = true;
		}else if(productId == "com.dorrinex.tankamazing.supertank")
		{
			UserData.instance.AddBoughtTank(MyTankType.MyTank_SupperTank.ToString());
			UserData.instance.IsNoAd = true;
		}

		if(callbackAction != null)
		{
			callbackAction.Invoke (true);
		}
	}

	void OnPurchaseFailed(object sender, EventArgs args)
	{
		ZaldeTro.PurchaseFailedEventArgs responseArgs = (ZaldeTro.PurchaseFailedEventArgs)args;

		// A "HACK" response code is only logged; the callback still gets false.
		if(responseArgs.ResponseCode == "HACK")
		{
			AnalysticManager.instance.SendEventHit(AnalysticCategory.PurchaseInfo, "hack detected", "hack");
		}
		if(callbackAction != null)
		{
			callbackAction.Invoke (false);
		}
	}

	public void Purchase(PackageType pack, System.Action<bool> callback = null ) 
	{
		restoreCallback = null;

		// The free pack plays a rewarded video and adds 20 to 27 gold, since Random.Range(int,
		// int) excludes its upper bound. The callback runs only on success and is never passed
		// false.
		if(pack == PackageType.Free)
		{
			AdController.instance.ShowUnityRewardedVideo(delegate(bool success){
				if(success)
				{
					UserData.instance.GoldBar += (int)UnityEngine.Random.Range (20, 28);
					if(callback != null)
						callback.Invoke (true);
				}
			});
		}

		// Each paid case stores the callback before starting the store flow, because the result
		// arrives later through OnPurchaseSuccess or OnPurchaseFailed. Packages not listed here
		// start nothing and never call back.
		switch(pack)
		{

		case  PackageType.NoAd:
			{
				callbackAction = callback;
				IAPManager.instance.Purchase ("com.dorrinex.tankamazing.noad");
				break;
			}
		case PackageType.GoldBar200:
			{
				callbackAction = callback;
				IAPManager.instance.Purchase ("com.dorrinex.tankamazing.200golds");
				break;
			}
		case PackageType.GoldBar500:
			{
				callbackAction = callback;
				IAPManager.instance.Purchase ("com.dorrinex.tankamazing.500golds");

				break;
			}
		case PackageType.GoldBar1500:
			{
				callbackAction = callback;
				IAPManager.instance.Purchase ("com.dorrinex.tankamazing.1500golds");

				break;
			}
		case PackageType.GoldBar7000:
			{
				callbackAction = callback;
				IAPManager.instance.Purchase ("com.dorrinex.tankamazing.7000golds");

				break;
			}
		case PackageType.GoldBar20000:
			{
				callbackAction = callback;
				IAPManager.instance.Purchase ("com.dorrinex.tankamazing.20000golds");

				break;
			}
		case PackageType.AgileTank:
			{
				callbackAction = callback;
				IAPManager.instance.Purchase ("com.dorrinex.tankamazing.agiletank");

				break;
			}
		case PackageType.PrismTank:
			{
				callbackAction = callback;
				IAPManager.instance.Purchase ("com.dorrinex.tankamazing.prismtank");

				break;
			}
		case  PackageType.GiantTank:
			{
				callbackAction = callback;
				IAPManager.instance.Purchase ("com.dorrinex.tankamazing.gianttank");

				break;
			}
		case PackageType.SuperTank:
			{
				callbackAction = callback;
				IAPManager.instance.Purchase ("com.dorrinex.tankamazing.supertank");

				break;
			}
		}
	}

	/// <summary>
	/// Checks the one saved purchase against the server again; an empty productId means the ID is
	/// taken from the saved data. A reply of "1" grants the product, "0" sends an analytics event
	/// and reports false, and any other outcome saves the data again under the resolved ID and
	/// reports false.
	/// </summary>
	IEnumerator _CheckValidPurchase(string productId)
	{
		if(Application.platform == RuntimePlatform.Android)
		{
			AndroidPurchaseData data = UserData.instance.GetAndroidPurchaseData();

			if(data == null)
			{
				// With nothing saved on Android, the coroutine ends without calling either
				// callback.
				yield return null;
			}
			else
			{
				if(productId == string.Empty)
				{
					productId = data.productId;
				}

				Debug.Log ("Checking previous purchase " + data.productId);
	
				// The signature and the original JSON are base64-encoded before they go into the
				// query string.
				WWW www = new WWW (APIService.CHECK_IAP_ANDROID + "?signature=" + Base64Encode (data.signature) + "&original=" + Base64Encode (data.originJson));
				yield return www;

				if (www.error == null && www.text == "1") {

					// The Android branch grants gold and tanks without setting IsNoAd, unlike
					// OnPurchaseSuccess.
					if(productId == "com.dorrinex.tankamazing.noad")
					{
						UserData.instance.IsNoAdVer2 = true;
					}else if(productId == "com.dorrinex.tankamazing.200golds")
					{
						UserData.instance.GoldBar += 200;
					}else if(productId == "com.dorrinex.tankamazing.500golds")
					{
						UserData.instance.GoldBar += 500;
					}else if(productId == "com.dorrinex.tankamazing.1500golds")
					{
						UserData.instance.GoldBar += 1500;
					}else if(productId == "com.dorrinex.tankamazing.7000golds")
					{
						UserData.instance.GoldBar += 7000;
					}else if(productId == "com.dorrinex.tankamazing.20000golds")
					{
						UserData.instance.GoldBar += 20000;
					}else if(productId == "com.dorrinex.tankamazing.agiletank")
					{
						UserData.instance.AddBoughtTank(MyTankType.MyTank_AgileTank.ToString());
					}else if(productId == "com.dorrinex.tankamazing.prismtank")
					{
						UserData.instance.AddBoughtTank(MyTankType.MyTank_PrismTank.ToString());
					}else if(productId == "com.dorrinex.tankamazing.gianttank")
					{
						UserData.instance.AddBoughtTank(MyTankType.MyTank_GiantTank.ToString());
					}else if(productId == "com.dorrinex.tankamazing.supertank")
					{
						UserData.instance.AddBoughtTank(MyTankType.MyTank_SupperTank.ToString());
					}

					if(callbackAction != null)
					{
						callbackAction.Invoke (true);
					}

				} else if(www.text == "0")
				{
					// A "0" reply sends the original JSON and the signature to analytics.
					AnalysticManager.instance.SendEventHit(AnalysticCategory.PurchaseInfo, "hack ( " + data.originJson + ")" , data.signature);
					if(callbackAction != null)
					{
						callbackAction.Invoke (false);
					}
				} else if(www.error != null || www.text != "0")
				{
					// Any other outcome stores the data again under the resolved productId.
					UserData.instance.AddAndroidPurchaseData(new AndroidPurchaseData(productId , data.originJson , data.signature));
					if(callbackAction != null)
					{
						callbackAction.Invoke (false);
					}
				}
			}
		} else if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
			iOSPurchaseData data = UserData.instance.GetiOSPurchaseData();

			if(data == null)
			{
				if(restoreCallback != null)
				{
					restoreCallback.Invoke (false);
				}
				yield return null;
			}
			else
			{
				if(productId == string.Empty)
				{
					productId = data.productId;
				}
				// The receipt goes into the query unencoded; only the assembled URL is escaped on
				// the next line.
				string url = APIService.CHECK_IAP_IOS + "?recept=" + data.recept;

				url = System.Uri.EscapeUriString (url);
				WWW www = new WWW (url);
				yield return www;

				if (www.error == null && www.text == "1") {

					if(productId == "com.dorrinex.tankamazing.noad")
					{
						UserData.instance.IsNoAdVer2 = true;
					}else if(productId == "com.dorrinex.tankamazing.200golds")
					{
						UserData.instance.GoldBar += 200;
						UserData.instance.IsNoAd = true;
					}else if(productId == "com.dorrinex.tankamazing.500golds")
					{
						UserData.instance.GoldBar += 500;
						UserData.instance.IsNoAd = true;
					}else if(productId == "com.dorrinex.tankamazing.1500golds")
					{
						UserData.instance.GoldBar += 1500;
						UserData.instance.IsNoAd = true;
					}else if(productId == "com.dorrinex.tankamazing.7000golds")
					{
						UserData.instance.GoldBar += 7000;
						UserData.instance.IsNoAd = true;
					}else if(productId == "com.dorrinex.tankamazing.20000golds")
					{
						UserData.instance.GoldBar += 20000;
						UserData.instance.IsNoAd = true;
					}else if(productId == "com.dorrinex.tankamazing.agiletank")
					{
						UserData.instance.AddBoughtTank(MyTankType.MyTank_AgileTank.ToString());
						UserData.instance.IsNoAd = true;
					}else if(productId == "com.dorrinex.tankamazing.prismtank")
					{
						UserData.instance.AddBoughtTank(MyTankType.MyTank_PrismTank.ToString());
						UserData.instance.IsNoAd = true;
					}else if(productId == "com.dorrinex.tankamazing.gianttank")
					{
						UserData.instance.AddBoughtTank(MyTankType.MyTank_GiantTank.ToString());
						UserData.instance.IsNoAd = true;
					}else if(productId == "com.dorrinex.tankamazing.supertank")
					{
						UserData.instance.AddBoughtTank(MyTankType.MyTank_SupperTank.ToString());
						UserData.instance.IsNoAd = true;
					}

					if(callbackAction != null)
					{
						callbackAction.Invoke (true);
					}

					// On iPhone the purchase callback and the restore callback both get the
					// result.
					if(restoreCallback != null)
					{
						restoreCallback.Invoke (true);
					}

				} else if(www.text == "0")
				{
					// The receipt is split at Length/2 across the action and the label; a
					// 10-character receipt, for example, gives characters 0-4 and 5-9.
					AnalysticManager.instance.SendEventHit(AnalysticCategory.PurchaseInfo, "hack1: " + productId + " ( " + data.recept.Substring(0 , data.recept.Length / 2) + ")" , data.recept.Substring(data.recept.Length / 2));
					if(callbackAction != null)
					{
						callbackAction.Invoke (false);
					}

					if(restoreCallback != null)
					{
						restoreCallback.Invoke (false);
					}
				} else if(www.error != null || www.text != "0")
				{
					UserData.instance.AddiOSPurchaseData(new iOSPurchaseData(productId , data.recept));
					if(callbackAction != null)
					{
						callbackAction.Invoke (false);
					}

					if(restoreCallback != null)
					{
						restoreCallback.Invoke (false);
					}
				}
			}
		}

		yield return 1;
	}

	/// <summary>
	/// Encodes the UTF-8 bytes as base64; "ab" becomes "YWI=".
	/// </summary>
	string Base64Encode(string plainText) {
		var plainTextBytes = System.Text.Encoding.UTF8.GetBytes(plainText);
		return System.Convert.ToBase64String(plainTextBytes);
	}

	/// <summary>
	/// Checks the saved iOS purchase again; with none (or off iOS) the callback gets false.
	/// </summary>
	public void RestorePurchase(Action<bool> callback = null)
	{
		// Stored before the coroutine starts, because the coroutine reads it only after its
		// request returns.
		restoreCallback = callback;
		if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
			StartCoroutine(_CheckValidPurchase(string.Empty));
		}
		else if(restoreCallback != null)
		{
			restoreCallback.Invoke (false);
		}
	}
}

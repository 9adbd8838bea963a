using UnityEngine;
using UnityEngine.Analytics;

public enum  AnalysticCategory
{
	Error,
	Register,
	Exchange,
	VideoAds,
	GiftcodeInput,
	NewVersionDownload,
	NewVersionUpdate,
	PurchaseInfo
}


public class AnalysticManager : MonoSingleton<AnalysticManager> {

	public void InitTracking()
	{
	}

	public void SendScreenHit(string screenName)
	{
	}

	public void SendEventHit(AnalysticCategory cate , string action , string label)
	{
	}
}

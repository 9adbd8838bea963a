/*
 * Defines event categories and a singleton whose tracking, screen-hit and event-hit methods have
 * empty bodies, so calls to them do nothing.
 */
using UnityEngine;

public enum  AnalysticCategory
{
	Error,
	Register,
	Exchange,
	VideoAds,
	GiftcodeInput,
	NewVersionDownload,
	NewVersionUpdate,
	PurchaseInfo,
	BuyCannon,
	Play,
	Etc,
	Dialog,
	Transaction,
	Rate,
	Online,
	ResultGame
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

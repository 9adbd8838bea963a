// Stand-in for the ads service: banners and init only log; no rewarded video is ever ready, and
// showing one answers false.
using System;
using UnityEngine;

public class AdController : MonoSingleton<AdController>
{
	public void InitAd() { Debug.Log("AdController.InitAd"); }
	public void ShowBanner() { Debug.Log("AdController.ShowBanner"); }
	public void HideBanner() { Debug.Log("AdController.HideBanner"); }
	public bool IsUnityRewardedVideoReady() { return false; }

	public void ShowUnityRewardedVideo(Action<bool> callback)
	{
		Debug.Log("AdController.ShowUnityRewardedVideo: no video");
		if (callback != null) callback(false);
	}
}

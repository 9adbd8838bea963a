/*
 * Rating prompt whose three answers each run the optional callback first, send an analytics event
 * and close the dialog. An event is also sent every time it opens.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Rate dialog.
/// </summary>
public class RateDialog : MonoBehaviour
{
    /// <summary>
    /// The callback OnYes/OnNo/OnNever.
    /// </summary>
    public Action callback;

    private void OnEnable()
    {
        AnalysticManager.instance.SendEventHit(AnalysticCategory.Rate, "rating dialog", "rating");
    }

    public void OnYes()
    {
        if (callback != null)
        {
            callback();
        }

        // Yes opens the rating page for the running platform's store; other platforms only write a
        // log line.
        if (Application.platform == RuntimePlatform.Android)
        {
            Application.OpenURL(AppStore.GooglePlayLink);
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            Application.OpenURL(AppStore.AppStoreLink);
        }
        else if (Application.platform == RuntimePlatform.OSXPlayer)
        {
            Application.OpenURL(AppStore.MacAppStoreLink);
        }
        else
        {
            Debug.Log("Go to Appstore");
        }

        // Yes and Never both set the neverRating preference to 1, while No leaves it unchanged.
        PlayerPrefs.SetInt("neverRating", 1);
        AnalysticManager.instance.SendEventHit(AnalysticCategory.Rate, "go to rate", "rating");
        gameObject.SetActive(false);
    }

    public void OnNo()
    {
        if (callback != null)
        {
            callback();
        }
        // No records its own event so the three answers can be told apart.
        AnalysticManager.instance.SendEventHit(AnalysticCategory.Rate, "dont rate", "rating");
        gameObject.SetActive(false);
    }

    public void OnNever()
    {
        if (callback != null)
        {
            callback();
        }
        PlayerPrefs.SetInt("neverRating", 1);
        AnalysticManager.instance.SendEventHit(AnalysticCategory.Rate, "never rate", "rating");
        gameObject.SetActive(false);
    }
}

/*
 * Fetches the locale, country flags, the remote version number and the server list over HTTP. It
 * caches the locale, flags and server list in PlayerPrefs so repeated calls can answer without a
 * request. On a cache miss each method starts one of two coroutines that wait on a WWW request and
 * pass the body or texture to a callback. An empty string or null stands for any error. The cached
 * locale expires after more than seven whole days, the server list after more than thirty minutes,
 * and flags never expire.
 */
using UnityEngine;
using System.Collections;
using System;
using SimpleJSON;

public class APIService : MonoSingleton<APIService> {

	/// <summary>
	/// The flag URL and both IAP check URLs are completed by appending query text at the call
	/// sites.
	/// </summary>
	public const string GET_LOCALE = "https://backend.example/tankamazing/getLocale.php";
	public const string GET_COUNTRY_FLAG = "https://backend.example/tankamazing/getCountryFlag.php?countryCode=";
	public const string GET_VERSION = "https://backend.example/tankamazing/getVersion.php";
	public const string GET_SERVER_LIST = "https://backend.example/tankamazing/getServerList.php";
	public const string CHECK_IAP_ANDROID = "https://backend.example/tankamazing/checkIAPAndroid.php";
	public const string CHECK_IAP_IOS = "https://backend.example/tankamazing/checkIAPiOS.php";
	public const string GOOGLE_PLAY_LINK = "https://play.google.com/store/apps/details?id=com.dorrinex.tankamazing";
	public const string APPLE_APP_STORE_LINK = "https://itunes.apple.com/np/app/tank-amazing-3d/id0000000000?mt=8";
	public const string APPLE_MAC_APP_STORE_LINK = "https://itunes.apple.com/app/tank-amazing-3d/id0000000000";

	public void GetLocale(Action<string> callback)
	{
		string cachedLocale = PlayerPrefs.GetString ("current_locale", string.Empty);
		// A missing timestamp parses as 0, so the span covers every tick since year 1 and the
		// cache counts as expired; a non-numeric stored string makes long.Parse throw.
		long cachedTime = long.Parse (PlayerPrefs.GetString ("current_locale_time", "0"));
		TimeSpan span = new TimeSpan (DateTime.Now.Ticks - cachedTime);

		GB.Log ("Cache locale: " + span.Days + " days");

		// Days counts whole days, so an entry 7 days 23 hours old is still used; it is refetched
		// only from 8 days on.
		if(span.Days > 7)
		{
			cachedLocale = string.Empty;
		}

		if(cachedLocale == string.Empty)
		{
			StartCoroutine (_API_Text (GET_LOCALE, delegate(string locale) {
				// Failures (empty string) and the response "0" are not cached but still reach the
				// callback, so callers must handle them.
				if(locale != string.Empty && locale != "0")
				{
					PlayerPrefs.SetString ("current_locale", locale);
					PlayerPrefs.SetString ("current_locale_time", DateTime.Now.Ticks.ToString ());
					PlayerPrefs.Save ();
				}
				callback.Invoke (locale);
			}));
		}
		else
		{
			callback.Invoke (cachedLocale);
		}
	}

	public void GetCountryFlag(string code, Action<Texture2D> callback)
	{
		// Each country code gets its own key, holding base64 PNG text.
		string cachedFlag = PlayerPrefs.GetString ("flag_" + code, string.Empty);

		if(cachedFlag == string.Empty)
		{
			StartCoroutine (_API_Texture (GET_COUNTRY_FLAG + code, delegate(Texture2D texture) {
				if(texture == null)
				{
					callback.Invoke (null);
				}
				else
				{
					// The texture is re-encoded to PNG so the cache path can rebuild it with
					// LoadImage.
					PlayerPrefs.SetString ("flag_" + code, Convert.ToBase64String (texture.EncodeToPNG ()));
					PlayerPrefs.Save ();
					callback.Invoke (texture);
				}
			}));
		}
		else
		{
			byte[] bytes = Convert.FromBase64String (cachedFlag);
			// LoadImage replaces the 2x2 size with the dimensions of the decoded image.
			Texture2D texture = new Texture2D (2, 2);
			texture.LoadImage (bytes);
			callback.Invoke (texture);
		}
	}

	public void GetRemoteVersion(Action<int> callback)
	{
		// This is never cached. The callback fires only for a non-empty response on Android,
		// iPhone or the macOS player; after a failed request, or on any other platform, it is
		// never called.
		StartCoroutine (_API_Text (GET_VERSION, delegate(string versionText) {
			GB.Log (versionText);
			if(versionText != string.Empty)
			{
				JSONNode node = JSON.Parse (versionText);

				if(Application.platform == RuntimePlatform.Android)
				{
					callback.Invoke (node ["android"].AsInt);
				}
				else if(Application.platform == RuntimePlatform.IPhonePlayer)
				{
					callback.Invoke (node ["ios"].AsInt);
				}
				else if(Application.platform == RuntimePlatform.OSXPlayer)
				{
					callback.Invoke (node ["mac"].AsInt);
				}
			}
		}));
	}

	public void GetServerList(Action<JSONArray> callback)
	{
		string cachedList = PlayerPrefs.GetString ("server_list", string.Empty);
		long cachedTime = long.Parse (PlayerPrefs.GetString ("server_list_time", "0"));
		TimeSpan span = new TimeSpan (DateTime.Now.Ticks - cachedTime);

		GB.Log ("cache server list" + span.Minutes.ToString () + " minutes");

		// Unlike the locale check this uses TotalMinutes, so 30.5 minutes is already stale; the
		// log above shows only the Minutes component (0-59).
		if(span.TotalMinutes > 30)
		{
			cachedList = string.Empty;
		}

		if(cachedList == string.Empty)
		{
			StartCoroutine (_API_Text (GET_SERVER_LIST, delegate(string text) {
				// On a failed request this falls back to the stored list even when it is stale,
				// because the stale value was cleared only in the local variable. It passes null
				// only when nothing was ever stored.
				if(text == string.Empty)
				{
					if(PlayerPrefs.GetString ("server_list", string.Empty) != string.Empty)
					{
						JSONNode oldNode = JSONNode.LoadFromBase64 (PlayerPrefs.GetString ("server_list"));
						callback.Invoke (oldNode.AsArray);
					}
					else
					{
						callback.Invoke (null);
					}
				}
				else
				{
					JSONNode node = JSON.Parse (text);
					// Stored in SimpleJSON's base64 form, which LoadFromBase64 reads back on the
					// cache path.
					PlayerPrefs.SetString ("server_list", node.SaveToBase64 ());
					PlayerPrefs.SetString ("server_list_time", DateTime.Now.Ticks.ToString ());
					PlayerPrefs.Save ();
					callback.Invoke (node.AsArray);
				}
			}));
		}
		else
		{
			JSONNode node = JSONNode.LoadFromBase64 (cachedList);
			callback.Invoke (node.AsArray);
		}
	}

	/// <summary>
	/// Yields until the request finishes. On any error the callback gets string.Empty, so callers
	/// cannot tell an empty body from a failure.
	/// </summary>
	IEnumerator _API_Text(string url, Action<string> callback)
	{
		WWW w = new WWW (url);
		yield return w;

		if(w.error == null)
		{
			callback.Invoke (w.text);
		}
		else
		{
			callback.Invoke (string.Empty);
		}
	}

	/// <summary>
	/// Same as _API_Text, but it passes the downloaded texture, or null on error.
	/// </summary>
	IEnumerator _API_Texture(string url, Action<Texture2D> callback)
	{
		WWW w = new WWW (url);
		yield return w;

		if(w.error == null)
		{
			callback.Invoke (w.texture);
		}
		else
		{
			callback.Invoke (null);
		}
	}
}

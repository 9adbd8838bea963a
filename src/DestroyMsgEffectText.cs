using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// Shows "you destroyed" with the name of the tank the player has just destroyed online, for
/// showTime seconds.
/// </summary>
public class DestroyMsgEffectText : MonoBehaviour {

	public static DestroyMsgEffectText instance;
	public Text text;
	public float showTime = 2f;

	void Awake () {
		instance = this;
		text.gameObject.SetActive (false);
	}

	public void StartEffect(string name)
	{
		text.text = string.Format (LanguageManager.instance.GetStringByKey ("destroy_msg"), name);
		text.gameObject.SetActive (true);
		StopAllCoroutines ();
		StartCoroutine (_Hide ());
	}

	IEnumerator _Hide()
	{
		yield return new WaitForSeconds (showTime);
		text.gameObject.SetActive (false);
	}
}

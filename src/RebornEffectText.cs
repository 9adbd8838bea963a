using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// Shows its text for showTime seconds when the player's online tank is reborn.
/// </summary>
public class RebornEffectText : MonoBehaviour {

	public static RebornEffectText instance;
	public Text text;
	public float showTime = 2f;

	void Awake () {
		instance = this;
		text.gameObject.SetActive (false);
	}

	public void StartEffect()
	{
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

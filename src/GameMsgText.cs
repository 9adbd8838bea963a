using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The online match's message lines (chat and kills): each line shows for showTime seconds.
/// </summary>
public class GameMsgText : MonoBehaviour {

	public static GameMsgText instance;
	public Text text;
	public float showTime = 5f;
	private List<string> msgs = new List<string>();

	void Awake () {
		instance = this;
		text.text = string.Empty;
	}

	public void PushMsg(string msg)
	{
		msgs.Add (msg);
		text.text = string.Join ("\n", msgs.ToArray ());
		StartCoroutine (_RemoveMsg (msg));
	}

	IEnumerator _RemoveMsg(string msg)
	{
		yield return new WaitForSeconds (showTime);
		msgs.Remove (msg);
		text.text = string.Join ("\n", msgs.ToArray ());
	}
}

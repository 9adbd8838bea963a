/*
 * While enabled, cycles a label through "Loading" with zero to three dots every 0.4 seconds.
 * Disabling stops the cycle; enabling again restarts from the plain word.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class LoadingEffect : MonoBehaviour {

	public Text text;
	private int ind;
	string[] state = new string[]{ "Loading","Loading.","Loading..","Loading..." };


	void OnEnable()
	{
		ind = 0;
		StartCoroutine (this._Loading ());

	}

	void OnDisable()
	{
		this.StopAllCoroutines ();
	}

	IEnumerator _Loading()
	{
		while(true)
		{
			yield return new WaitForSeconds (0.4f);
			// Shows state[ind] and then advances the index; wrapping at 4 keeps it inside the
			// array.
			text.text = state[ind++];

			if(ind >= state.Length)
			{
				ind = 0;
			}
		}
	}

	public void StopEffect()
	{
		StopAllCoroutines ();
	}

}

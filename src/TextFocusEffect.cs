/*
 * Pulses a text's alpha between 1 and 0.5, easing each way over just under a second and reversing
 * once it is within 0.01 of the target.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextFocusEffect : MonoBehaviour {

	public Text text;

	// Use this for initialization
	void Start () {
	
	}

	private float len;
	private float from = 1;
	private float target = 0.5f;
	// Update is called once per frame
	void Update () {
		len += Time.deltaTime;
		// len counts seconds and Lerp clamps it at 1. Going from 1 to 0.5, t reaches 0.51 when len
		// is 0.98, which is when the direction flips.
		float t = Mathf.Lerp (from, target, len);

		if (t <= 0.51f && target == 0.5f) {
			target = 1;
			from = 0.5f;
			len = 0;
		} else if (t >= 0.99f && target == 1) {
			target = 0.5f;
			from = 1;
			len = 0;
		}

	
		text.color = new Color (text.color.r, text.color.g, text.color.b, t);
	}
}

/*
 * Treats the looked-up string as a String.Format pattern filled from values; "{0} gold" with
 * values {"5"} gives "5 gold". It keeps the original font for every language.
 */
using UnityEngine;
using System;

public class LocalizationPattern : Localization {

	public string[] values;

	public override void SetLanguage(string lang)
	{
		if(text == null)
			return;
		
		string value = this.GetValue ();
			
		value = String.Format (value, values);

		text.text = value;
	}
}

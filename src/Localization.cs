/*
 * Registers each localized Text with LanguageManager for as long as it exists and fills it from
 * langResource[key][language]. When the value for that language is null or empty it falls back to
 * the ENGLISH entry. VIETNAM swaps in a shared font loaded once from Resources; other languages
 * restore the font the Text had at Awake. UpdateLanguage applies the current language again.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class Localization : MonoBehaviour {

	public string key;

	static public Font VNFont = null;

	protected Text text;

	protected Font mainFont;

	void Awake()
	{
		LanguageManager.instance.textList.Add (this);
		text = this.GetComponent<Text> ();
		// Captured once so that switching away from VIETNAM can restore it.
		mainFont = text.font;

		if(Localization.VNFont == null)
		{
			Localization.VNFont = Resources.Load<Font>("Tahoma");
		}

		SetLanguage (LanguageManager.instance.CurrentLanguage);
	}

	void OnDestroy()
	{
		LanguageManager.instance.textList.Remove (this);
	}

	public void SetLanguage(Language lang)
	{
		SetLanguage (lang.ToString ());
	}

	public virtual void SetLanguage(string lang)
	{
		if(text == null)
			return;
		
		if(lang == Language.VIETNAM.ToString())
		{

			text.font = Localization.VNFont;
		} else
		{
			text.font = mainFont;
		}

		string value = this.GetValue ();

		text.text = value;
	}

	public void UpdateLanguage()
	{
		this.SetLanguage (LanguageManager.instance.CurrentLanguage);
	}

	public string GetValue(string lang="")
	{
		// The empty default stands for the current language.
		if(lang == string.Empty)
		{
			lang = LanguageManager.instance.CurrentLanguage;
		}

		string value = LanguageManager.instance.langResource [key] [lang].Value;

		if(string.IsNullOrEmpty(value))
		{
			value = LanguageManager.instance.langResource [key] ["ENGLISH"].Value;
		}

		return value;
	}

	public Text GetText()
	{
		return this.text;
	}
}

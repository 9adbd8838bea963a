using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

public enum Language
{
	ENGLISH,
	VIETNAM
}

/// <summary>
/// The game's texts, read from Resources/Language: a JSON object of keys, each holding its text per
/// Language name, e.g. {"level": {"ENGLISH": "Level", "VIETNAM": "Màn"}}. The current language
/// name is kept in PlayerPrefs; a text missing in it falls back to English.
/// </summary>
public class LanguageManager : MonoSingleton<LanguageManager> {

	public List<Localization> textList = new List<Localization>();
	public JSONNode langResource;

	public string CurrentLanguage
	{
		get { return PlayerPrefs.GetString("language", Language.ENGLISH.ToString()); }
		set
		{
			PlayerPrefs.SetString("language", value);
			PlayerPrefs.Save();
		}
	}

	void Awake()
	{
		langResource = JSON.Parse(Resources.Load<TextAsset>("Language").text);
	}

	/// <summary>
	/// Every live Localization text changes to the new language at once.
	/// </summary>
	public void SwitchLanguage(string lang)
	{
		CurrentLanguage = lang;
		foreach(Localization text in textList)
		{
			text.UpdateLanguage();
		}
	}

	public string GetStringByKey(string key)
	{
		string value = langResource[key][CurrentLanguage].Value;
		if(string.IsNullOrEmpty(value))
		{
			value = langResource[key][Language.ENGLISH.ToString()].Value;
		}
		return value;
	}
}

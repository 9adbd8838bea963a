/*
 * A toggle for one language. It starts on when its Language matches the current one, and selecting
 * it switches the language and copies its flag sprite into the language dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class LanguageSelection : MonoBehaviour {

	public Language lang;
	public Toggle toggle;
	public Image flag;
	// Use this for initialization
	void Start () {
		if (LanguageManager.instance.CurrentLanguage == lang.ToString ())
		{
			toggle.isOn = true;
		} else
		{
			toggle.isOn = false;
		}
	}


	public void OnLangSelect(bool e)
	{
		if(e)
		{
			// Switches by the GameObject's name, not by lang, so the name must match a language
			// key.
			LanguageManager.instance.SwitchLanguage(this.gameObject.name);
			HUDMenuController.instance.languageDialog.flagWillBeChanged.sprite = flag.sprite;
		}
	}
}

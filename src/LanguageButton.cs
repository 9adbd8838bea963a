/*
 * Shows the current language's flag by copying the sprite from the entry whose GameObject name
 * equals the current language. HUDMenuController must be set up first.
 */
using UnityEngine;
using UnityEngine.UI;

public class LanguageButton : MonoBehaviour {

	// Use this for initialization
	void Start () {
		foreach(LanguageSelection lang in HUDMenuController.instance.languageDialog.flag){
			if(lang.gameObject.name== LanguageManager.instance.CurrentLanguage){
				HUDMenuController.instance.languageDialog.flagWillBeChanged.sprite = lang.flag.sprite;
				break;
			}
		}
	}
}

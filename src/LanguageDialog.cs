using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The flags to pick a language from; flagWillBeChanged is the menu's language button image,
/// which shows the current flag.
/// </summary>
public class LanguageDialog : MonoBehaviour {
	public LanguageSelection[] flag;
	public Image flagWillBeChanged;

	public void OnBack(){
		gameObject.SetActive (false);
	}
}

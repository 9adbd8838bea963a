using UnityEngine;
using UnityEngine.UI;

public class HelpDesktopDialog : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	public void OnBackButton() {
		// The dialog is destroyed, not hidden, so it has to be created again to show a second
		// time.
		Destroy (this.gameObject);
	}
}

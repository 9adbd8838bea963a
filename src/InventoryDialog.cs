/*
 * Play starts the game scene at level 1, setting the level before the load begins.
 */
using UnityEngine;
using UnityEngine.UI;

public class InventoryDialog : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}

	public void OnPlayButton() {
		UserData.instance.PlayingLevel = 1;
		SceneManager.instance.LoadScene (SceneName.game);
	}
}

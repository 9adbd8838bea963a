/*
 * Tank dialog whose play button, which loads the game scene, is hidden unless opened in the menu
 * scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class YourTankDialog : BaseDialog {
	public GameObject playButton;

	// Use this for initialization
	void Start () {
		if(Application.loadedLevelName != "menu")
		{
			playButton.SetActive(false);
		}
	}

	public void OnPlayButton()
	{
		SceneManager.instance.LoadScene(SceneName.game);
	}
}

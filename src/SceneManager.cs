using UnityEngine;

public enum SceneName
{
	menu,
	game,
	shop,
	main,
	online_map1
}

/// <summary>
/// Scene object of the init scene, kept across scenes. Every scene change goes through LoadScene,
/// which clears the enemy list Tank3D keeps for one match.
/// </summary>
public class SceneManager : MonoBehaviour {

	public static SceneManager instance;

	void Awake () {
		instance = this;
		DontDestroyOnLoad (this.gameObject);
	}

	public void LoadScene(SceneName scene)
	{
		Tank3D.oppTank.Clear ();
		Application.LoadLevel (scene.ToString ());
	}
}

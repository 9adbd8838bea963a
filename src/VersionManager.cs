using UnityEngine;

/// <summary>
/// Scene object of the init scene, kept across scenes. It asks the backend for the newest build
/// number of this platform; a higher one than currentVersion means a new version is out.
/// </summary>
public class VersionManager : MonoBehaviour {

	public static VersionManager instance;
	public int currentVersion = 1;
	public bool hasNewVersion = false;

	void Awake () {
		instance = this;
		DontDestroyOnLoad (this.gameObject);
	}

	void Start () {
		APIService.instance.GetRemoteVersion (delegate(int version) {
			hasNewVersion = version > currentVersion;
		});
	}
}

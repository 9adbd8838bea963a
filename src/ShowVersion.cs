/*
 * Writes "Build " followed by the current version from VersionManager into the label once, at
 * Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShowVersion : MonoBehaviour {
    public Text version;

    void Start() {
        version.text = "Build " + VersionManager.instance.currentVersion.ToString();
    }
}

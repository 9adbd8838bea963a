/*
 * Hides this object when running as a macOS standalone player.
 */
using UnityEngine;

public class FBButtonOnOff : MonoBehaviour
{
	// Use this for initialization
	void Start ()
    {
        if (Application.platform == RuntimePlatform.OSXPlayer)
        {
            gameObject.SetActive(false);
        }
	}
}

/*
 * Room detail panel that HUDRoom shows or hides by toggling its own GameObject.
 */
using UnityEngine;

public class InRoom : MonoBehaviour 
{

    public InRoomControl control;
	// Use this for initialization
	void Start () 
    {
	
	}

    public void ShowRoomDetail()
    {
        gameObject.SetActive(true);
    }

    public void CloseRoomDetail()
    {
        gameObject.SetActive(false);
    }
}

/*
 * Holds three slot click handlers, each with an empty body.
 */
using UnityEngine;

public class SlotSelect : MonoBehaviour {
	public void Slot1Click(){
	}
	public void Slot2Click(){
	}
	public void Slot3Click(){
	}
}

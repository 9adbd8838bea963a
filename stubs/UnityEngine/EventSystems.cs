// Part of the stand-in for the Unity engine: the event system, which finds no UI under the pointer.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	public class EventSystem
	{
		public static EventSystem current { get; } = new EventSystem();
		// Selectable.Select() sets it; a new press (the host's touch) clears it, as the input module
		// does for a press on no UI.
		public GameObject currentSelectedGameObject { get; internal set; }
		public bool IsPointerOverGameObject() { return false; }
		public bool IsPointerOverGameObject(int pointerId) { return false; }
		public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults) { raycastResults.Clear(); }
	}

	public class PointerEventData
	{
		public PointerEventData(EventSystem eventSystem) { }
		public Vector2 position { get; set; }
	}

	public struct RaycastResult
	{
		public GameObject gameObject { get; set; }
	}
}

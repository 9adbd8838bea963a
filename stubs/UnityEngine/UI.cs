// Part of the stand-in for the Unity engine: the UI components (UnityEngine.UI), kept as plain state.
namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour
	{
		public Color color = new Color(1, 1, 1, 1);
	}

	public class MaskableGraphic : Graphic { }

	public class Text : MaskableGraphic
	{
		public string text = "";
		public Font font;
	}

	public class Image : MaskableGraphic
	{
		public Sprite sprite;
	}

	public class Selectable : MonoBehaviour
	{
		public bool interactable = true;
		public void Select() { EventSystems.EventSystem.current.currentSelectedGameObject = gameObject; }
	}

	public class Button : Selectable { }

	public class Slider : Selectable
	{
		public float value;
	}

	public class Toggle : Selectable
	{
		public ToggleGroup group;
		bool on;

		// Turning a grouped toggle on turns the others of its group off.
		public bool isOn
		{
			get { return on; }
			set
			{
				on = value;
				if (value && group != null)
					foreach (GameObject g in EngineHost.SceneObjects)
						foreach (Toggle t in g.GetComponents<Toggle>())
							if (t != this && t.group == group)
								t.on = false;
			}
		}
	}

	public class ToggleGroup : MonoBehaviour { }

	public class InputField : Selectable
	{
		public string text = "";
		public void ActivateInputField() { }
	}
}

/*
 * Copies the slider's current value into a text label when OnChange runs.
 */
using UnityEngine;
using UnityEngine.UI;

public class GBSlider : MonoBehaviour 
{
	public Slider slider;
	public Text followValue;
	
	public void OnChange()
	{
		followValue.text = slider.value.ToString();
	}
}

using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Model slider index.
/// </summary>
public class ModelSliderIndex : MonoBehaviour
{
    /// <summary>
    /// The slider.
    /// </summary>
    public Slider slider;

    private void Start()
    {
    }
}

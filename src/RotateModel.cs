using UnityEngine;

/// <summary>
/// Rotate model.
/// </summary>
public class RotateModel : MonoBehaviour
{
    private void Start()
    {
    }

    /// <summary>
    /// Rotates the model.
    /// </summary>
    private void Update()
    {
        transform.Rotate(new Vector3(0, 0.6f, 0));
    }
}

/*
 * Drives a second follow camera with its own target, edge bounds and static instance, using the
 * same easing, clamping and yaw as the main follow camera.
 */
using UnityEngine;

/// <summary>
/// Same behaviour as SmoothFollowCam, at its lerp rate SmoothFollowCam.DAM.
/// </summary>
public class SmoothFollowCamExplode : MonoBehaviour
{
    public float edgeLeft, edgeRight, edgeTop, edgeBottom;

    public GameObject target;

    float distance;
    Vector3 toPos;
    bool isVibrating;

    float height = 70f;

    private static SmoothFollowCamExplode _instance;

    public static SmoothFollowCamExplode instance
    {
        get
        {
            return _instance;
        }
    }

    void Awake()
    {
        // Each Awake overwrites the static instance, so when there are several of these cameras
        // the last one awakened wins. The height is taken once here and kept by every Update.
        _instance = this;

        height = transform.position.y;
    }

    // Use this for initialization
    void Start()
    {
        // The pitch is read only at Start, so changing the pitch later does not update the
        // distance.
        distance = transform.position.y / Mathf.Tan(transform.rotation.eulerAngles.x * Mathf.Deg2Rad);
    }

    // Update is called once per frame
    void Update()
    {
        if (target == null) return;

        Vector3 pos = target.transform.position;
        pos.z -= distance;

        if (pos.x < edgeLeft)
        {
            pos.x = edgeLeft;
        }
        else if (pos.x > edgeRight)
        {
            pos.x = edgeRight;
        }

        if (pos.z < edgeBottom)
        {
            pos.z = edgeBottom;
        }
        else if (pos.z > edgeTop)
        {
            pos.z = edgeTop;
        }

        // This uses the main camera's rate, so changing SmoothFollowCam.DAM changes both cameras.
        float x = Mathf.Lerp(transform.position.x, pos.x, SmoothFollowCam.DAM * Time.deltaTime);
        float z = Mathf.Lerp(transform.position.z, pos.z, SmoothFollowCam.DAM * Time.deltaTime);

        transform.position = new Vector3(x, height, z);

        transform.eulerAngles = new Vector3(transform.rotation.eulerAngles.x, -transform.position.x / 10, transform.rotation.eulerAngles.z);
    }

    public void VibrateCamera(int level = 1)
    {
        // Each offset is -1 or +1, because an int Random.Range(-1, 1) gives -1 or 0 and
        // Mathf.Sign(0) is 1.
        float dx = Mathf.Sign(Random.Range(-1, 1));
        float dz = Mathf.Sign(Random.Range(-1, 1));

        transform.position = new Vector3(transform.position.x + dx, height, transform.position.z + dz);
    }
}

/*
 * Keeps the camera at a fixed height and pitch, easing it toward a point behind the target that is
 * clamped to the edge bounds. After VibrateCamera shifts it, later Updates ease it back.
 */
using UnityEngine;

public class SmoothFollowCam : MonoBehaviour {
    public float edgeLeft, edgeRight, edgeTop, edgeBottom;
    /// <summary>
    /// At 60 fps the factor is 0.9 / 60 = 0.015, so each frame closes 1.5% of the remaining gap.
    /// </summary>
    public const float DAM = 0.9f; // 0 ~ 1

    public GameObject target;

    float distance;
    Vector3 toPos;
    bool isVibrating;

    float height = 70f;

    private static SmoothFollowCam _instance;

    public static SmoothFollowCam instance
    {
        get
        {
            return _instance;
        }
    }

    void Awake()
    {
        _instance = this;

        height = transform.position.y;
    }

    // Use this for initialization
    void Start()
    {
        // This is the horizontal offset at which the view axis meets y = 0: height 70 at pitch 45°
        // gives 70 / tan 45° = 70.
        distance = transform.position.y / Mathf.Tan(transform.rotation.eulerAngles.x * Mathf.Deg2Rad);
    }

    public AudioListener auListener;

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

        float x = Mathf.Lerp(transform.position.x, pos.x, DAM * Time.deltaTime);
        float z = Mathf.Lerp(transform.position.z, pos.z, DAM * Time.deltaTime);

        transform.position = new Vector3(x, height, z);

        // The yaw follows x: at x = 50 the camera turns to -5°.
        transform.eulerAngles = new Vector3(transform.rotation.eulerAngles.x, -transform.position.x / 10, transform.rotation.eulerAngles.z);
    }

    public void VibrateCamera(int level = 1)
    {
        // An int Random.Range(-1, 1) gives -1 or 0, and Mathf.Sign(0) is 1, so each offset is
        // exactly -1 or +1.
        float dx = Mathf.Sign(Random.Range(-1, 1));
        float dz = Mathf.Sign(Random.Range(-1, 1));

        transform.position = new Vector3(transform.position.x + dx, height, transform.position.z + dz);
    }
}

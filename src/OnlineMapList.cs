/*
 * Holds inspector-assigned map models, preview textures and sample room names, exposed through a
 * static instance that is set in Awake.
 */
using UnityEngine;

public class OnlineMapList : MonoBehaviour
{

    public static OnlineMapList _instance;

    public MapDataModel[] mapModel;
    public Texture[] mapPreview;
    public string[] sampleRoomName;


    public static OnlineMapList instance
    {
        get
        {
            return _instance;
        }
    }

    // Use this for initialization
    void Awake()
    {
        _instance = this;
    }

}

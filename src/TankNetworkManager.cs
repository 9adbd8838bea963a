using System;
using UnityEngine;

/// <summary>
/// Init-scene object kept across scenes: creates TankOnline, connects to the lobby and to rooms,
/// and acts each frame on the room replies that RoomLogic leaves in FLAG and recvObject.
/// </summary>
public class TankNetworkManager : MonoBehaviour
{
    public static TankNetworkManager instance;

    public static byte FLAG;
    public static object recvObject;

    /// <summary>
    /// Called once the handshake of the pending connection has ended.
    /// </summary>
    Action<ConnectStatus> connectCallback;

    void Awake()
    {
        instance = this;
        DontDestroyOnLoad(gameObject);
        TankOnline.Init();
    }

    /// <summary>
    /// Connects to TankOnline's server and port; a connected lobby asks for its rooms.
    /// </summary>
    public void ConnectToserver(Action<ConnectStatus> callback)
    {
        TankOnline.instance.Disconnect();
        connectCallback = (status) => {
            if (status == ConnectStatus.Connected)
            {
                TankOnline.instance.roomLogic.ClearRooms();
                TankOnline.instance.GetRoomsRequest();
            }
            callback(status);
        };
        TankOnline.instance.Connect();
    }

    /// <summary>
    /// Connects and hides the message dialog once the handshake has ended, if hideMessage.
    /// </summary>
    public void ConnectToserver(bool hideMessage)
    {
        ConnectToserver((status) => {
            if (hideMessage)
                TankMsgDialog.instance.Hide();
        });
    }

    public void JoinRoomRequest(ushort port, string password)
    {
        TankOnline.instance.JoinRoomRequest(port, password);
    }

    /// <summary>
    /// Leaves the lobby for the room's port on the same server; after the handshake, UDP starts and
    /// the match scene loads.
    /// </summary>
    public void ConnectToRoom(S_ROOM_DATA data)
    {
        TankOnline.instance.Disconnect();
        connectCallback = (status) => {
            if (status == ConnectStatus.Connected)
            {
                TankOnline.instance.StartReceivingUdp();
                HUDRoom.instance.OnCreatedRoom();
                return;
            }

            TankMsgDialog.instance.SetMessage(LanguageManager.instance.GetStringByKey("cannot_connect")).SetOnOKListener((dialog) => {
                dialog.Hide();
            }).Show();
        };
        TankOnline.instance.Connect(string.Empty, data.port);
    }

    void Update()
    {
        if (connectCallback != null && TankOnline.instance.status != ConnectStatus.Connecting)
        {
            Action<ConnectStatus> callback = connectCallback;
            connectCallback = null;
            callback(TankOnline.instance.status);
        }

        byte flag = FLAG;
        FLAG = 0;
        S_ROOM_DATA room = new S_ROOM_DATA();

        if (flag == (byte)ResponseType.S_JOIN_ROOM_IN)
        {
            // An empty text tells the join dialog that the room was entered.
            byte result = ((S_JOIN_ROOM_IN)recvObject).result;
            TankMsgDialog.instance.RunCallback(result == S_JOIN_ROOM_IN.EXIST_ROOM_OK ? string.Empty
                : result == S_JOIN_ROOM_IN.EXIST_ROOM_BAD_PASS ? "Wrong password!" : "The room is closed!");
        }
        else if (flag == (byte)ResponseType.S_ROOM_DATA_STATUS)
        {
            room.port = ((S_ROOM_DATA_STATUS)recvObject).port;
            ConnectToRoom(room);
        }
        else if (flag == (byte)RequestType.S_QUEUE_CHAMPI)
        {
            room.port = ((S_QUICK_PLAY_INFO_IN)recvObject).port;
            ConnectToRoom(room);
        }
    }
}

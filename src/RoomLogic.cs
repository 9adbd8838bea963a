using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class RoomLogic
{
    private TankOnline tankOnline;
    private List<S_ROOM_DATA> rooms = new List<S_ROOM_DATA>();

    public RoomLogic(TankOnline tankOnline)
    {
        this.tankOnline = tankOnline;
    }

    /// <summary>
    /// When send a room data request, serve will push all available room
    /// each push room is a response room data
    /// </summary>
    /// <param name="data">Room data</param>
    public void AddRoom(S_ROOM_DATA data)
    {
        // S_ROOM_DATA is a struct, so no match gives a default value with port 0; port 0 therefore
        // means "not listed". A newer entry for the same port replaces the old one.
        S_ROOM_DATA datum = rooms.Where(c => c.port == data.port).FirstOrDefault();
        if (datum.port == 0)
        {
            rooms.Add(data);
        }
        else
        {
            rooms.Remove(datum);
            rooms.Add(data);
        }
    }

    /// <summary>
    /// Retrieve room data list.
    /// </summary>
    /// <returns>Room data list</returns>
    public List<S_ROOM_DATA> GetRooms()
    {
        // Returns the live list, not a copy; later responses change it in place.
        return rooms;
    }

    /// <summary>
    /// Clear room data. Should call this method before sending a room data request
    /// in order to get fresh data
    /// </summary>
    public void ClearRooms()
    {
        rooms.Clear();
    }

    /// <summary>
    /// Remove room by port
    /// </summary>
    /// <param name="port">Port</param>
    public void RemoveBy(ushort port)
    {
        S_ROOM_DATA datum = rooms.Where(c => c.port == port).FirstOrDefault();
        if (datum.port > 0)
        {
            rooms.Remove(datum);
        }
    }


    /// <summary>
    /// Request to build new room
    /// </summary>
    /// <param name="data">Room data</param>
    public void CreateRoomRequest(S_ROOM_DATA data)
    {
        byte[] bytes = NetworkUtils.StructureToByteArray((byte)RequestType.S_ROOM_DATA_REQUEST, data); // can use userid for funny
        tankOnline.tcp.Send(bytes);
    }

    /// <summary>
    /// The response when build room request done. 
    /// Note: we just get response, but the server temper to create room in background
    /// We had to test the create room to shore that new room is really exists.
    /// </summary>
    /// <param name="bytes">Response data</param>
    public void CreateRoomResponse(byte[] bytes)
    {
        S_ROOM_DATA_STATUS recvObject = NetworkUtils.ByteArrayToStructure<S_ROOM_DATA_STATUS>(bytes);
        // Handlers only store the result and a flag in TankNetworkManager statics; the reply is
        // acted on there, not here.
        TankNetworkManager.FLAG = (byte)ResponseType.S_ROOM_DATA_STATUS;
        TankNetworkManager.recvObject = recvObject;
    }

    /// <summary>
    /// Request to get some available room data
    /// </summary>
    public void RoomDataRequest()
    {
        byte[] bytes = NetworkUtils.StructureToByteArray((byte)RequestType.S_ROOM_REQ, default(S_ROOM_DATA_REQUEST)); // can use userid for funny
        this.tankOnline.tcp.Send(bytes);
    }

    /// <summary>
    /// Room data response. Server will send (b+) response data one by one for room data 
    /// request
    /// </summary>
    /// <param name="bytes">Response data</param>
    public void RoomDataResponse(byte[] bytes)
    {
        var recvObject = NetworkUtils.ByteArrayToStructure<S_ROOM_DATA>(bytes);
        AddRoom(recvObject);
    }

    /// <summary>
    /// Request to join a room by port and password. Password is empty if the room does not 
    /// has any password.
    /// </summary>
    /// <param name="port">Room port</param>
    /// <param name="password">Room password</param>
    public void JoinRoomRequest(ushort port, string password)
    {
        S_JOIN_ROOM_OUT joinRoomOut = new S_JOIN_ROOM_OUT();
        joinRoomOut.port = port;
        joinRoomOut.password = password;

        byte[] bytes = NetworkUtils.StructureToByteArray((byte)RequestType.S_ROOM_JOIN_ROOM, joinRoomOut); // can use userid for funny
        tankOnline.tcp.Send(bytes);
    }

    /// <summary>
    /// Join room response, should get result EXIST_ROOM_OK or EXIST_ROOM_BAD_PASS
    /// UnityCallback for any join room request
    /// </summary>
    /// <param name="bytes"></param>
    public void JoinRoomResponse(byte[] bytes)
    {
        S_JOIN_ROOM_IN joinRoomIn = NetworkUtils.ByteArrayToStructure<S_JOIN_ROOM_IN>(bytes);
        TankNetworkManager.FLAG = (byte)ResponseType.S_JOIN_ROOM_IN;
        TankNetworkManager.recvObject = joinRoomIn;
    }

    public void RoomCloseEvent(byte[] bytes)
    {
        S_ROOM_CLOSE roomClose = NetworkUtils.ByteArrayToStructure<S_ROOM_CLOSE>(bytes);
        RemoveBy(roomClose.port);
    }

    public void QuickPlayRequest()
    {
        S_REQUEST request;
        request.unused = 69;

        byte[] bytes = NetworkUtils.StructureToByteArray((byte)RequestType.S_REQ_THAM_CHIEN, request);
        tankOnline.tcp.Send(bytes);
    }

    public void QuickPlayResponse(byte[] bytes)
    {
        S_QUICK_PLAY_INFO_IN quickPlayIn = NetworkUtils.ByteArrayToStructure<S_QUICK_PLAY_INFO_IN>(bytes);
        // This flag too is taken from RequestType, matching the dispatch in OnTcpReceived.
        TankNetworkManager.FLAG = (byte)RequestType.S_QUEUE_CHAMPI;
        TankNetworkManager.recvObject = quickPlayIn;
    }
}

using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Represent the server/room connection
/// Every methods inside this object are equivalent with a command or a notification
/// Should be a Singleton object
/// </summary>
public class TankOnline : INetworkDelegate
{
    /// <summary>
    /// Port of the room server last passed to Connect(roomIp, roomPort), kept together with
    /// lastRoomIP.
    /// </summary>
    public int lastRoomPort;

    // Default server
    public string server = "192.168.1.68";
    public int port = 55199;

    // Last server
    public string lastRoomIP = string.Empty;

    /// <summary>
    /// Tankers known in the current room
    /// </summary>
    public List<OnlineTanker> TankList = new List<OnlineTanker>();

    /// <summary>
    /// Reads the saved name from PlayerPrefs and registers this object as the TCP delegate, so
    /// every TCP packet is routed to OnTcpReceived.
    /// </summary>
    public TankOnline()
    {
        this.myName = PlayerPrefs.GetString("tankname", "Soviet");
        this.status = ConnectStatus.Disconnected;
        this.tcp = GBTcpClient.instance;
        this.tcp.NetworkDelegate = this;

        // The three logic objects hold this instance, so they must be built after tcp is assigned
        // and before any packet arrives.
        this.authenticateLogic = new AuthenticateLogic(this);
        this.roomLogic = new RoomLogic(this);
        this.realtimeLogic = new RealtimeLogic(this);

        // "0" stays the locale until the GetLocale callback returns; player info sent before then
        // carries "0".
        this.currentLocale = "0";
        APIService.instance.GetLocale((string ccode) =>
        {
            this.currentLocale = ccode;
        });
    }

    // -----------------------------------------------------
    #region Network Properties
    //
    // TCP client, will handle every commands.
    //
    public GBTcpClient tcp { get; set; }
    //
    // UDP client, only handle realtime notifications.
    //
    public GBUdpClient udp { get; set; }
    //
    // Connection status
    //
    public ConnectStatus status { get; set; }

    #endregion

    #region Player properties
    public string myName { get; set; }

    public uint myId { get; set; }

    public byte onplayingMapId { get; set; }

    /// <summary>
    /// Current playing map asset bundle path
    /// </summary>
    public string onplayingMapResource { get; set; }

    /// <summary>
    /// Current language
    /// </summary>
    public string currentLocale { get; set; }

    #endregion
    // -----------------------------------------------------
    #region Other managers
    /// <summary>
    /// INetworkDelegate implement
    /// Process to any command handler
    /// </summary>
    public AuthenticateLogic authenticateLogic;

    /// <summary>
    /// INetworkDelegate implement
    /// Process to any room data command handle
    /// </summary>
    public RoomLogic roomLogic;

    /// <summary>
    /// INetworkDelegate implement
    /// Process to any realtime logic
    /// </summary>
    public RealtimeLogic realtimeLogic;

    #endregion

    // -----------------------------------------------------
    #region Static 

    private static TankOnline _instance;

    /// <summary>
    /// Init the client object
    /// </summary>
    /// <returns></returns>
    public static TankOnline Init()
    {
        // Each call replaces the static instance, so logic objects built by an earlier call still
        // point at the old client.
        _instance = new TankOnline();

        return _instance;
    }

    /// <summary>
    /// The static instance.
    /// </summary>
    public static TankOnline instance
    {
        get
        {
            return _instance;
        }
    }

    #endregion
    // -----------------------------------------------------


    #region Connection manipulators
    /// <summary>
    /// Connect to the default server
    /// </summary>
    public void Connect()
    {
        // Status stays Connecting until S_VALIDATE_OK_IN sets Connected or Disconnected.
        this.status = ConnectStatus.Connecting;
        this.tcp.Connect(server, port);
    }

    /// <summary>
    /// Connect to a room server
    /// </summary>
    /// <param name="roomIp">Room server ip address</param>
    /// <param name="roomPort">Room server port</param>
    public void Connect(string roomIp, int roomPort)
    {
        // An empty room address falls back to the default server, and that resolved address is
        // what lastRoomIP records.
        roomIp = roomIp == string.Empty ? server : roomIp;
        this.status = ConnectStatus.Connecting;
        this.tcp.Connect(roomIp, roomPort);

        lastRoomIP = roomIp;
        lastRoomPort = roomPort;
    }

    /// <summary>
    /// Disconnect from the server. Will send a notify to backend
    /// </summary>
    public void Disconnect()
    {
        // Only Connected and OnPlaying tear down anything; Connecting and Disconnected leave the
        // sockets alone.
        if (this.status == ConnectStatus.Connected
            || this.status == ConnectStatus.OnPlaying)
        {
            // The UDP client is only closed while OnPlaying, the one status in which it is
            // expected to be running.
            if (this.status == ConnectStatus.OnPlaying)
            {
                udp.Close();
            }

            // Status is set before tcp.Disconnect, so an OnDisconnected callback raised by it
            // finds it already Disconnected.
            this.status = ConnectStatus.Disconnected;
            this.tcp.Disconnect();
        }
    }

    /// <summary>
    /// Verify connection status. Is good or not
    /// </summary>
    /// <returns>Connect status</returns>
    public bool IsConnect()
    {
        return this.tcp.IsConnect();
    }
    #endregion



    #region UDP Protocols
    /// <summary>
    /// Start receiving UDP datagrams
    /// </summary>
    public void StartReceivingUdp()
    {
        // The UDP delegate is set before receiving starts, so the first datagram already reaches
        // OnUdpReceived.
        this.udp = GBUdpClient.instance;
        this.udp.NetworkDelegate = this;
        this.udp.StartRecevingUdp();

        // The first ping goes out straight after receiving starts, using myId, so myId must
        // already be set by validation.
        PingUDP();
    }

    /// <summary>
    /// Send ping signal
    /// This action will make the NAT client gateway (if exists) to know where is client port
    /// Not do anything (except for wifi router from huawei)
    /// </summary>
    public void PingUDP()
    {
        // Sends only the player id; myId lets the server match this UDP source address to the TCP
        // session.
        S_PING_UDP pingUdp;
        pingUdp.playerId = this.myId;

        byte[] bytes = NetworkUtils.StructureToByteArray((byte)RequestType.PING_UDP, pingUdp);
        this.udp.Send(bytes);
    }
    #endregion


    #region Tank Handlers

    /// <summary>
    /// Retrieve a tanker object with Id.
    /// </summary>
    /// <param name="id">Tanker id</param>
    /// <returns></returns>
    public OnlineTanker GetTankerById(uint id)
    {
        // Linear search; returns null when the id is not in the room, and every caller checks for
        // that.
        foreach (OnlineTanker tanker in this.TankList)
        {
            if (tanker.id == id)
            {
                return tanker;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the first tank in list order with wasRendered false; null when all are rendered.
    /// </summary>
    public OnlineTanker GetFirstTankThatIsNotRendered()
    {
        foreach (OnlineTanker tanker in this.TankList)
        {
            if (tanker.wasRendered == false)
            {
                return tanker;
            }
        }
        return null;
    }

    #endregion

    #region Room Actions

    public void CreateRoomRequest(S_ROOM_DATA data)
    {
        // Ignored unless Connected; keyPlayer is always overwritten with this player's name.
        if (this.status == ConnectStatus.Connected)
        {
            data.keyPlayer = myName;
            this.roomLogic.CreateRoomRequest(data);
        }
    }

    public void GetRoomsRequest()
    {
        this.roomLogic.RoomDataRequest();
    }

    public void JoinRoomRequest(ushort port, string password)
    {
        this.roomLogic.JoinRoomRequest(port, password);
    }

    public void QuickPlayRequest()
    {
        roomLogic.QuickPlayRequest();
    }

    #endregion

    #region Authenticate HandShake

    /// <summary>
    /// Send my tanker informations for record
    /// </summary>
    /// <param name="x">xPosition</param>
    /// <param name="z">zPosition</param>
    /// <param name="speed">Driving speed</param>
    /// <param name="maxHealth">Max health</param>
    /// <param name="tankType">Tank type</param>
    /// <param name="cannonType">Cannon type</param>
    public void SendMyInfo(float x, float z, float speed, byte maxHealth, byte tankType, byte cannonType)
    {
        this.authenticateLogic.SendMyInfo(x, z, speed, maxHealth, tankType, cannonType);
    }

    public void SendUpdateCannon(byte cannonType)
    {
        this.authenticateLogic.SendUpdateCannon(cannonType);
    }

    /// <summary>
    /// Request my first spawn position
    /// </summary>
    public void RequestFirstSpawn() //onService
    {
        this.authenticateLogic.RequestFirstSpawn();
    }

    /// <summary>
    /// Request some other tank(s) info that I don't know now
    /// </summary>
    public void RequestPlayersInfo() //onService
    {
        this.authenticateLogic.RequestPlayersInfo();
    }

    public void RequestPlayersInfo(uint playerId) //onservice
    {
        this.authenticateLogic.RequestPlayerInfo(playerId);
    }
    #endregion

    #region Communication Logic
    //---------------------------------------------------------------------------------------------
    public void SendMyDirection(float x, float z)
    {
        this.realtimeLogic.SendMyDirection(x, z);
    }

    public void SendMyPosition(float x, float z, ulong requestTime)
    {
        this.realtimeLogic.SendMyPosition(x, z, requestTime);
    }

    public void SendMyFire(float directX, float directZ)
    {
        this.realtimeLogic.SendMyFire(directX, directZ);
    }

    public void SendMyHit(byte damage, uint firerId)
    {
        this.realtimeLogic.SendMyHit(damage, firerId);
    }

    public void SendChatMessage(string msg)
    {
        this.authenticateLogic.SendChat(msg);
    }
    #endregion






    #region Event Action
    // This action called when press back button to room list
    public void SendOutRoom()
    {
        // Status goes to Disconnected before the leave message is sent, and the tank list is
        // emptied so the next room starts fresh.
        this.status = ConnectStatus.Disconnected;
        this.udp.Close();
        this.authenticateLogic.SendOutRoom();
        this.TankList.Clear();
    }
    #endregion

    #region INetworkDelegate

    /// <summary>
    /// The first byte is the packet flag; other bytes are parsed by the handler. Unknown flags are
    /// ignored.
    /// </summary>
    public void OnTcpReceived(byte[] bytes) //onRecevied
    {
        // The sb.flag value
        byte flag = bytes[0];
        GB.Log("TCP flag " + flag);

        switch (flag)
        {
            case (byte)ResponseType.S_VALIDATE_IN:
                authenticateLogic.HandleValidate(bytes);
                break;
            case (byte)ResponseType.S_VALIDATE_OK_IN:
                authenticateLogic.HandleValidateOK(bytes);
                break;
            case (byte)ResponseType.S_INFO_IN:
                authenticateLogic.HandleReveivedPlayerInfo(bytes);
                break;
            case (byte)ResponseType.S_OUT_ROOM_IN:
                authenticateLogic.HandleOutRoom(bytes);
                break;
            case (byte)ResponseType.S_FIRST_SPAWN:
                authenticateLogic.HandleFirstSpawn(bytes);
                break;
            case (byte)ResponseType.PING_ROOM:
                authenticateLogic.HandleRePingPlayer();
                break;
            case (byte)ResponseType.S_CHAT:
                authenticateLogic.ReceiveChat(bytes);
                break;

            // Room handlers
            case (byte)ResponseType.S_ROOM_DATA_STATUS:
                roomLogic.CreateRoomResponse(bytes);
                break;
            case (byte)ResponseType.S_ROOM_DATA:
                roomLogic.RoomDataResponse(bytes);
                break;
            case (byte)ResponseType.S_JOIN_ROOM_IN:
                roomLogic.JoinRoomResponse(bytes);
                break;
            // This flag is taken from RequestType, not ResponseType; it must equal the value the
            // server sends for the quick play reply.
            case (byte)RequestType.S_QUEUE_CHAMPI:
                roomLogic.QuickPlayResponse(bytes);
                break;
            case (byte)ResponseType.S_ROOM_CLOSE:
                roomLogic.RoomCloseEvent(bytes);
                break;

            // Realtime handlers
            case (byte)ResponseType.S_PLAYER_DEATH:
                realtimeLogic.HandleReceiveDeath(bytes);
                break;
            case (byte)ResponseType.S_RESPAWN:
                realtimeLogic.HandleReborn(bytes);
                break;
            case (byte)ResponseType.S_HIT_RESULT:
                realtimeLogic.HandleHitResult(bytes);
                break;
        }
    }

    /// <summary>
    /// UDP carries only direction, position and fire; death, respawn and hits come over TCP.
    /// </summary>
    public void OnUdpReceived(byte[] bytes)
    {
        // The sb.flag value
        byte flag = bytes[0];
        GB.Log("UDP flag " + flag);

        switch (flag)
        {
            case (byte)ResponseType.S_DIRECTION_IN:
                realtimeLogic.HandlePlayerDirection(bytes);
                break;
            case (byte)ResponseType.S_POSITION_IN:
                realtimeLogic.HandlePlayerPosition(bytes);
                break;
            case (byte)ResponseType.S_FIRE_IN:
                realtimeLogic.HandleReceiveFire(bytes);
                break;
        }
    }

    public void OnDisconnected()
    {
        this.status = ConnectStatus.Disconnected;
    }

    /// <summary>
    /// On resume the UDP receive thread is checked and a fresh ping is sent, only while OnPlaying
    /// and after UDP was started.
    /// </summary>
    public void OnAppResume()
    {
        if (udp != null && status == ConnectStatus.OnPlaying)
        {
            udp.CheckReceivingThread();
            PingUDP();
        }
    }
    #endregion
}

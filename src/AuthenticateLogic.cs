/*
 * Handles the TCP handshake, player-info, room-exit, spawn, re-ping and chat messages for the
 * networked tank client, working through the shared TankOnline object. Incoming packets arrive as
 * byte arrays and are unpacked into structs. Outgoing structs are serialized with a leading
 * request-type byte and sent on tankOnline.tcp. The validate exchange must run in order:
 * HandleValidate stores the player id from the challenge, and HandleValidateOK adopts that stored
 * id as myId only when the server reports success. Player records live in tankOnline.TankList,
 * which the info, out-room, spawn and chat handlers read or change by player id.
 */
using System.Linq;
using System.Collections.Generic;

public class AuthenticateLogic
{
    private TankOnline tankOnline;
    /// <summary>
    /// Player id from the latest validate challenge, held until HandleValidateOK confirms success
    /// so that myId is only set for an accepted session.
    /// </summary>
    uint tempPLayerId;

    public AuthenticateLogic(TankOnline tankOnline)
    {
        this.tankOnline = tankOnline;
    }

    public void HandleValidate(byte[] bytes)
    {
        S_VALIDATE_IN recvObject = NetworkUtils.ByteArrayToStructure<S_VALIDATE_IN>(bytes);

        this.tempPLayerId = recvObject.playerid;
        // The challenge code is rotated left 6 bits, bitwise complemented, then rotated right 9
        // bits, and the result is echoed back as recode, so the rotation counts and their order
        // must match what the server expects.
        int code = NetworkUtils.RotateBitRight(~NetworkUtils.RotateBitLeft(recvObject.code, 6), 9);

        S_VALIDATE_OUT data;

        data.recode = code;
        data.playerId = tempPLayerId;
        data.isRoom = 0;

        this.tankOnline.tcp.Send(NetworkUtils.StructureToByteArray((byte)RequestType.S_VALIDATE_OUT, data));
    }

    public void HandleValidateOK(byte[] bytes)
    {
        uint result = NetworkUtils.ByteArrayToStructure<S_VALIDATE_OK_IN>(bytes).result;

        // Any result other than 1 marks the connection as disconnected and leaves myId unchanged.
        if (result == 1) //validation OK
        {
            this.tankOnline.status = ConnectStatus.Connected;
            TankOnline.instance.myId = this.tempPLayerId;
        }
        else
        {
            this.tankOnline.status = ConnectStatus.Disconnected;
        }
    }

    public void SendMyInfo(float x, float z, float speed, byte maxHealth, byte tankType, byte cannonType)
    {
        S_INFO_OUT data;

        data.tankType = tankType;
        data.xAxis = x;
        data.zAxis = z;
        data.speed = speed;
        data.maxHealth = maxHealth;
        data.cannonType = cannonType;
        data.kill = 0;
        data.death = 0;
        // currentLocale stays "0" until the locale lookup started in the TankOnline constructor
        // calls back, so an early call can send "0"; HandleReveivedPlayerInfo maps that value to
        // "vn" on receipt.
        data.countryCode = TankOnline.instance.currentLocale;
        data.name = this.tankOnline.myName;

        this.tankOnline.tcp.Send(NetworkUtils.StructureToByteArray((byte)RequestType.S_INFO_OUT, data));
    }

    public void SendUpdateCannon(byte cannonType)
    {
        S_UPDATE_CANNON_OUT updateCannon;
        updateCannon.cannonType = cannonType;
        // Every field is assigned because a struct local declared without new must be fully
        // assigned before it can be passed to StructureToByteArray.
        updateCannon.unused1 = 0;
        updateCannon.unused2 = 0;
        updateCannon.unused3 = 0;

        this.tankOnline.tcp.Send(NetworkUtils.StructureToByteArray((byte)RequestType.S_UPDATE_CANNON, updateCannon));
    }

    public void SendOutRoom()
    {
        S_OUT_ROOM_OUT outRoom = new S_OUT_ROOM_OUT();
        outRoom.playerId = this.tankOnline.myId;
        this.tankOnline.tcp.Send(NetworkUtils.StructureToByteArray((byte)RequestType.S_OUT_ROOM_OUT, outRoom));
    }

    public void HandleOutRoom(byte[] bytes)
    {
        S_OUT_ROOM_OUT outRoom = NetworkUtils.ByteArrayToStructure<S_OUT_ROOM_OUT>(bytes);
        OnlineTanker tanker = this.tankOnline.GetTankerById(outRoom.playerId);
        if (tanker != null)
        {
            // willRemove is set on the object itself, because removing it from TankList does not
            // affect other references to the same OnlineTanker.
            tanker.willRemove = true;
            this.tankOnline.TankList.Remove(tanker);
        }
    }

    /**
     * Send a request to backend
     */
    public void RequestPlayersInfo() //onService
    {
        //Send get others tanks coordinates && 'willUpdatePosition' = false
        S_REQUEST request;
        // S_REQUEST is shared by the players-info, spawn, re-ping and quick-play requests; the
        // request-type byte passed to StructureToByteArray is what tells them apart.
        request.unused = 69;
        this.tankOnline.tcp.Send(NetworkUtils.StructureToByteArray((byte)RequestType.S_REQ, request));
    }

    public void RequestPlayerInfo(uint playerId) //onservice
    {
        S_REQUEST_PLAYER_INFO request;
        request.playerId = playerId;
        this.tankOnline.tcp.Send(NetworkUtils.StructureToByteArray((byte)RequestType.S_REQUEST_PLAYER, request));
    }


    public void HandleReveivedPlayerInfo(byte[] bytes)
    {
        S_INFO_IN recvObject = NetworkUtils.ByteArrayToStructure<S_INFO_IN>(bytes);

        // If the player id is already in TankList the whole packet is dropped, so newer stats for
        // a known player are not applied here.
        OnlineTanker tankAlready = this.tankOnline.TankList.Where(c => c.id == recvObject.playerid).FirstOrDefault();
        if (tankAlready == null)
        {
            // New tankers start with wasRendered false, so GetFirstTankThatIsNotRendered will
            // return them.
            OnlineTanker tank = new OnlineTanker()
            {
                wasRendered = false,
                death = recvObject.death,
                kill = recvObject.kill,
                playerName = recvObject.name,
                id = recvObject.playerid,
                tankType = recvObject.tankType,
                speed = recvObject.speed,
                maxHealth = recvObject.maxHealth,
                cannonType = recvObject.cannonType,
                xAxis = recvObject.xAxis,
                zAxis = recvObject.zAxis,
                willUpdatePosition = false
            };
            if (recvObject.countryCode == "0")
            {
                recvObject.countryCode = "vn";
            }
            // Keeps at most two characters: "vnm" becomes "vn", while "vn" or a shorter code is
            // kept as is.
            tank.countryCode = recvObject.countryCode.Length > 2 ? recvObject.countryCode.Substring(0, 2) : recvObject.countryCode;
            this.tankOnline.TankList.Add(tank);
        }
    }

    /**
     * Request first spawn, that will send my position for my brother
     */
    public void RequestFirstSpawn() //onService
    {
        S_REQUEST request;
        request.unused = 11;
        this.tankOnline.tcp.Send(NetworkUtils.StructureToByteArray((byte)RequestType.S_REQ_SPAWN, request));
    }

    public void HandleFirstSpawn(byte[] bytes)
    {
        S_FIRST_SPAWN firstSpawn = NetworkUtils.ByteArrayToStructure<S_FIRST_SPAWN>(bytes);
        // The spawn position applies to the local player's own entry, and the packet is ignored if
        // that entry is not yet in TankList.
        OnlineTanker tank = this.tankOnline.GetTankerById(this.tankOnline.myId);
        if (tank != null)
        {
            tank.xAxis = firstSpawn.x;
            tank.zAxis = firstSpawn.z;
            GameNetworkListener.otherFlag = (byte)ResponseType.S_FIRST_SPAWN;
        }
    }

    /// <summary>
    /// Answers each PING_ROOM from the server at once with a RE_PING request and reads nothing from
    /// the incoming packet.
    /// </summary>
    public void HandleRePingPlayer()
    {
        S_REQUEST rePing;
        rePing.unused = 222;

        tankOnline.tcp.Send(NetworkUtils.StructureToByteArray((byte)RequestType.RE_PING, rePing));
    }

    public void SendChat(string message)
    {
        S_CHAT chat;
        chat.playerid = tankOnline.myId;

        // Messages longer than 99 characters are cut to their first 99; for example, a
        // 150-character message sends only characters 0 to 98.
        if (message.Length > 99)
        {
            message = message.Substring(0, 99);
        }
        chat.message = message;

        this.tankOnline.tcp.Send(NetworkUtils.StructureToByteArray((byte)RequestType.S_CHAT, chat));
    }

    public void ReceiveChat(byte[] bytes)
    {
        S_CHAT chat = NetworkUtils.ByteArrayToStructure<S_CHAT>(bytes);
        // Chat from a player id not in TankList is dropped, and only the most recent message per
        // tanker is kept.
        OnlineTanker tanker = this.tankOnline.GetTankerById(chat.playerid);
        if (tanker != null)
        {
            tanker.lastChat = chat.message;
        }
    }
}

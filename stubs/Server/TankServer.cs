// Stands in for the game's game server: a TCP lobby (handshake, room list, create, join with
// password, quick play) and TCP rooms with UDP on the same port (spawn, player info, chat, hits,
// death and respawn, leave, keep-alive ping; position, direction and fire relayed). Plain, on
// 127.0.0.1 only: no anti-cheat, no persistence. It speaks through the game's own NetworkUtils,
// structs and flags. The backend half is in Backend.cs.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;

public partial class TankServer : IDisposable
{
    public int HttpPort, LobbyPort, RoomPort;
    /// <summary>settings.json and servers.json as read at start; later changes apply to later requests.</summary>
    public JsonNode Settings, Servers;
    public Action<string> Log = (msg) => { };

    class Player
    {
        public uint id;
        public int code;
        public bool validated, hasInfo;
        public TcpClient tcp;
        public Room room;
        public S_INFO_IN info;
        public byte health;
        public IPEndPoint udp;
    }

    class Room
    {
        public ushort port;
        public string keyPlayer, password;
        public bool listed;
        public TcpListener tcp;
        public UdpClient udp;
        public List<Player> players = new List<Player>();
    }

    readonly object gate = new object();
    readonly List<Player> lobby = new List<Player>();
    readonly List<Player> all = new List<Player>();
    readonly List<Room> rooms = new List<Room>();
    readonly Random random = new Random();
    TcpListener lobbyListener;
    Timer pingTimer;
    uint nextId = 1;
    int nextSpawn;

    /// <summary>
    /// Starts the backend on httpPort and the game server on lobbyPort, with the listed room of
    /// settings.json on roomPort. Port 0 takes a free port; the fields tell the ports taken.
    /// </summary>
    public static TankServer Start(int httpPort, int lobbyPort, int roomPort)
    {
        TankServer server = new TankServer();
        server.Settings = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "settings.json")));
        server.Servers = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "servers.json")));
        lock (server.gate)
        {
            server.lobbyListener = server.Listen(new TcpListener(IPAddress.Loopback, lobbyPort), null);
            server.LobbyPort = ((IPEndPoint)server.lobbyListener.LocalEndpoint).Port;
            JsonNode room = server.Settings["room"];
            server.RoomPort = server.OpenRoom(roomPort, (string)room["keyPlayer"], (string)room["password"], true).port;
        }
        server.StartBackend(httpPort);
        int ping = (int)(Number(server.Settings["pingSeconds"]) * 1000);
        server.pingTimer = new Timer((state) => server.Ping(), null, ping, ping);
        return server;
    }

    public void Stop()
    {
        lock (gate)
        {
            pingTimer.Dispose();
            StopBackend();
            lobbyListener.Stop();
            foreach (Room room in rooms)
            {
                room.tcp.Stop();
                room.udp.Close();
            }
            foreach (Player p in all)
                p.tcp.Close();
            rooms.Clear();
        }
    }

    public void Dispose()
    {
        Stop();
    }

    TcpListener Listen(TcpListener listener, Room room)
    {
        listener.Start();
        new Thread(() => {
            while (true)
            {
                TcpClient client;
                try { client = listener.AcceptTcpClient(); }
                catch (Exception) { return; }
                new Thread(() => Serve(client, room)) { IsBackground = true }.Start();
            }
        }) { IsBackground = true }.Start();
        return listener;
    }

    /// <summary>
    /// One connection: the challenge first, then framed packets until it closes.
    /// </summary>
    void Serve(TcpClient client, Room room)
    {
        Player p = new Player() { tcp = client, room = room };
        lock (gate)
        {
            p.id = nextId++;
            p.code = random.Next();
            all.Add(p);
            Send(p, (byte)ResponseType.S_VALIDATE_IN, new S_VALIDATE_IN() { playerid = p.id, code = p.code });
        }
        try
        {
            NetworkStream stream = client.GetStream();
            byte[] head = new byte[2];
            while (GBTcpClient.Read(stream, head))
            {
                byte[] packet = new byte[head[0] | head[1] << 8];
                if (!GBTcpClient.Read(stream, packet))
                    break;
                if (packet.Length > 0)
                    lock (gate) Handle(p, packet);
            }
        }
        catch (Exception)
        {
        }
        lock (gate)
        {
            Leave(p);
            lobby.Remove(p);
            all.Remove(p);
        }
        client.Close();
    }

    void Send<T>(Player p, byte flag, T body) where T : struct
    {
        byte[] frame = GBTcpClient.Frame(NetworkUtils.StructureToByteArray(flag, body));
        try { p.tcp.GetStream().Write(frame, 0, frame.Length); }
        catch (Exception) { }
    }

    void Send<T>(Player p, ResponseType flag, T body) where T : struct
    {
        Send(p, (byte)flag, body);
    }

    void SendAll<T>(List<Player> players, Player except, ResponseType flag, T body) where T : struct
    {
        foreach (Player o in players)
        {
            if (o != except)
                Send(o, flag, body);
        }
    }

    void Handle(Player p, byte[] data)
    {
        RequestType flag = (RequestType)data[0];
        if (!p.validated)
        {
            if (flag == RequestType.S_VALIDATE_OUT)
                Validate(p, NetworkUtils.ByteArrayToStructure<S_VALIDATE_OUT>(data));
            return;
        }

        switch (flag)
        {
            case RequestType.S_ROOM_REQ:
                foreach (Room r in rooms)
                    Send(p, ResponseType.S_ROOM_DATA, RoomData(r));
                return;
            case RequestType.S_ROOM_DATA_REQUEST:
                Room created = OpenRoom(0, NetworkUtils.ByteArrayToStructure<S_ROOM_DATA>(data).keyPlayer, string.Empty, false);
                Send(p, ResponseType.S_ROOM_DATA_STATUS, new S_ROOM_DATA_STATUS() { port = created.port });
                return;
            case RequestType.S_ROOM_JOIN_ROOM:
                S_JOIN_ROOM_OUT join = NetworkUtils.ByteArrayToStructure<S_JOIN_ROOM_OUT>(data);
                Room target = rooms.Find((r) => r.port == join.port);
                byte result = target == null ? S_JOIN_ROOM_IN.EXIST_ROOM_NOT_FOUND
                    : target.password == (join.password ?? string.Empty) ? S_JOIN_ROOM_IN.EXIST_ROOM_OK : S_JOIN_ROOM_IN.EXIST_ROOM_BAD_PASS;
                Send(p, ResponseType.S_JOIN_ROOM_IN, new S_JOIN_ROOM_IN() { result = result });
                return;
            case RequestType.S_REQ_THAM_CHIEN:
                Room open = rooms.Find((r) => r.password == string.Empty) ?? OpenRoom(0, "Quick play", string.Empty, false);
                Send(p, (byte)RequestType.S_QUEUE_CHAMPI, new S_QUICK_PLAY_INFO_IN() { port = open.port });
                return;
            case RequestType.RE_PING:
                Log("player " + p.id + " answered the ping");
                return;
        }

        Room room = p.room;
        if (room == null)
            return;

        switch (flag)
        {
            case RequestType.S_INFO_OUT:
                S_INFO_OUT info = NetworkUtils.ByteArrayToStructure<S_INFO_OUT>(data);
                p.info = new S_INFO_IN() { playerid = p.id, tankType = info.tankType, xAxis = info.xAxis, zAxis = info.zAxis,
                    speed = info.speed, maxHealth = info.maxHealth, cannonType = info.cannonType, kill = info.kill,
                    death = info.death, countryCode = info.countryCode, name = info.name };
                p.health = info.maxHealth;
                p.hasInfo = true;
                Log("player " + p.id + " '" + info.name + "' plays in room " + room.port);
                // The newcomer is told to the others, and the others to the newcomer.
                SendAll(room.players, p, ResponseType.S_INFO_IN, p.info);
                SendInfos(p, 0);
                break;
            case RequestType.S_UPDATE_CANNON:
                p.info.cannonType = NetworkUtils.ByteArrayToStructure<S_UPDATE_CANNON_OUT>(data).cannonType;
                break;
            case RequestType.S_REQ:
                SendInfos(p, 0);
                break;
            case RequestType.S_REQUEST_PLAYER:
                SendInfos(p, NetworkUtils.ByteArrayToStructure<S_REQUEST_PLAYER_INFO>(data).playerId);
                break;
            case RequestType.S_REQ_SPAWN:
                Send(p, ResponseType.S_FIRST_SPAWN, NextSpawn());
                break;
            case RequestType.S_CHAT:
                S_CHAT chat = NetworkUtils.ByteArrayToStructure<S_CHAT>(data);
                chat.playerid = p.id;
                SendAll(room.players, p, ResponseType.S_CHAT, chat);
                break;
            case RequestType.S_HIT:
                Hit(p, NetworkUtils.ByteArrayToStructure<S_HIT>(data));
                break;
            case RequestType.S_OUT_ROOM_OUT:
                Leave(p);
                break;
        }
    }

    void Validate(Player p, S_VALIDATE_OUT answer)
    {
        // The answer AuthenticateLogic.HandleValidate computes.
        bool ok = answer.playerId == p.id && answer.recode == NetworkUtils.RotateBitRight(~NetworkUtils.RotateBitLeft(p.code, 6), 9);
        Send(p, ResponseType.S_VALIDATE_OK_IN, new S_VALIDATE_OK_IN() { result = ok ? 1u : 0u });
        Log("player " + p.id + (ok ? " validated in " : " refused in ") + (p.room == null ? "lobby" : "room " + p.room.port));
        if (!ok)
            return;
        p.validated = true;
        if (p.room == null)
            lobby.Add(p);
        else
            p.room.players.Add(p);
    }

    /// <summary>
    /// Sends p the records of the room's other tanks, or only of playerId when it is not 0.
    /// </summary>
    void SendInfos(Player p, uint playerId)
    {
        foreach (Player o in p.room.players)
        {
            if (o != p && o.hasInfo && (playerId == 0 || o.id == playerId))
                Send(p, ResponseType.S_INFO_IN, o.info);
        }
    }

    void Hit(Player p, S_HIT hit)
    {
        if (!p.hasInfo || p.health == 0)
            return;
        Room room = p.room;
        p.health = (byte)Math.Max(0, p.health - hit.damage);
        SendAll(room.players, null, ResponseType.S_HIT_RESULT, new S_HIT_RESULT() { playerid = p.id, health = p.health });
        if (p.health > 0)
            return;

        // A shot of nobody in the room (as a trap reports, id 0) counts as the player's own.
        Player killer = room.players.Find((o) => o.id == hit.destroyerId && o.hasInfo) ?? p;
        p.info.death++;
        killer.info.kill++;
        SendAll(room.players, null, ResponseType.S_PLAYER_DEATH, new S_DEATH() { playerid = p.id, destroyerId = killer.id });

        Task.Delay((int)(Number(Settings["respawnSeconds"]) * 1000)).ContinueWith((task) => {
            lock (gate)
            {
                if (p.room != room)
                    return;
                S_FIRST_SPAWN at = NextSpawn();
                p.health = p.info.maxHealth;
                p.info.xAxis = at.x;
                p.info.zAxis = at.z;
                SendAll(room.players, null, ResponseType.S_RESPAWN, new S_REBORN() { playerid = p.id, posX = at.x, posZ = at.z });
            }
        });
    }

    void Leave(Player p)
    {
        Room room = p.room;
        if (room == null || !room.players.Remove(p))
            return;
        p.room = null;
        Log("player " + p.id + " left room " + room.port);
        SendAll(room.players, null, ResponseType.S_OUT_ROOM_IN, new S_OUT_ROOM_OUT() { playerId = p.id });
        if (room.players.Count == 0 && !room.listed)
        {
            rooms.Remove(room);
            room.tcp.Stop();
            room.udp.Close();
            SendAll(lobby, null, ResponseType.S_ROOM_CLOSE, new S_ROOM_CLOSE() { port = room.port });
        }
    }

    S_FIRST_SPAWN NextSpawn()
    {
        JsonArray spawns = Settings["spawns"].AsArray();
        JsonNode at = spawns[nextSpawn++ % spawns.Count];
        return new S_FIRST_SPAWN() { x = (float)Number(at[0]), z = (float)Number(at[1]) };
    }

    /// <summary>
    /// A number of the settings, as read from the file or as a test has set it.
    /// </summary>
    static double Number(JsonNode node)
    {
        return double.Parse(node.ToJsonString(), CultureInfo.InvariantCulture);
    }

    S_ROOM_DATA RoomData(Room room)
    {
        return new S_ROOM_DATA() { port = room.port, keyPlayer = room.keyPlayer };
    }

    /// <summary>
    /// Opens a room: TCP and UDP on one port (port 0: a free one), then tells the lobby.
    /// </summary>
    Room OpenRoom(int port, string keyPlayer, string password, bool listed)
    {
        Room room = new Room() { keyPlayer = keyPlayer, password = password ?? string.Empty, listed = listed };
        while (room.udp == null)
        {
            TcpListener tcp = new TcpListener(IPAddress.Loopback, port);
            tcp.Start();
            int taken = ((IPEndPoint)tcp.LocalEndpoint).Port;
            try
            {
                room.udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, taken));
                room.tcp = tcp;
                room.port = (ushort)taken;
            }
            catch (SocketException)
            {
                tcp.Stop();
                if (port != 0)
                    throw;
            }
        }
        rooms.Add(room);
        Listen(room.tcp, room);
        new Thread(() => ReceiveUdp(room)) { IsBackground = true }.Start();
        SendAll(lobby, null, ResponseType.S_ROOM_DATA, RoomData(room));
        Log("room " + room.port + " open");
        return room;
    }

    void ReceiveUdp(Room room)
    {
        IPEndPoint from = null;
        while (true)
        {
            byte[] data;
            try { data = room.udp.Receive(ref from); }
            catch (SocketException) { if (rooms.Contains(room)) continue; return; }
            catch (ObjectDisposedException) { return; }
            if (data.Length >= 5)
                lock (gate) HandleUdp(room, data, from);
        }
    }

    /// <summary>
    /// Every datagram starts with the sender's id, which ties its address to the player.
    /// </summary>
    void HandleUdp(Room room, byte[] data, IPEndPoint from)
    {
        uint id = NetworkUtils.ByteArrayToStructure<S_PING_UDP>(data).playerId;
        Player p = room.players.Find((o) => o.id == id);
        if (p == null)
            return;
        p.udp = from;

        switch ((RequestType)data[0])
        {
            case RequestType.REQ_MY_POSITION:
                S_POSITION position = NetworkUtils.ByteArrayToStructure<S_POSITION>(data);
                p.info.xAxis = position.x;
                p.info.zAxis = position.z;
                SendUdp(room, p, NetworkUtils.StructureToByteArray((byte)ResponseType.S_POSITION_IN, position));
                break;
            case RequestType.REQ_MY_DIRECTION:
                SendUdp(room, p, NetworkUtils.StructureToByteArray((byte)ResponseType.S_DIRECTION_IN, NetworkUtils.ByteArrayToStructure<S_DIRECTION>(data)));
                break;
            case RequestType.S_WANT_TO_FIRE:
                // Fire goes back to its sender too, which replays its own shot from the echo.
                S_WANT_TO_FIRE_OUT fire = NetworkUtils.ByteArrayToStructure<S_WANT_TO_FIRE_OUT>(data);
                SendUdp(room, null, NetworkUtils.StructureToByteArray((byte)ResponseType.S_FIRE_IN, new S_OK_FIRE_IN() {
                    playerid = p.id, directX = fire.directX, directZ = fire.directZ, cannonType = p.info.cannonType }));
                break;
        }
    }

    void SendUdp(Room room, Player except, byte[] bytes)
    {
        foreach (Player o in room.players)
        {
            if (o != except && o.udp != null)
            {
                try { room.udp.Send(bytes, bytes.Length, o.udp); }
                catch (Exception) { }
            }
        }
    }

    void Ping()
    {
        lock (gate)
        {
            foreach (Player p in all)
            {
                if (p.validated)
                    Send(p, ResponseType.PING_ROOM, new S_REQUEST());
            }
        }
    }
}

using System.Collections.Generic;

/// <summary>
/// One tank of the current room as the network knows it; the logic classes write it and the tank
/// objects and GameNetworkListener read it each frame.
/// </summary>
public class OnlineTanker
{
    public uint id;
    public string playerName;
    public string countryCode;
    public byte tankType;
    public float speed;
    public byte maxHealth;
    public byte health;
    public byte cannonType;
    public ushort kill;
    public ushort death;

    public float xAxis;
    public float zAxis;
    public float xDirect;
    public float zDirect;
    public ulong requestTime;

    public bool wasRendered;
    public bool willUpdatePosition;
    public bool willRemove;
    public bool willDie;
    public bool willReborn;
    public float rebornX;
    public float rebornZ;
    public uint lastDestroyerId;
    public uint lastKilledId;
    public string lastChat;

    public Queue<FireData> fireData = new Queue<FireData>();
}

/// <summary>
/// A received shot waiting to be replayed.
/// </summary>
public class FireData
{
    public float xFireDirect;
    public float zFireDirect;
    public byte fireCannon;
}

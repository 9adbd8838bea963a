using System.Runtime.InteropServices;

// Packet bodies: sequential, packed, strings of a fixed size (with room for the ending zero).

/// <summary>
/// Server's challenge: the player id it gives and the code to answer.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct S_VALIDATE_IN
{
    public uint playerid;
    public int code;
}

/// <summary>
/// The client's challenge answer.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct S_VALIDATE_OUT
{
    public int recode;
    public uint playerId;
    public byte isRoom;
}

/// <summary>
/// Challenge result: 1 accepted.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct S_VALIDATE_OK_IN
{
    public uint result;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct S_PING_UDP
{
    public uint playerId;
}

/// <summary>
/// Bare request; the field is filler.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct S_REQUEST
{
    public byte unused;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct S_REQUEST_PLAYER_INFO
{
    public uint playerId;
}

/// <summary>
/// The own tank's record, sent once spawned.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct S_INFO_OUT
{
    public byte tankType;
    public float xAxis;
    public float zAxis;
    public float speed;
    public byte maxHealth;
    public byte cannonType;
    public ushort kill;
    public ushort death;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 4)]
    public string countryCode;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
    public string name;
}

/// <summary>
/// Another tank's record.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct S_INFO_IN
{
    public uint playerid;
    public byte tankType;
    public float xAxis;
    public float zAxis;
    public float speed;
    public byte maxHealth;
    public byte cannonType;
    public ushort kill;
    public ushort death;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 4)]
    public string countryCode;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
    public string name;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct S_UPDATE_CANNON_OUT
{
    public byte cannonType;
    public byte unused1;
    public byte unused2;
    public byte unused3;
}

/// <summary>
/// A player leaving the room (sent and received).
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct S_OUT_ROOM_OUT
{
    public uint playerId;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct S_FIRST_SPAWN
{
    public float x;
    public float z;
}

/// <summary>
/// A chat line of up to 99 characters.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct S_CHAT
{
    public uint playerid;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 100)]
    public string message;
}

/// <summary>
/// A listed room; port 0 means none.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct S_ROOM_DATA
{
    public ushort port;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
    public string keyPlayer;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct S_ROOM_DATA_REQUEST
{
}

/// <summary>
/// Reply to a create room request: the new room's port.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct S_ROOM_DATA_STATUS
{
    public ushort port;
}

/// <summary>
/// Join request; the password holds up to 10 characters.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct S_JOIN_ROOM_OUT
{
    public ushort port;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 11)]
    public string password;
}

/// <summary>
/// Join reply.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct S_JOIN_ROOM_IN
{
    public const byte EXIST_ROOM_NOT_FOUND = 0, EXIST_ROOM_OK = 1, EXIST_ROOM_BAD_PASS = 2;
    public byte result;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct S_ROOM_CLOSE
{
    public ushort port;
}

/// <summary>
/// Quick play reply: the port of the room to play in.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct S_QUICK_PLAY_INFO_IN
{
    public ushort port;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct S_DIRECTION
{
    public uint playerid;
    public float xDirect;
    public float zDirect;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct S_POSITION
{
    public uint playerid;
    public float x;
    public float z;
    public ulong requestTime;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct S_WANT_TO_FIRE_OUT
{
    public uint playerid;
    public float directX;
    public float directZ;
}

/// <summary>
/// A shot as the server echoes it, with the shooter's cannon.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct S_OK_FIRE_IN
{
    public uint playerid;
    public float directX;
    public float directZ;
    public byte cannonType;
}

/// <summary>
/// The own tank hit by destroyerId's shot.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct S_HIT
{
    public uint playerid;
    public uint destroyerId;
    public byte damage;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct S_HIT_RESULT
{
    public uint playerid;
    public byte health;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct S_DEATH
{
    public uint playerid;
    public uint destroyerId;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct S_REBORN
{
    public uint playerid;
    public float posX;
    public float posZ;
}

using System;
using System.Runtime.InteropServices;

/// <summary>
/// Packet helpers: a packet is one flag byte followed by the struct's marshalled bytes.
/// </summary>
public class NetworkUtils
{
    public static byte[] StructureToByteArray<T>(byte flag, T obj) where T : struct
    {
        int size = Marshal.SizeOf<T>();
        byte[] bytes = new byte[size + 1];
        GCHandle handle = GCHandle.Alloc(bytes, GCHandleType.Pinned);
        Marshal.StructureToPtr(obj, handle.AddrOfPinnedObject() + 1, false);
        handle.Free();
        bytes[0] = flag;
        return bytes;
    }

    /// <summary>
    /// Skips the flag byte; a short packet leaves the missing fields zero.
    /// </summary>
    public static T ByteArrayToStructure<T>(byte[] bytes) where T : struct
    {
        byte[] data = new byte[Marshal.SizeOf<T>()];
        Array.Copy(bytes, 1, data, 0, Math.Min(data.Length, bytes.Length - 1));
        GCHandle handle = GCHandle.Alloc(data, GCHandleType.Pinned);
        T obj = Marshal.PtrToStructure<T>(handle.AddrOfPinnedObject());
        handle.Free();
        return obj;
    }

    public static int RotateBitLeft(int value, int count)
    {
        return (int)(((uint)value << count) | ((uint)value >> (32 - count)));
    }

    public static int RotateBitRight(int value, int count)
    {
        return (int)(((uint)value >> count) | ((uint)value << (32 - count)));
    }

    public static byte CannonTypeToByte(CannonType type)
    {
        return (byte)type;
    }

    public static CannonType ByteToCannonType(byte value)
    {
        return (CannonType)value;
    }
}

public enum ConnectStatus
{
    Disconnected,
    Connecting,
    Connected,
    OnPlaying
}

/// <summary>
/// Flags of the packets the client sends (and S_QUEUE_CHAMPI, the quick play reply). The values
/// differ from every ResponseType value, since OnTcpReceived switches over both.
/// </summary>
public enum RequestType : byte
{
    S_VALIDATE_OUT = 1,
    S_INFO_OUT,
    S_UPDATE_CANNON,
    S_OUT_ROOM_OUT,
    S_REQ,
    S_REQUEST_PLAYER,
    S_REQ_SPAWN,
    RE_PING,
    S_CHAT,
    S_ROOM_DATA_REQUEST,
    S_ROOM_REQ,
    S_ROOM_JOIN_ROOM,
    S_REQ_THAM_CHIEN,
    S_QUEUE_CHAMPI,
    S_HIT,
    PING_UDP,
    REQ_MY_DIRECTION,
    REQ_MY_POSITION,
    S_WANT_TO_FIRE
}

/// <summary>
/// Flags of the packets the server sends.
/// </summary>
public enum ResponseType : byte
{
    S_VALIDATE_IN = 101,
    S_VALIDATE_OK_IN,
    S_INFO_IN,
    S_OUT_ROOM_IN,
    S_FIRST_SPAWN,
    PING_ROOM,
    S_CHAT,
    S_ROOM_DATA_STATUS,
    S_ROOM_DATA,
    S_JOIN_ROOM_IN,
    S_ROOM_CLOSE,
    S_PLAYER_DEATH,
    S_RESPAWN,
    S_HIT_RESULT,
    S_DIRECTION_IN,
    S_POSITION_IN,
    S_FIRE_IN
}

using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Threading;

/// <summary>
/// TCP connection to the game server. Each packet is framed by a 2-byte little-endian length;
/// packets are read on a background thread, queued, and handed to NetworkDelegate in Update, on
/// the main thread. A lost connection is reported by OnDisconnected the same way.
/// </summary>
public class GBTcpClient : MonoSingleton<GBTcpClient>
{
    public INetworkDelegate NetworkDelegate;
    TcpClient client;
    // A null entry marks the end of the connection.
    Queue<byte[]> received = new Queue<byte[]>();

    public void Connect(string ip, int port)
    {
        Disconnect();
        TcpClient c = new TcpClient();
        client = c;
        new Thread(() => Receive(c, ip, port)) { IsBackground = true }.Start();
    }

    void Receive(TcpClient c, string ip, int port)
    {
        try
        {
            c.Connect(ip, port);
            NetworkStream stream = c.GetStream();
            byte[] head = new byte[2];
            while (Read(stream, head))
            {
                byte[] packet = new byte[head[0] | head[1] << 8];
                if (!Read(stream, packet))
                    break;
                if (packet.Length > 0)
                    Push(c, packet);
            }
        }
        catch (Exception)
        {
        }
        Push(c, null);
    }

    /// <summary>
    /// Fills buffer from the stream; false when the stream ends first.
    /// </summary>
    public static bool Read(NetworkStream stream, byte[] buffer)
    {
        int n = 0;
        while (n < buffer.Length)
        {
            int r = stream.Read(buffer, n, buffer.Length - n);
            if (r <= 0)
                return false;
            n += r;
        }
        return true;
    }

    /// <summary>
    /// The packet with its 2-byte little-endian length in front.
    /// </summary>
    public static byte[] Frame(byte[] bytes)
    {
        byte[] frame = new byte[bytes.Length + 2];
        frame[0] = (byte)bytes.Length;
        frame[1] = (byte)(bytes.Length >> 8);
        bytes.CopyTo(frame, 2);
        return frame;
    }

    void Push(TcpClient c, byte[] packet)
    {
        lock (received)
        {
            // Packets of a connection that was closed or replaced are dropped.
            if (client == c)
                received.Enqueue(packet);
        }
    }

    public void Send(byte[] bytes)
    {
        try
        {
            byte[] frame = Frame(bytes);
            client.GetStream().Write(frame, 0, frame.Length);
        }
        catch (Exception)
        {
            // Not connected: the packet is lost, and the reading thread reports the end.
        }
    }

    public void Disconnect()
    {
        lock (received)
        {
            if (client != null)
                client.Close();
            client = null;
            received.Clear();
        }
    }

    public bool IsConnect()
    {
        return client != null && client.Connected;
    }

    void Update()
    {
        while (true)
        {
            byte[] packet;
            lock (received)
            {
                if (received.Count == 0)
                    return;
                packet = received.Dequeue();
            }

            if (packet == null)
                NetworkDelegate.OnDisconnected();
            else
                NetworkDelegate.OnTcpReceived(packet);
        }
    }

    void OnDestroy()
    {
        Disconnect();
    }
}

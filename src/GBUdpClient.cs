using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;

/// <summary>
/// UDP socket to the room server (TankOnline.lastRoomIP, lastRoomPort); one datagram is one
/// packet. Datagrams are read on a background thread, queued, and handed to NetworkDelegate in
/// Update, on the main thread.
/// </summary>
public class GBUdpClient : MonoSingleton<GBUdpClient>
{
    public INetworkDelegate NetworkDelegate;
    UdpClient client;
    Thread thread;
    Queue<byte[]> received = new Queue<byte[]>();

    public void StartRecevingUdp()
    {
        Close();
        client = new UdpClient(TankOnline.instance.lastRoomIP, TankOnline.instance.lastRoomPort);
        CheckReceivingThread();
    }

    /// <summary>
    /// Starts the receiving thread again if it has stopped.
    /// </summary>
    public void CheckReceivingThread()
    {
        if (client == null || (thread != null && thread.IsAlive))
            return;

        UdpClient c = client;
        thread = new Thread(() => Receive(c)) { IsBackground = true };
        thread.Start();
    }

    void Receive(UdpClient c)
    {
        IPEndPoint from = null;
        while (true)
        {
            try
            {
                byte[] packet = c.Receive(ref from);
                lock (received)
                {
                    if (client == c && packet.Length > 0)
                        received.Enqueue(packet);
                }
            }
            catch (SocketException)
            {
                if (client != c)
                    return;
            }
            catch (ObjectDisposedException)
            {
                return;
            }
        }
    }

    public void Send(byte[] bytes)
    {
        try
        {
            client.Send(bytes, bytes.Length);
        }
        catch (Exception)
        {
            // Not started or closed: the datagram is lost, as UDP may lose it anyway.
        }
    }

    public void Close()
    {
        lock (received)
        {
            if (client != null)
                client.Close();
            client = null;
            thread = null;
            received.Clear();
        }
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
            NetworkDelegate.OnUdpReceived(packet);
        }
    }

    void OnDestroy()
    {
        Close();
    }
}

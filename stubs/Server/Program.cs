// Stands in for the game's backend and game server: runs TankServer on 127.0.0.1 until Ctrl+C.
// Arguments: [httpPort] [lobbyPort] [roomPort], by default 8080 55199 55200.
using System;
using System.Threading;

public static class ServerProgram
{
    public static void Main(string[] args)
    {
        int[] ports = { 8080, 55199, 55200 };
        for (int i = 0; i < args.Length && i < ports.Length; i++)
            ports[i] = int.Parse(args[i]);

        using (TankServer server = TankServer.Start(ports[0], ports[1], ports[2]))
        {
            server.Log = Console.WriteLine;
            Console.WriteLine("backend http://127.0.0.1:" + server.HttpPort + "/ (WWW_REWRITE=\"https://backend.example/=http://127.0.0.1:"
                + server.HttpPort + "/\"), lobby " + server.LobbyPort + ", room " + server.RoomPort);
            ManualResetEvent stop = new ManualResetEvent(false);
            Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop.Set(); };
            stop.WaitOne();
        }
    }
}

// Test helpers: start the game as the program does (the example's scenes, the init scene first),
// find what is on screen, step frames, and a bare TCP end the game's client can talk to.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Game
{
	public static readonly List<string> Log = new List<string>();
	// Store product ids begin with the app id of the store link.
	public static readonly string Product = APIService.GOOGLE_PLAY_LINK.Substring(APIService.GOOGLE_PLAY_LINK.IndexOf("id=") + 3) + ".";
	// A loopback port nothing listens on: the backend when a test starts no server.
	public static readonly string DeadBackend = "http://127.0.0.1:" + FreePort() + "/";

	/// <summary>
	/// Reset engine and empty prefs, the example's scenes, setup (prefs as the menu would leave
	/// them), the init scene (which loads the menu), then the given scene.
	/// </summary>
	public static void Start(string scene = "menu", Action setup = null, string backend = null)
	{
		EngineHost.Reset();
		Log.Clear();
		EngineHost.Log = (s) => { lock (Log) Log.Add(s); };
		Environment.SetEnvironmentVariable("UNITY_PLATFORM", null);
		Environment.SetEnvironmentVariable("WWW_REWRITE", "https://backend.example/=" + (backend ?? DeadBackend));
		Tank3D.oppTank.Clear();
		Tank3D.myTank = Tank3D.saveMyTank = null;
		Tank3D.currentCommand = null;
		Tank3D.isPause = Tank3D.isOnlinePlaying = false;
		Tank3D.isVibrate = true;
		TankNetworkManager.FLAG = GameNetworkListener.otherFlag = 0;
		Scenes.Register();
		if (setup != null) setup();
		EngineHost.LoadScene("init");
		EngineHost.Run(0.5f);
		if (scene != "menu")
		{
			EngineHost.LoadScene(scene);
			EngineHost.Step();
		}
	}

	/// <summary>
	/// The run ends (the engine saves the prefs then) and the game starts again: the new run
	/// reads the prefs file at first use.
	/// </summary>
	public static void Restart()
	{
		string file = Path.GetTempFileName();
		Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", file);
		EngineHost.Quit();
		Start("menu", () => {
			PlayerPrefs.HasKey("");
			Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", null);
			File.Delete(file);
		});
	}

	public static T Find<T>() where T : Component
	{
		return All<T>().FirstOrDefault();
	}

	public static List<T> All<T>() where T : Component
	{
		return EngineHost.SceneObjects.SelectMany(g => g.GetComponents<T>()).ToList();
	}

	public static bool Shown(Component c)
	{
		return c != null && c.gameObject.activeInHierarchy;
	}

	public static bool Shown(GameObject g)
	{
		return g != null && g.activeInHierarchy;
	}

	public static bool Logged(string part)
	{
		lock (Log) return Log.Any(l => l.Contains(part));
	}

	/// <summary>Steps frames until done or the game time runs out; true when done.</summary>
	public static bool Until(Func<bool> done, float seconds = 5f)
	{
		for (int i = 0; i < seconds / EngineHost.FrameTime; i++)
		{
			if (done()) return true;
			EngineHost.Step();
		}
		return done();
	}

	/// <summary>
	/// Steps frames until done, for a real socket: bounded by wall time, a frame a millisecond at
	/// most so that game time does not race ahead of the network.
	/// </summary>
	public static bool Wait(Func<bool> done, double seconds = 5)
	{
		Stopwatch w = Stopwatch.StartNew();
		while (!done())
		{
			if (w.Elapsed.TotalSeconds > seconds) return false;
			EngineHost.Step();
			System.Threading.Thread.Sleep(1);
		}
		return true;
	}

	/// <summary>A finger's tap at a screen point (the camera looks straight down: x, z).</summary>
	public static void Tap(float x, float z)
	{
		Input.HostTouch(0, new Vector2(x, z), TouchPhase.Began);
		EngineHost.Step();
		Input.HostTouch(0, new Vector2(x, z), TouchPhase.Ended);
		EngineHost.Step();
	}

	public static int FreePort()
	{
		TcpListener l = new TcpListener(IPAddress.Loopback, 0);
		l.Start();
		int port = ((IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		return port;
	}
}

/// <summary>
/// A bare TCP end that talks to the game in framed packets (2-byte little-endian length, then
/// [flag][struct bytes]): either the server end the game's client connects to, or another player
/// in a room of the server stand-in (then with its own UDP socket).
/// </summary>
public sealed class Peer : IDisposable
{
	readonly TcpListener listener;
	TcpClient client;
	UdpClient udp;
	public readonly int Port;
	public readonly uint Id;

	public Peer()
	{
		listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		Port = ((IPEndPoint)listener.LocalEndpoint).Port;
	}

	/// <summary>Another player: joins the room on roomPort and answers its challenge.</summary>
	public Peer(int roomPort)
	{
		client = new TcpClient("127.0.0.1", roomPort);
		S_VALIDATE_IN challenge = Receive<S_VALIDATE_IN>(ResponseType.S_VALIDATE_IN);
		Id = challenge.playerid;
		Send(RequestType.S_VALIDATE_OUT, new S_VALIDATE_OUT { playerId = Id,
			recode = NetworkUtils.RotateBitRight(~NetworkUtils.RotateBitLeft(challenge.code, 6), 9) });
		Assert.Equal(1u, Receive<S_VALIDATE_OK_IN>(ResponseType.S_VALIDATE_OK_IN).result);
		udp = new UdpClient("127.0.0.1", roomPort);
		SendUdp(RequestType.PING_UDP, new S_PING_UDP { playerId = Id });
	}

	void Accept()
	{
		if (client != null) return;
		var task = listener.AcceptTcpClientAsync();
		Assert.True(Game.Wait(() => task.IsCompleted), "the game did not connect");
		client = task.Result;
	}

	public void Send<T>(Enum flag, T body) where T : struct
	{
		Accept();
		byte[] p = NetworkUtils.StructureToByteArray(Convert.ToByte(flag), body);
		client.GetStream().Write(GBTcpClient.Frame(p));
	}

	/// <summary>Steps frames until a packet with this flag comes; returns its body.</summary>
	public T Receive<T>(Enum flag) where T : struct
	{
		Accept();
		while (true)
		{
			Assert.True(Game.Wait(() => client.Client.Poll(2000, SelectMode.SelectRead) && client.Available >= 2), "no " + flag + " packet");
			byte[] head = new byte[2];
			GBTcpClient.Read(client.GetStream(), head);
			byte[] p = new byte[head[0] | head[1] << 8];
			GBTcpClient.Read(client.GetStream(), p);
			if (p[0] == Convert.ToByte(flag)) return NetworkUtils.ByteArrayToStructure<T>(p);
		}
	}

	public void SendUdp<T>(RequestType flag, T body) where T : struct
	{
		byte[] p = NetworkUtils.StructureToByteArray((byte)flag, body);
		udp.Send(p, p.Length);
	}

	public T ReceiveUdp<T>(ResponseType flag) where T : struct
	{
		IPEndPoint from = null;
		while (true)
		{
			Assert.True(Game.Wait(() => udp.Client.Poll(2000, SelectMode.SelectRead)), "no " + flag + " datagram");
			byte[] p = udp.Receive(ref from);
			if (p[0] == (byte)flag) return NetworkUtils.ByteArrayToStructure<T>(p);
		}
	}

	/// <summary>The server's part of the handshake: challenge, then accept.</summary>
	public void Validate(uint id)
	{
		Send(ResponseType.S_VALIDATE_IN, new S_VALIDATE_IN { playerid = id, code = 5 });
		Receive<S_VALIDATE_OUT>(RequestType.S_VALIDATE_OUT);
		Send(ResponseType.S_VALIDATE_OK_IN, new S_VALIDATE_OK_IN { result = 1 });
	}

	public void Dispose()
	{
		if (client != null) client.Close();
		if (udp != null) udp.Close();
		if (listener != null) listener.Stop();
	}
}

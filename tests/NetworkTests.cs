// Jobs 17-21: multiplayer against the server stand-in, started in-process on free loopback ports;
// APIService's URL prefix points at its backend through WWW_REWRITE.
using System;
using System.Linq;
using System.Text.Json.Nodes;
using SimpleJSON;
using UnityEngine;
using Xunit;

public class NetworkTests
{
	static string Backend(TankServer server)
	{
		// The backend address is the server's HTTP port on loopback, passed to Game.Start.
		return "http://127.0.0.1:" + server.HttpPort + "/";
	}

	static string Saved(int port)
	{
		// A saved server is a JSON object of ip, port and name, stored in base64 form.
		return JSON.Parse("{\"ip\":\"127.0.0.1\",\"port\":" + port + ",\"name\":\"Local server\"}").SaveToBase64();
	}

	// The lobby, as a player with a name and a saved server reaches it.
	static void EnterLobby(TankServer server)
	{
		// A tank name and a saved server are preset, so the lobby opens straight on that server.
		// The test waits until the standing room's row shows.
		Game.Start("main", () => {
			PlayerPrefs.SetString("tankname", "Ace");
			PlayerPrefs.SetString("selected_server", Saved(server.LobbyPort));
		}, Backend(server));
		Assert.True(Game.Wait(() => Row(server.RoomPort) != null));
	}

	// The lobby's row of the room on that port.
	static RoomRowView Row(int port)
	{
		// FirstOrDefault returns null when no shown row has the port, so Row doubles as a wait
		// condition.
		return Game.All<RoomRowView>().FirstOrDefault(r => Game.Shown(r) && r.data.port == port);
	}

	static void JoinRoom(TankServer server, string password)
	{
		RoomPasswordDialog dialog = HUDRoom.instance.passwordDialog;
		// The field is filled with "old" beforehand to show that opening the dialog clears it.
		dialog.password.text = "old";
		Row(server.RoomPort).OnClick();
		Assert.True(Game.Shown(dialog));
		Assert.Equal("", dialog.password.text);
		dialog.password.text = password;
		dialog.OnOK();
	}

	[Fact]
	public void MultiplayerNeedsTheNewestVersionAndATankName()
	{
		using (TankServer server = TankServer.Start(0, 0, 0))
		{
			// The server reports android version 2, and the menu waits until hasNewVersion is set.
			server.Settings["version"]["android"] = 2;
			Game.Start(backend: Backend(server));
			Assert.True(Game.Wait(() => VersionManager.instance.hasNewVersion));
			HUDMenuController.instance.OnMultiplayer();
			TankMsgDialog msg = TankMsgDialog.instance;
			Assert.True(Game.Shown(msg));
			Assert.Equal("A new version is out. Please update to play online.", msg.content.text);
			// OK opens the store link, cancel closes the message, and the menu scene stays loaded.
			msg.OnOKButton();
			Assert.True(Game.Logged("OpenURL: " + APIService.GOOGLE_PLAY_LINK));
			msg.OnCancelButton();
			EngineHost.Step();
			Assert.False(Game.Shown(msg));
			Assert.Equal("menu", Application.loadedLevelName);
		}

		Game.Start();
		HUDMenuController hud = HUDMenuController.instance;
		hud.OnMultiplayer();
		EnterNameDialog name = hud.enterNameDialog;
		Assert.True(Game.Shown(name));
		// A name of only spaces keeps the dialog open and saves nothing. " Ace " is trimmed before
		// it is saved and shown, and the lobby scene loads.
		name.name.text = "  ";
		name.OnOK();
		Assert.True(Game.Shown(name));
		Assert.False(PlayerPrefs.HasKey("tankname"));
		name.name.text = " Ace ";
		name.OnOK();
		EngineHost.Run(0.1f);
		Assert.Equal("Ace", PlayerPrefs.GetString("tankname"));
		Assert.Equal("Ace", TankOnline.instance.myName);
		Assert.Equal("main", Application.loadedLevelName);
		Assert.Equal("Ace", HUDRoom.instance.tankName.text);
	}

	[Fact]
	public void ServerListConnectsAndRemembersTheServer()
	{
		using (TankServer server = TankServer.Start(0, 0, 0))
		{
			Game.Start("main", () => PlayerPrefs.SetString("tankname", "Ace"), Backend(server));
			HUDRoom hud = HUDRoom.instance;
			SelectServerDialog select = hud.selectServerDialog;
			Assert.True(Game.Wait(() => select.list.Count > 0));
			Assert.Equal("Local server", select.list.Single().text.text);
			// The one listed server gives a content height of 80.
			Assert.Equal(80, select.contentRect.sizeDelta.y);
			Assert.Equal("Ace", hud.tankName.text);
			Assert.Equal("0", hud.goldBar.text);
			// Clicking a server shows the connecting view until the room list appears and the
			// status is Connected.
			select.list[0].OnClick();
			Assert.True(Game.Shown(select.connectingObj));
			Assert.True(Game.Wait(() => Game.Shown(hud.roomList)));
			Assert.False(Game.Shown(select));
			Assert.Equal(ConnectStatus.Connected, TankOnline.instance.status);
			Assert.Equal("Local server", hud.currentServerName.text);
			Assert.True(Game.Wait(() => TankOnline.instance.roomLogic.GetRooms().Any(r => r.port == server.RoomPort)));

			hud.ChangeServer();
			Assert.True(Game.Shown(select));
			Assert.Single(select.list);
			select.OnExit();
			Assert.False(Game.Shown(select));
			hud.OnChangeTankName();
			// An empty name shows the name-required message. A new name replaces the shown one.
			hud.enterNameDialog.name.text = "";
			hud.enterNameDialog.OnOK();
			Assert.Equal("Please enter your tank name!", hud.tankDialog.content.text);
			hud.enterNameDialog.name.text = "Bob";
			hud.enterNameDialog.OnOK();
			Assert.Equal("Bob", hud.tankName.text);
			hud.ShowCreateRoom();
			Assert.False(Game.Shown(hud.roomList));
			Assert.True(Game.Shown(hud.inRoom));
			hud.ShowRoomList();
			Assert.True(Game.Shown(hud.roomList));
			hud.OnOptionButton();
			Assert.True(Game.Shown(hud.optionDialog));
			Input.HostKey(KeyCode.Escape);
			EngineHost.Run(1.2f);
			Assert.False(Game.Shown(hud.optionDialog));
			// Back from the lobby returns to the menu and disconnects.
			hud.OnBackButton();
			EngineHost.Step();
			Assert.Equal("menu", Application.loadedLevelName);
			Assert.Equal(ConnectStatus.Disconnected, TankOnline.instance.status);

			// Reloading the lobby connects straight to the remembered server, so the server list
			// stays empty.
			EngineHost.LoadScene("main");
			Assert.True(Game.Wait(() => Game.Shown(HUDRoom.instance.roomList)));
			Assert.Empty(HUDRoom.instance.selectServerDialog.list);
			Assert.Equal(ConnectStatus.Connected, TankOnline.instance.status);

			// The remembered server now points at a free port with nothing listening. The lobby
			// reports the failure, lists the one server and shows no room list.
			PlayerPrefs.SetString("selected_server", Saved(Game.FreePort()));
			EngineHost.LoadScene("main");
			Assert.True(Game.Wait(() => HUDRoom.instance.tankDialog.content.text == "Cannot connect to the server."));
			Assert.Single(HUDRoom.instance.selectServerDialog.list);
			Assert.False(Game.Shown(HUDRoom.instance.roomList));
		}
	}

	[Fact]
	public void JoiningARoomNeedsItsPassword()
	{
		using (TankServer server = TankServer.Start(0, 0, 0))
		{
			EnterLobby(server);
			JoinRoom(server, "4321");
			TankMsgDialog msg = HUDRoom.instance.tankDialog;
			Assert.True(Game.Wait(() => msg.content.text == "Wrong password!"));
			msg.OnOKButton();
			Assert.False(Game.Shown(msg));
			Assert.Equal("main", Application.loadedLevelName);
			// The correct password padded with spaces is accepted and loads the online map,
			// keeping the room's port as lastRoomPort.
			JoinRoom(server, " 1234 ");
			Assert.True(Game.Wait(() => Application.loadedLevelName == "online_map1"));
			Assert.Equal(ConnectStatus.OnPlaying, TankOnline.instance.status);
			Assert.Equal(server.RoomPort, TankOnline.instance.lastRoomPort);
			Assert.True(Tank3D.isOnlinePlaying);
		}
	}

	[Fact]
	public void RoomsAreListedCreatedClosedAndQuickPlayed()
	{
		using (TankServer server = TankServer.Start(0, 0, 0))
		{
			EnterLobby(server);
			Assert.Equal("Server", Row(server.RoomPort).text.text);
			ushort port;
			using (Peer other = new Peer(server.LobbyPort))
			{
				// Another peer asks the lobby for a room and gets back its port. The room's row
				// then shows the requester's name.
				other.Send(RequestType.S_ROOM_DATA_REQUEST, new S_ROOM_DATA { keyPlayer = "Bob" });
				port = other.Receive<S_ROOM_DATA_STATUS>(ResponseType.S_ROOM_DATA_STATUS).port;
				Assert.True(Game.Wait(() => Row(port) != null));
				Assert.Equal("Bob", Row(port).text.text);
				// A peer that connects to the new room and disposes at once makes its row leave
				// the list. Two row views remain afterwards.
				new Peer(port).Dispose();
				Assert.True(Game.Wait(() => Row(port) == null));
			}
			Assert.Equal(2, Game.All<RoomRowView>().Count);

			HUDRoom hud = HUDRoom.instance;
			hud.ShowCreateRoom();
			// Creating a room opens the map on a port other than the standing room's.
			hud.inRoom.control.OnCreateRoom();
			Assert.True(Game.Wait(() => Application.loadedLevelName == "online_map1"));
			Assert.NotEqual(server.RoomPort, TankOnline.instance.lastRoomPort);
			HUDController.instance.optionDialog.GetComponent<PauseDialog>().OnMenu();
			EngineHost.Step();
			Assert.True(Game.Wait(() => Game.Shown(HUDRoom.instance.roomList)));
			// Quick play from the lobby joins a room and sets the status to OnPlaying.
			HUDRoom.instance.OnQuickPlay();
			Assert.True(Game.Wait(() => Application.loadedLevelName == "online_map1"));
			Assert.Equal(ConnectStatus.OnPlaying, TankOnline.instance.status);
		}
	}

	[Fact]
	public void OnlineMatchShowsAndPlaysTheOtherPlayers()
	{
		using (TankServer server = TankServer.Start(0, 0, 0))
		{
			EnterLobby(server);
			JoinRoom(server, "1234");
			Assert.True(Game.Wait(() => Application.loadedLevelName == "online_map1"));
			OnlineMyTank me = GameNetworkListener.instance.myTank;
			Assert.True(Game.Wait(() => me.onlineData != null && Game.Shown(me)));
			// The player spawns 8 units from the centre on both axes.
			Assert.Equal(8f, Mathf.Abs(me.transform.position.x));
			Assert.Equal(8f, Mathf.Abs(me.transform.position.z));
			OnlineTankController other;
			using (Peer bot = new Peer(server.RoomPort))
			{
				// The bot announces itself over TCP and receives the player's own info in reply.
				bot.Send(RequestType.S_INFO_OUT, new S_INFO_OUT { name = "Bot", countryCode = "us", maxHealth = 3, speed = 1, xAxis = 20, zAxis = 20, cannonType = 1 });
				Assert.Equal("Ace", bot.Receive<S_INFO_IN>(ResponseType.S_INFO_IN).name);
				Assert.True(Game.Wait(() => Game.Find<OnlineTankController>() != null));
				other = Game.Find<OnlineTankController>();
				Assert.Equal("Bot", other.onlineData.playerName);
				// A UDP position message moves the bot's tank to within a unit of (-20, 0, 20).
				bot.SendUdp(RequestType.REQ_MY_POSITION, new S_POSITION { playerid = bot.Id, x = -20, z = 20, requestTime = 1 });
				Assert.True(Game.Wait(() => Vector3.Distance(other.transform.position, new Vector3(-20, 0, 20)) < 1));

				// While the joystick moves, the client sends positions whose requestTime keeps
				// rising.
				EasyJoystick.RaiseMove(new Vector2(1, 0));
				ulong first = bot.ReceiveUdp<S_POSITION>(ResponseType.S_POSITION_IN).requestTime;
				Assert.True(bot.ReceiveUdp<S_POSITION>(ResponseType.S_POSITION_IN).requestTime > first);
				EasyJoystick.RaiseMoveEnd();

				bot.SendUdp(RequestType.S_WANT_TO_FIRE, new S_WANT_TO_FIRE_OUT { playerid = bot.Id, directX = 1 });
				Assert.True(Game.Wait(() => GameTests.Shells("ItsCannon") > 0));
				// A tap puts no shell in flight at once; the player's shell appears only on a
				// later frame.
				Game.Tap(me.transform.position.x, me.transform.position.z + 20);
				Assert.Equal(0, GameTests.Shells("MyCannon"));
				Assert.True(Game.Wait(() => GameTests.Shells("MyCannon") > 0));

				bot.Send(RequestType.S_CHAT, new S_CHAT { playerid = bot.Id, message = "hello" });
				Assert.True(Game.Wait(() => GameMsgText.instance.text.text.Contains("[<b>Bot</b>]: hello")));
				Game.Find<ChatFeature>().OnEndInput("hi");
				Assert.Equal("hi", bot.Receive<S_CHAT>(ResponseType.S_CHAT).message);

				// A hit on the player does not lower the hearts at once. They drop from 3 to 2 on
				// a later frame.
				me.SendHittingByCannon(me.transform.position, 1, CannonType.Default_Cannon, bot.Id);
				Assert.Equal("3", HUDController.instance.heart.text);
				Assert.True(Game.Wait(() => HUDController.instance.heart.text == "2"));

				// A 3-damage hit on the bot credited to the player hides its tank and posts the
				// kill line and the destroy text. The tank shows again within 6 s.
				bot.Send(RequestType.S_HIT, new S_HIT { playerid = bot.Id, destroyerId = TankOnline.instance.myId, damage = 3 });
				Assert.True(Game.Wait(() => !Game.Shown(other)));
				Assert.Contains("[<b>Ace</b>] <color=\"red\"> killed </color>[<b>Bot</b>]", GameMsgText.instance.text.text);
				Assert.True(Game.Wait(() => Game.Shown(DestroyMsgEffectText.instance.text)));
				Assert.Equal("You destroyed Bot", DestroyMsgEffectText.instance.text.text);
				Assert.True(Game.Wait(() => Game.Shown(other), 6));
			}
			// Once the bot disconnects, its tank object is destroyed.
			Assert.True(Game.Wait(() => other == null));

			// Pause does not stop time in an online match. Leaving goes back to the lobby with the
			// tank list emptied.
			HUDController.instance.OnPauseButtonClick();
			Assert.Equal(1, Time.timeScale);
			HUDController.instance.optionDialog.GetComponent<PauseDialog>().OnMenu();
			EngineHost.Step();
			Assert.Equal("main", Application.loadedLevelName);
			Assert.Empty(TankOnline.instance.TankList);
			Assert.True(Game.Wait(() => Game.Shown(HUDRoom.instance.roomList)));
		}
	}

	[Fact]
	public void BackendGivesLocaleFlagVersionAndServers()
	{
		using (TankServer server = TankServer.Start(0, 0, 0))
		{
			server.Settings["version"] = JsonNode.Parse("{\"android\":3,\"ios\":4,\"mac\":5}");
			Game.Start(backend: Backend(server));
			APIService api = APIService.instance;
			// The locale from the backend is kept on TankOnline and saved to current_locale.
			Assert.True(Game.Wait(() => TankOnline.instance.currentLocale == "us"));
			Assert.Equal("us", PlayerPrefs.GetString("current_locale"));

			Texture2D flag = null;
			// The first flag request is answered asynchronously and cached under flag_us. The
			// second is answered before the call returns, so no wait is needed.
			api.GetCountryFlag("us", (t) => flag = t);
			Assert.True(Game.Wait(() => flag != null));
			Assert.Equal(1, flag.width);
			Assert.StartsWith("iVBOR", PlayerPrefs.GetString("flag_us"));
			flag = null;
			api.GetCountryFlag("us", (t) => flag = t);
			Assert.Equal(1, flag.height);

			int version = 0;
			// With the platform set to iPhone, the remote version is the ios entry, 4.
			Environment.SetEnvironmentVariable("UNITY_PLATFORM", "IPhonePlayer");
			api.GetRemoteVersion((v) => version = v);
			Assert.True(Game.Wait(() => version != 0));
			Assert.Equal(4, version);

			JSONArray list = null;
			// The list holds two servers: the first on the lobby port and the second disabled. It
			// is cached under server_list.
			api.GetServerList((a) => list = a);
			Assert.True(Game.Wait(() => list != null));
			Assert.Equal(2, list.Count);
			Assert.Equal(server.LobbyPort, list[0]["port"].AsInt);
			Assert.False(list[1]["enable"].AsBool);
			Assert.NotEqual("", PlayerPrefs.GetString("server_list"));
		}
	}
}

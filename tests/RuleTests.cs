// The rules the jobs rest on, related cases grouped.
using System;
using System.Linq;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RuleTests
{
	/// <summary>
	/// Builds a packet the way the client sees one: the response flag as a single leading byte,
	/// then the marshalled struct. OnTcpReceived and OnUdpReceived are fed exactly this shape
	/// below.
	/// </summary>
	static byte[] Packet<T>(ResponseType flag, T body) where T : struct
	{
		return NetworkUtils.StructureToByteArray((byte)flag, body);
	}

	/// <summary>
	/// Runs the whole handshake against a local Peer. The peer sends a challenge code, and the
	/// client answers with the transformed code and its player id. It stays Connecting until the
	/// peer confirms with result 1, then answers a room ping. A later validate result of 0 drops it
	/// to Disconnected even though it is already Connected.
	/// </summary>
	[Fact]
	public void ChallengeAnswerIsRotatedInvertedRotated()
	{
		Game.Start();
		TankOnline online = TankOnline.instance;
		using (Peer peer = new Peer())
		{
			// Connect() without arguments reads the server and port fields, so they must be set
			// first; the chat test uses the overload that takes them directly.
			online.server = "127.0.0.1";
			online.port = peer.Port;
			online.Connect();
			peer.Send(ResponseType.S_VALIDATE_IN, new S_VALIDATE_IN { playerid = 42, code = 0x12345678 });
			S_VALIDATE_OUT answer = peer.Receive<S_VALIDATE_OUT>(RequestType.S_VALIDATE_OUT);
			// rotate left 6: 0x8D159E04, invert: 0x72EA61FB, rotate right 9: 0xFDB97530
			Assert.Equal(unchecked((int)0xFDB97530), answer.recode);
			Assert.Equal(42u, answer.playerId);
			Assert.Equal(0, answer.isRoom);
			// Answering the challenge does not finish the connection on its own; only the
			// S_VALIDATE_OK_IN reply does.
			Assert.Equal(ConnectStatus.Connecting, online.status);
			peer.Send(ResponseType.S_VALIDATE_OK_IN, new S_VALIDATE_OK_IN { result = 1 });
			// The confirmation arrives through the socket rather than inside this call, so the
			// status is polled instead of asserted at once.
			Assert.True(Game.Wait(() => online.status == ConnectStatus.Connected));
			Assert.Equal(42u, online.myId);
			peer.Send(ResponseType.PING_ROOM, new S_REQUEST());
			peer.Receive<S_REQUEST>(RequestType.RE_PING);
			// The result-0 packet is pushed straight into OnTcpReceived, skipping the socket, to
			// show that handling alone flips the status.
			online.OnTcpReceived(Packet(ResponseType.S_VALIDATE_OK_IN, new S_VALIDATE_OK_IN { result = 0 }));
			Assert.Equal(ConnectStatus.Disconnected, online.status);
			online.tcp.Disconnect();
		}
	}

	/// <summary>
	/// Pins the wire format. Each struct is packed field by field behind its flag byte, and strings
	/// occupy fixed widths.
	/// </summary>
	[Fact]
	public void PacketsRoundTripBehindTheirFlag()
	{
		S_INFO_IN info = new S_INFO_IN { playerid = 7, tankType = 3, xAxis = -1.5f, zAxis = 2.25f, speed = 1.2f, maxHealth = 5,
			cannonType = 8, kill = 300, death = 2, countryCode = "vn", name = "Ace" };
		byte[] bytes = Packet(ResponseType.S_INFO_IN, info);
		Assert.Equal((byte)ResponseType.S_INFO_IN, bytes[0]);
		// 60 bytes in total. Each field is added at its packed width, so countryCode always takes
		// 4 bytes and name 32, even for the shorter "vn" and "Ace". Kill 300 needs the 2-byte
		// field.
		Assert.Equal(1 + 4 + 1 + 4 * 3 + 1 + 1 + 2 + 2 + 4 + 32, bytes.Length);
		// Equality holds on the full buffer, so ByteArrayToStructure starts reading after the flag
		// byte.
		Assert.Equal(info, NetworkUtils.ByteArrayToStructure<S_INFO_IN>(bytes));
		// Exact bytes for S_POSITION. Any change to its field order, width or byte order breaks
		// this comparison.
		Assert.Equal(new byte[] { (byte)RequestType.REQ_MY_POSITION, 1, 0, 0, 0, 0, 0, 0, 64, 0, 0, 64, 64, 4, 0, 0, 0, 0, 0, 0, 0 },
			NetworkUtils.StructureToByteArray((byte)RequestType.REQ_MY_POSITION, new S_POSITION { playerid = 1, x = 2, z = 3, requestTime = 4 }));
		S_CHAT chat = NetworkUtils.ByteArrayToStructure<S_CHAT>(Packet(ResponseType.S_CHAT, new S_CHAT { playerid = 1, message = new string('x', 120) }));
		// A 120-character message comes back with only 99 characters, because the field holds no
		// more.
		Assert.Equal(99, chat.message.Length);
		// A buffer holding only the flag does not throw; fields past the end read as zero.
		Assert.Equal(0u, NetworkUtils.ByteArrayToStructure<S_HIT_RESULT>(new byte[] { 1 }).playerid);
		foreach (CannonType t in Enum.GetValues(typeof(CannonType)))
			Assert.Equal(t, NetworkUtils.ByteToCannonType(NetworkUtils.CannonTypeToByte(t)));
		// No byte value names both a request and a response, so the flag alone tells which set a
		// packet belongs to.
		Assert.Empty(Enum.GetValues<RequestType>().Select(r => (byte)r).Intersect(Enum.GetValues<ResponseType>().Select(r => (byte)r)));
	}

	/// <summary>
	/// Checks the rules for incoming positions, then how deaths, kills, respawns and hit results
	/// update the right tank.
	/// </summary>
	[Fact]
	public void OnlyNewerPositionsApplyAndDeathsAndKillsCountApart()
	{
		Game.Start();
		TankOnline online = TankOnline.instance;
		OnlineTanker me = new OnlineTanker { id = 1 }, a = new OnlineTanker { id = 2 }, b = new OnlineTanker { id = 3 };
		online.myId = 1;
		online.TankList.AddRange(new[] { me, a, b });
		// Sends z as -x, so one number checks both axes.
		Action<uint, float, ulong> position = (id, x, time) => online.OnUdpReceived(Packet(ResponseType.S_POSITION_IN,
			new S_POSITION { playerid = id, x = x, z = -x, requestTime = time }));
		// The trace runs as follows. Time 10 applies x 5. Time 9 is older and is dropped. A second
		// time 10 is not newer and is dropped too. Id 1 is our own tank and is never moved by the
		// server. That leaves a at 5 and -5, and me at 0.
		position(2, 5, 10);
		position(2, 6, 9);
		position(2, 7, 10);
		position(1, 9, 99);
		Assert.Equal(5f, a.xAxis);
		Assert.Equal(-5f, a.zAxis);
		Assert.True(a.willUpdatePosition);
		Assert.Equal(0f, me.xAxis);
		position(2, 8, 11);
		Assert.Equal(8f, a.xAxis);

		// Player 2 dies twice, first to 3 and then to 9. No tank has id 9, so only b's kill
		// counts, while a's death count and lastDestroyerId follow both packets.
		online.OnTcpReceived(Packet(ResponseType.S_PLAYER_DEATH, new S_DEATH { playerid = 2, destroyerId = 3 }));
		online.OnTcpReceived(Packet(ResponseType.S_PLAYER_DEATH, new S_DEATH { playerid = 2, destroyerId = 9 }));
		Assert.Equal(2, a.death);
		Assert.True(a.willDie);
		Assert.Equal(0, a.health);
		Assert.Equal(9u, a.lastDestroyerId);
		Assert.Equal(1, b.kill);
		Assert.Equal(2u, b.lastKilledId);
		// Scoring a kill leaves the killer's own death count alone.
		Assert.Equal(0, b.death);
		online.OnTcpReceived(Packet(ResponseType.S_RESPAWN, new S_REBORN { playerid = 2, posX = 4, posZ = 6 }));
		Assert.False(a.willDie);
		Assert.True(a.willReborn);
		Assert.Equal(4f, a.rebornX);
		// The hit result sets the health value given; it does not subtract from it.
		online.OnTcpReceived(Packet(ResponseType.S_HIT_RESULT, new S_HIT_RESULT { playerid = 3, health = 2 }));
		Assert.Equal(2, b.health);
	}

	/// <summary>
	/// Rooms are keyed by port. A second S_ROOM_DATA for port 5000 replaces "A" with "C" and lists
	/// it after "B", so the new entry goes to the end. Closing port 7000, which is unknown, changes
	/// nothing.
	/// </summary>
	[Fact]
	public void RoomListAddsReplacesAndRemovesByPort()
	{
		Game.Start();
		TankOnline online = TankOnline.instance;
		Action<ushort, string> room = (port, key) => online.OnTcpReceived(Packet(ResponseType.S_ROOM_DATA, new S_ROOM_DATA { port = port, keyPlayer = key }));
		Action<ushort> close = (port) => online.OnTcpReceived(Packet(ResponseType.S_ROOM_CLOSE, new S_ROOM_CLOSE { port = port }));
		Func<string> rooms = () => string.Join(" ", online.roomLogic.GetRooms().Select(r => r.keyPlayer + ":" + r.port));
		room(5000, "A");
		room(5001, "B");
		room(5000, "C");
		Assert.Equal("B:5001 C:5000", rooms());
		close(7000);
		close(5000);
		Assert.Equal("B:5001", rooms());
	}

	/// <summary>
	/// Sends chat through a validated connection during play. Input is trimmed and cut to 99
	/// characters. Only five messages pass per window; a refused message is neither sent nor echoed
	/// to the game message text.
	/// </summary>
	[Fact]
	public void ChatIsCutTo99AndLimitedTo5PerWindow()
	{
		Game.Start();
		TankOnline online = TankOnline.instance;
		using (Peer peer = new Peer())
		{
			online.Connect("127.0.0.1", peer.Port);
			peer.Validate(7);
			Assert.True(Game.Wait(() => online.status == ConnectStatus.Connected));
			online.StartReceivingUdp();
			// Chat only works in the OnPlaying state on an online map, which provides the
			// ChatFeature.
			online.status = ConnectStatus.OnPlaying;
			SceneManager.instance.LoadScene(SceneName.online_map1);
			EngineHost.Run(0.1f);
			ChatFeature chat = Game.Find<ChatFeature>();
			Assert.False(Game.Shown(chat.chat));
			Input.HostKey(KeyCode.Return);
			EngineHost.Step();
			Assert.True(Game.Shown(chat.chat));
			// The spaces are trimmed before the cut, so exactly 99 'a' characters are sent.
			chat.OnEndInput("  " + new string('a', 150) + " ");
			Assert.Equal(new string('a', 99), peer.Receive<S_CHAT>(RequestType.S_CHAT).message);
			Assert.False(Game.Shown(chat.chat));
			// This is the first message plus line2 to line5, which makes five. line6 is the sixth
			// and is refused.
			for (int i = 2; i <= 6; i++)
				chat.OnEndInput("line" + i);
			for (int i = 2; i <= 5; i++)
				Assert.Equal("line" + i, peer.Receive<S_CHAT>(RequestType.S_CHAT).message);
			Assert.Contains("line5", GameMsgText.instance.text.text);
			Assert.DoesNotContain("line6", GameMsgText.instance.text.text);
			// After 5 seconds "late" goes through again. "again" is sent straight after it and is
			// not shown.
			EngineHost.Run(5f);
			chat.OnEndInput("late");
			Assert.Equal("late", peer.Receive<S_CHAT>(RequestType.S_CHAT).message);
			chat.OnEndInput("again");
			Assert.DoesNotContain("again", GameMsgText.instance.text.text);
			online.Disconnect();
		}
	}

	/// <summary>
	/// The setup callback stores a name and a Base64-encoded JSON server entry before the main
	/// scene starts. The client then connects to the peer by itself and asks for the room list.
	/// </summary>
	[Fact]
	public void RoomPasswordIsTrimmedAndCutTo10()
	{
		using (Peer peer = new Peer())
		{
			Game.Start("main", () => {
				PlayerPrefs.SetString("tankname", "Ace");
				PlayerPrefs.SetString("selected_server", JSON.Parse("{\"ip\":\"127.0.0.1\",\"port\":" + peer.Port + ",\"name\":\"Peer\"}").SaveToBase64());
			});
			peer.Validate(3);
			peer.Receive<S_REQUEST>(RequestType.S_ROOM_REQ);
			HUDRoom hud = HUDRoom.instance;
			Assert.True(Game.Shown(hud.roomList));
			hud.passwordDialog.data = new S_ROOM_DATA { port = 4321, keyPlayer = "Bob" };
			hud.passwordDialog.gameObject.SetActive(true);
			// "  abcdefghijKLMN " is trimmed to "abcdefghijKLMN" and cut to its first 10
			// characters, keeping their case.
			hud.passwordDialog.password.text = "  abcdefghijKLMN ";
			hud.passwordDialog.OnOK();
			Assert.Equal("Entering the room...", hud.tankDialog.content.text);
			S_JOIN_ROOM_OUT join = peer.Receive<S_JOIN_ROOM_OUT>(RequestType.S_ROOM_JOIN_ROOM);
			Assert.Equal(4321, join.port);
			Assert.Equal("abcdefghij", join.password);
			TankOnline.instance.Disconnect();
		}
	}

	/// <summary>
	/// The default cannon fires three shots per load. One double-cannon round sits in slot 1.
	/// </summary>
	[Fact]
	public void ReloadSlotsAndAmmoFallBackToTheDefaultCannon()
	{
		Game.Start("game", () => {
			UserData.instance.PlayingLevel = 10;
			UserData.instance.DoubleCannon = 1;
			UserData.instance.Slot1 = "DOUBLE";
		});
		HUDController hud = HUDController.instance;
		Assert.True(Game.Shown(hud.slot1));
		Game.Find<SelectItemList>().OnOK();
		EngineHost.Run(3.6f);
		MyTank tank = (MyTank)Tank3D.myTank;
		// Four presses count only three shots, and a fifth press 1.2 seconds later still counts
		// none. After 1.35 seconds in total a full load of three is back, which makes six.
		for (int i = 0; i < 4; i++)
			tank.Fire(Vector3.left, true);
		Assert.Equal(3, Tank3D.myCannonFiringTime);
		EngineHost.Run(1.2f);
		tank.Fire(Vector3.left, true);
		Assert.Equal(3, Tank3D.myCannonFiringTime);
		EngineHost.Run(0.15f);
		for (int i = 0; i < 4; i++)
			tank.Fire(Vector3.left, true);
		Assert.Equal(6, Tank3D.myCannonFiringTime);

		hud.OnSlot1();
		Assert.Equal(CannonType.Double_Cannon, tank.GetCannonType());
		Assert.Equal(Color.yellow, hud.slot1.color);
		// The last double round is spent and the stock hits 0, yet the cannon type switches only
		// on the next shot.
		tank.Fire(Vector3.left, true);
		Assert.Equal(0, UserData.instance.DoubleCannon);
		Assert.Equal(CannonType.Double_Cannon, tank.GetCannonType());
		// This shot is fired with Reflect_Level1 and still counts, giving 8. The empty slot is
		// then hidden and its name cleared.
		tank.Fire(Vector3.left, true);
		Assert.Equal(8, Tank3D.myCannonFiringTime);
		Assert.Equal(CannonType.Reflect_Level1, tank.GetCannonType());
		Assert.False(Game.Shown(hud.slot1));
		Assert.Equal("", UserData.instance.Slot1);
		Assert.Equal(0, UserData.instance.DoubleCannon);
	}

	/// <summary>
	/// The opening shield absorbs a hit of 5. Once the shield is gone, damage 2 takes the heart
	/// from 3 to 1, and damage 1 kills.
	/// </summary>
	[Fact]
	public void ShieldStopsHitsAndDamageEqualToHeartKills()
	{
		Game.Start("game", () => UserData.instance.PlayingLevel = 10);
		EngineHost.Run(3.6f);
		HUDController hud = HUDController.instance;
		MyTank tank = (MyTank)Tank3D.myTank;
		tank.SendHittingByCannon(tank.transform.position, 5);
		Assert.Equal(3, tank.heart);
		Assert.True(Game.Until(() => !Game.Shown(hud.shieldSlot), 2f));
		tank.SendHittingByCannon(tank.transform.position, 2);
		Assert.Equal("1", hud.heart.text);
		Assert.True(Game.Logged("Handheld.Vibrate"));
		tank.SendHittingByCannon(tank.transform.position, 1);
		Assert.Equal("0", hud.heart.text);
		// A dead own tank is hidden but kept in saveMyTank, which lets the save-life dialog bring
		// it back.
		Assert.False(Game.Shown(tank));
		Assert.Same(tank, Tank3D.saveMyTank);

		// The level's only opponent needs two hits. It leaves oppTank on the second hit and is
		// destroyed one frame later.
		BaseTank tower = Tank3D.oppTank.Single().GetComponent<BaseTank>();
		tower.SendHittingByCannon(tower.transform.position, 1);
		Assert.Single(Tank3D.oppTank);
		tower.SendHittingByCannon(tower.transform.position, 1);
		Assert.Empty(Tank3D.oppTank);
		EngineHost.Step();
		Assert.True(tower == null);
	}

	/// <summary>
	/// A reflect shell bounces twice on its way and comes to rest beyond x 45. A giant tank's
	/// pierce shell goes through the opponent, using up its trigger count, and keeps flying.
	/// </summary>
	[Fact]
	public void ShellsBounceTheirReflectCountAndPierceTheirTriggerCount()
	{
		Game.Start("game", () => {
			UserData.instance.PlayingLevel = 10;
			UserData.instance.ReflectX2Amount = 1;
			UserData.instance.Slot1 = "REFLECTX2";
		});
		Game.Find<SelectItemList>().OnOK();
		EngineHost.Run(3.6f);
		HUDController.instance.OnSlot1();
		Tank3D.myTank.Fire(Vector3.right, true);
		BaseCannon shell = Game.All<ReflectCannon>().Single(Game.Shown);
		int bounces = 0;
		float x = shell.cannonDirect.x;
		Assert.True(Game.Until(() => {
			// A bounce counts as a sign change of x against the last non-zero direction. The final
			// zero vector is not counted as a bounce.
			if (shell.cannonDirect.x * x < 0) bounces++;
			if (shell.cannonDirect.x != 0) x = shell.cannonDirect.x;
			return shell.cannonDirect == Vector3.zero;
		}, 8f));
		Assert.Equal(2, bounces);
		Assert.True(shell.transform.position.x > 45);
		Assert.True(Game.Until(() => !Game.Shown(shell), 1f));

		Game.Start("game", () => {
			UserData.instance.PlayingLevel = 10;
			UserData.instance.SelectedTank = "MyTank_GiantTank";
		});
		EngineHost.Run(3.6f);
		Tank3D.myTank.Fire(Vector3.forward, true);
		shell = Game.All<PierceCannon>().Single(Game.Shown);
		Assert.True(Game.Until(() => Tank3D.oppTank.Count == 0, 2f));
		Assert.Equal(0, shell.cannonData.trigger);
		// After passing through the tank the shell must go on past z 40 and stop beyond 45.
		Assert.True(Game.Until(() => shell.transform.position.z > 40, 0.5f), "the pierce shell stopped at the tank");
		Assert.True(Game.Until(() => shell.cannonDirect == Vector3.zero, 0.5f));
		Assert.True(shell.transform.position.z > 45);
	}

	/// <summary>
	/// With 35 gold the dialog asks 10, then 20, then 30. The first two play-ons pay, leaving 25
	/// and then 5. The third cannot pay, so gold stays, no tank comes back, and the dialog stays
	/// open with the gold purchase shown.
	/// </summary>
	[Fact]
	public void SaveLifeCostsTenMoreEachTime()
	{
		Game.Start("game", () => { UserData.instance.PlayingLevel = 10; UserData.instance.GoldBar = 35; });
		EngineHost.Run(3.6f);
		SaveLifeDialog dialog = HUDController.instance.saveLifeDialog.GetComponent<SaveLifeDialog>();
		foreach (int price in new[] { 10, 20, 30 })
		{
			EngineHost.Run(2f);
			Tank3D.myTank.SendHittingByCannon(Vector3.zero, 100);
			EngineHost.Run(2.1f);
			Assert.Equal(price.ToString(), dialog.price.text);
			int gold = UserData.instance.GoldBar;
			dialog.OnPlayonButtonClick();
			Assert.Equal(price < 30 ? gold - price : gold, UserData.instance.GoldBar);
			Assert.Equal(price < 30, Tank3D.myTank != null);
		}
		Assert.True(Game.Shown(dialog));
		Assert.True(Game.Shown(dialog.purchaseGold));
	}

	// Totals out of score 1000 + accuracy 100 per enemy + health 1000: above 8/10 of it gold
	// (medal 3, 2 more gold), above 5/10 silver, else bronze; the reward (enemies / 3, the bonus,
	// -2..1 at random) is never below 0. Shown a few times, as the reward is random.
	[Theory]
	[InlineData(1000, 9, "2", 9, 3, 3, 6)]
	[InlineData(500, 5, "2", 9, 2, 1, 4)]
	[InlineData(0, 0, "1", 2, 1, 0, 1)]
	public void WinMedalAndGoldFollowTheTotals(int score, int hits, string heart, int enemies, int medal, int minGold, int maxGold)
	{
		Game.Start("game", () => UserData.instance.PlayingLevel = 10);
		EngineHost.Run(3.6f);
		HUDController hud = HUDController.instance;
		WinDialog win = hud.winDialog.GetComponent<WinDialog>();
		// Worked example for the first row. The maximum is 1000 + 9 × 100 + 1000 = 2900. The
		// totals are 1000 + 9/9 of 900 + 2/3 of 1000 ≈ 2567, about 0.89 of the maximum, so gold.
		// The reward is 9/3 + 2 + (-2..1), which gives 3..6.
		for (int run = 0; run < 4; run++)
		{
			UserData.instance.GoldBar = 0;
			hud.ScoreAll = 1000;
			hud.NumberOfOppTank = enemies;
			hud.HeartAll = 3;
			hud.score.text = score.ToString();
			hud.heart.text = heart;
			Tank3D.myCannonFiringTime = 9;
			Tank3D.myCannonFiringTimeTarget = hits;
			// The dialog is closed first so that every run opens it anew.
			win.gameObject.SetActive(false);
			hud.ShowWinDialog();
			Assert.True(Game.Until(() => Game.Shown(win.buttonField), 10f));
			Assert.Same(win.medals[medal - 1], win.medal.sprite);
			// PlayingLevel 10 is stored at index 9.
			Assert.Equal(medal, UserData.instance.GetMissionData(MissionType.GREAT_WAR).data[9].medal);
			Assert.Equal(UserData.instance.GoldBar.ToString(), win.rewardGoldAmount.text);
			Assert.InRange(UserData.instance.GoldBar, minGold, maxGold);
		}
	}

	/// <summary>
	/// Fresh data unlocks only Great War level 1. Results keep the best score and the best medal
	/// separately; 700 and 3 come from different runs. Finishing a level opens the next one, and
	/// finishing level 30 opens World War.
	/// </summary>
	[Fact]
	public void MissionProgressKeepsTheBestAndUnlocksTheNext()
	{
		Game.Start();
		UserData u = UserData.instance;
		Assert.Single(u.GetMissionData(MissionType.GREAT_WAR).data);
		Assert.Equal(0, u.GetMissionData(MissionType.GREAT_WAR).data[0].medal);
		Assert.Empty(u.GetMissionData(MissionType.WORLD_WAR).data);
		u.SetMissionData(700, 2);
		u.SetMissionData(500, 3);
		MissonCompletedItem[] data = u.GetMissionData(MissionType.GREAT_WAR).data;
		Assert.Equal(2, data.Length);
		Assert.Equal(700, data[0].score);
		Assert.Equal(3, data[0].medal);
		Assert.Equal(0, data[1].medal);
		u.PlayingLevel = 30;
		u.SetMissionData(100, 3);
		Assert.Equal(30, u.GetMissionData(MissionType.GREAT_WAR).data.Length);
		Assert.Single(u.GetMissionData(MissionType.WORLD_WAR).data);
		// 700 from level 1 plus 100 from level 30, and one gold medal on each.
		Assert.Equal(800, u.GetTotalScore());
		Assert.Equal(2, u.GetTotalGoldMedal());
		Assert.Equal("WORLD_WAR", u.GetNextMission("GREAT_WAR"));
		Assert.Equal("SUPPER_WAR", u.GetNextMission("LASER_WAR"));

		EngineHost.LoadScene("game");
		EngineHost.Step();
		// "Next" from the game scene goes back to the menu and opens the mission dialog, with no
		// commands left queued.
		HUDController.instance.winDialog.GetComponent<WinDialog>().OnNextButton();
		EngineHost.Run(1f);
		Assert.Equal("menu", Application.loadedLevelName);
		SelectMissionDialog missions = (SelectMissionDialog)HUDMenuController.instance.selectMissionDialog;
		Assert.True(Game.Shown(missions));
		Assert.Equal(-450, missions.container.offsetMin.x);
		Assert.Empty(Tank3D.currentCommand);
	}

	/// <summary>
	/// The double-cannon card stays locked until Great War level 3 is unlocked. Each pass checks
	/// the card before recording progress, so it unlocks on the third pass. Buying with too little
	/// gold changes nothing and opens the gold dialog.
	/// </summary>
	[Fact]
	public void ShopCardsLockByProgressAndNeedGold()
	{
		Game.Start(setup: () => UserData.instance.GoldBar = 10);
		HUDMenuController hud = HUDMenuController.instance;
		DoubleCannonItem card = Game.Find<DoubleCannonItem>();
		for (int level = 1; level <= 3; level++)
		{
			hud.OnShowShop();
			EngineHost.Step();
			Assert.Equal(level < 3, Game.Shown(card.locked));
			Assert.Equal(level == 3, Game.Shown(card.unlocked));
			if (level < 3)
				Assert.Equal("Requires Great War level 3", card.requiredText.text);
			// The wait lets the closing shop dialog finish before progress changes.
			hud.OnBackButton();
			EngineHost.Run(1.2f);
			UserData.instance.PlayingLevel = level;
			UserData.instance.SetMissionData(10, 1);
		}
		Assert.Equal("Requires World War level 1", Game.Find<HeavenFlyCannonItem>().requiredText.text);
		hud.OnShowShop();
		card.OnBuyPackage1();
		Assert.Equal(10, UserData.instance.GoldBar);
		Assert.Equal(0, UserData.instance.DoubleCannon);
		Assert.True(Game.Shown(hud.buyGoldDialog));
	}

	/// <summary>
	/// The first model shown is MyTank. It counts as purchased even though only ParallelPowerTank
	/// was added, and clicking it makes it the tank in use.
	/// </summary>
	[Fact]
	public void ModelButtonShowsWhatTheTankNeeds()
	{
		Game.Start("shop", () => {
			UserData.instance.GoldBar = 1000;
			UserData.instance.AddBoughtTank("MyTank_ParallelPowerTank");
			UserData.instance.SelectedTank = "MyTank_ParallelPowerTank";
		});
		ShopController shop = ShopController.instance;
		ModelPurchaseButton button = shop.model.purchaseButton;
		Assert.Equal(ModelPurchaseButtonStatus.Purchased, button.status);
		Assert.True(Game.Shown(button.use));
		Assert.True(button.GetComponent<Button>().interactable);
		button.OnButtonClick();
		Assert.Equal("MyTank", UserData.instance.SelectedTank);
		Assert.Equal(ModelPurchaseButtonStatus.Using, button.status);
		shop.OnNextModel();
		Assert.Equal(ModelPurchaseButtonStatus.Purchased, button.status);
		shop.OnNextModel();
		// The gold price of 1500 is above the 1000 held, so the click charges nothing and opens
		// the gold dialog.
		Assert.Equal(ModelPurchaseButtonStatus.UnPurchasedByGold, button.status);
		Assert.Equal("1500", button.goldValue.text);
		button.OnButtonClick();
		Assert.Equal(1000, UserData.instance.GoldBar);
		Assert.True(Game.Shown(HUDMenuController.instance.buyGoldDialog));
		shop.OnNextModel();
		Assert.Equal(ModelPurchaseButtonStatus.UnPurchaseByDollar, button.status);
		Assert.Equal("$2.99", button.dollarValue.text);
		// A dollar model stays unpurchased until the store reports payment for its product.
		button.OnButtonClick();
		Assert.Equal(ModelPurchaseButtonStatus.UnPurchaseByDollar, button.status);
		IAPManager.instance.RaisePaidForTest(Game.Product + "agiletank");
		Assert.Equal(ModelPurchaseButtonStatus.Purchased, button.status);
		Assert.True(Game.Shown(button.use));
	}

	/// <summary>
	/// The callback first receives false, and nothing is credited until the store raises the
	/// payment. Then exactly the package's content is credited. The noad package sets only
	/// IsNoAdVer2, while paid gold or tank packages set IsNoAd. Bought tanks are stored
	/// comma-terminated.
	/// </summary>
	[Theory]
	[InlineData(PackageType.NoAd, "noad", 0, "", false, true)]
	[InlineData(PackageType.GoldBar200, "200golds", 200, "", true, false)]
	[InlineData(PackageType.GoldBar20000, "20000golds", 20000, "", true, false)]
	[InlineData(PackageType.GiantTank, "gianttank", 0, "MyTank_GiantTank,", true, false)]
	public void StoreCreditsOnlyWhatIsPaid(PackageType pack, string product, int gold, string tanks, bool noAd, bool noAdVer2)
	{
		Game.Start();
		bool? paid = null;
		BillingManager.instance.Purchase(pack, (ok) => paid = ok);
		Assert.False(paid);
		Assert.Equal(0, UserData.instance.GoldBar);
		Assert.Equal("", UserData.instance.BoughtTanks);
		Assert.False(UserData.instance.IsNoAd || UserData.instance.IsNoAdVer2);
		IAPManager.instance.RaisePaidForTest(Game.Product + product);
		Assert.True(paid);
		Assert.Equal(gold, UserData.instance.GoldBar);
		Assert.Equal(tanks, UserData.instance.BoughtTanks);
		Assert.Equal(noAd, UserData.instance.IsNoAd);
		Assert.Equal(noAdVer2, UserData.instance.IsNoAdVer2);
	}

	/// <summary>
	/// The server list is cached for 30 minutes and the locale for 8 days. Their times are stored
	/// as DateTime ticks.
	/// </summary>
	[Fact]
	public void CachedServerListAndLocaleExpire()
	{
		Game.Start();
		APIService api = APIService.instance;
		PlayerPrefs.SetString("server_list", JSON.Parse("[{\"name\":\"A\",\"ip\":\"127.0.0.1\",\"port\":1,\"enable\":true}]").SaveToBase64());
		JSONArray list = null;
		bool done = false;
		foreach (int minutes in new[] { 29, 31 })
		{
			PlayerPrefs.SetString("server_list_time", DateTime.Now.AddMinutes(-minutes).Ticks.ToString());
			done = false;
			api.GetServerList((a) => { list = a; done = true; });
			// At 29 minutes the cached list is returned inside the call. At 31 minutes the
			// callback comes later, still giving "A" here.
			Assert.Equal(minutes < 30, done);
			Assert.True(Game.Wait(() => done));
			Assert.Equal("A", list[0]["name"].Value);
		}
		PlayerPrefs.DeleteKey("server_list");
		done = false;
		// With no cache, the callback receives null.
		api.GetServerList((a) => { list = a; done = true; });
		Assert.True(Game.Wait(() => done));
		Assert.Null(list);

		PlayerPrefs.SetString("current_locale", "fr");
		string locale = null;
		foreach (double days in new[] { 7.5, 8.5 })
		{
			PlayerPrefs.SetString("current_locale_time", DateTime.Now.AddDays(-days).Ticks.ToString());
			locale = null;
			api.GetLocale((l) => locale = l);
			// A locale 7.5 days old is returned at once. At 8.5 days nothing comes back
			// synchronously; the later callback, awaited below, gives "".
			Assert.Equal(days < 8 ? "fr" : null, locale);
		}
		Assert.True(Game.Wait(() => locale != null));
		Assert.Equal("", locale);
	}

	/// <summary>
	/// An empty Vietnamese entry falls back to the English text, both in on-screen Localization
	/// texts and in GetStringByKey. Filled entries still switch.
	/// </summary>
	[Fact]
	public void MissingTextFallsBackToEnglish()
	{
		Game.Start();
		LanguageManager languages = LanguageManager.instance;
		languages.langResource["play"]["VIETNAM"] = "";
		Text play = Game.All<Localization>().Single(l => l.key == "play").GetText();
		languages.SwitchLanguage("VIETNAM");
		Assert.Equal("PLAY", play.text);
		Assert.Equal("PLAY", languages.GetStringByKey("play"));
		Assert.Equal("CHƠI MẠNG", languages.GetStringByKey("multiplayer"));
		Assert.Equal("CHƠI MẠNG", Game.All<Localization>().Single(l => l.key == "multiplayer").GetText().text);
	}
}

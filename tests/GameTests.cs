// Jobs 10-16: the offline game (scene game) on the example's placeholder levels: the player at
// (0, -30), the enemy at (0, 30), a wood box at (20, 0), walls at +-50; level n holds the n-th
// of the 13 AI classes.
using System.Linq;
using UnityEngine;
using Xunit;

public class GameTests
{
	// Shells of one side in flight.
	public static int Shells(string layer)
	{
		// Counts every cannon component that is both shown and on the named layer. The player's
		// shells sit on MyCannon and the enemy's on ItsCannon, so this one helper checks both
		// sides here and in the network tests.
		return Game.All<BaseCannon>().Count(c => Game.Shown(c) && c.gameObject.layer == LayerMask.NameToLayer(layer));
	}

	/// <summary>
	/// Everything the level should follow is set in the callback given to Game.Start: World War
	/// level 10, a chosen tank, both boosts and five double-cannon items. The test then checks the
	/// terrain, the item list, the countdown and the high-speed boost in that order.
	/// </summary>
	[Fact]
	public void LevelStartsWithTheChosenTankItemsAndCountdown()
	{
		Game.Start("game", () => {
			UserData u = UserData.instance;
			u.PlayingMission = "WORLD_WAR";
			u.PlayingLevel = 10;
			u.SelectedTank = "MyTank_ApocalypseTank";
			u.IsHighSpeed = true;
			u.IsExtraHealth = true;
			u.DoubleCannon = 5;
		});
		HUDController hud = HUDController.instance;
		TerrainController terrain = Game.Find<TerrainController>();
		// World War level 10 shows only its own ground plane, and wall1234 rather than wall5.
		Assert.True(Game.Shown(terrain.planeWorldWar));
		Assert.False(Game.Shown(terrain.planeGreatWar));
		Assert.True(Game.Shown(terrain.wall1234));
		Assert.False(Game.Shown(terrain.wall5));
		// Level n holds the n-th AI class. Here level 10 gives a Tower, while level 2 gives a
		// LightTank and level 11 a HurryTower, as the other tests show.
		Assert.IsType<Tower>(Tank3D.oppTank.Single().GetComponent<BaseTank>());
		MyTank tank = Game.All<MyTank>().Single();
		Assert.Same(tank, Tank3D.myTank);
		// The selected tank name maps to tank id 3.
		Assert.Equal(3, tank.tankDataModel.tankId);
		Assert.Equal("7", hud.heart.text);
		Assert.True(Game.Shown(hud.speedSlot));

		SelectItemList list = Game.Find<SelectItemList>();
		Assert.True(Game.Shown(hud.selectItemDialog));
		Assert.Equal("World War: Level 10", list.levelName.text);
		// The item dialog keeps the game paused until OK is pressed.
		Assert.True(Tank3D.isPause);
		// Only one item is shown that is not yet in the inventory: DOUBLE, the only item with
		// stock (DoubleCannon = 5).
		SelectItem item = Game.All<SelectItem>().Single(i => Game.Shown(i) && !i.IsInInventory);
		Assert.Equal(ItemId.DOUBLE, item.id);
		Assert.Equal("5", item.amount.text);
		// Selecting the item stores its id in Slot1, shows the first HUD slot and hides the item
		// from the list.
		item.OnSelect();
		Assert.Equal("DOUBLE", UserData.instance.Slot1);
		Assert.True(Game.Shown(hud.slot1));
		Assert.False(Game.Shown(item));

		list.OnOK();
		GameCountDown count = hud.countDown.GetComponent<GameCountDown>();
		// The first digit is checked 0.6 s after OK and each later one a second after that, so 3,
		// 2 and 1 are seen at 0.6, 1.6 and 2.6 s. The game unpauses by 3.6 s, which is why the
		// other tests run 3.6 s after OK before playing.
		foreach (string n in new[] { "3", "2", "1" })
		{
			EngineHost.Run(n == "3" ? 0.6f : 1f);
			Assert.Equal(n, count.countDownText.text);
			Assert.True(Tank3D.isPause);
		}
		EngineHost.Run(1f);
		Assert.False(Tank3D.isPause);
		Assert.False(Game.Shown(count.countDownText));
		// 300 is also the maximum score the win dialog shows for this level once its single enemy
		// is killed.
		Assert.Equal(300, hud.ScoreAll);
		Assert.Equal(1, hud.NumberOfOppTank);
		Assert.Equal(7, hud.HeartAll);
		Assert.True(Game.Shown(tank.shield));
		Assert.True(Game.Shown(hud.pauseButtonRight));
		// With IsHighSpeed the tank covers 12 to 13.2 units in 0.5 s, about 24 to 26 units a
		// second. Without the boost, the next test expects 9 to 12 units in the same time.
		float x = tank.transform.position.x;
		EasyJoystick.RaiseMove(new Vector2(1, 0));
		EngineHost.Run(0.5f);
		Assert.InRange(tank.transform.position.x - x, 12f, 13.2f);
	}

	/// <summary>
	/// The shield item is stored with 5 seconds of energy in Slot1 and is only spent at the end,
	/// after driving and firing.
	/// </summary>
	[Fact]
	public void JoystickKeysAndTapsDriveAndFire()
	{
		Game.Start("game", () => {
			UserData.instance.PlayingLevel = 10;
			UserData.instance.EnergyShieldSecond = 5;
			UserData.instance.Slot1 = "SHIELD";
		});
		HUDController hud = HUDController.instance;
		Game.Find<SelectItemList>().OnOK();
		// OK is pressed without choosing an item, then the 3.6 s countdown runs out.
		EngineHost.Run(3.6f);
		MyTank tank = (MyTank)Tank3D.myTank;
		Vector3 start = tank.transform.position;
		EasyJoystick.RaiseMove(new Vector2(1, 0));
		EngineHost.Run(0.5f);
		// After RaiseMoveEnd the tank must hold its x to 3 decimals over the next 0.2 s, so
		// movement stops with the joystick.
		EasyJoystick.RaiseMoveEnd();
		Vector3 p = tank.transform.position;
		Assert.InRange(p.x - start.x, 9f, 12f);
		Assert.Equal(start.z, p.z, 3);
		EngineHost.Run(0.2f);
		Assert.Equal(p.x, tank.transform.position.x, 3);
		// The vertical axis is held for 0.5 s and released for 0.4 s. The tank must have gained 7
		// to 9.5 units in z, and z must stay put to one decimal over the next 0.5 s.
		Input.HostAxis("Vertical", 1);
		EngineHost.Run(0.5f);
		Input.HostAxis("Vertical", 0);
		EngineHost.Run(0.4f);
		p = tank.transform.position;
		Assert.InRange(p.z - start.z, 7f, 9.5f);
		EngineHost.Run(0.5f);
		Assert.Equal(p.z, tank.transform.position.z, 1);
		// The follow camera targets the tank and has moved to positive x along with it.
		Assert.Same(tank.gameObject, SmoothFollowCam.instance.target);
		Assert.True(SmoothFollowCam.instance.transform.position.x > 0.05f);

		// A tap 20 units to the right fires exactly one shell and moves the cannon part off its
		// local origin.
		Game.Tap(p.x + 20, p.z);
		Assert.Equal(1, Tank3D.myCannonFiringTime);
		Assert.Equal(1, Shells("MyCannon"));
		Assert.NotEqual(Vector3.zero, tank.cannonPart.transform.localPosition);
		// While the joystick is being moved, a plain tap leaves the firing count at 1.
		EasyJoystick.RaiseMove(new Vector2(0, 1));
		Game.Tap(p.x - 20, p.z);
		Assert.Equal(1, Tank3D.myCannonFiringTime);
		// Touch 0 beginning and touch 1 ending at the target in the same step raise the count to
		// 2. So a second finger still fires while the first steers.
		Input.HostTouch(0, new Vector2(0, 0), TouchPhase.Began);
		Input.HostTouch(1, new Vector2(p.x - 20, p.z), TouchPhase.Ended);
		EngineHost.Step();
		EasyJoystick.RaiseMoveEnd();
		Assert.Equal(2, Tank3D.myCannonFiringTime);

		// The shield slot must go hidden within 2 s before the stored shield is used.
		Assert.True(Game.Until(() => !Game.Shown(hud.shieldSlot), 2f));
		// Using Slot1 spends all 5 stored seconds at once, shows the shield and empties the slot
		// string.
		hud.OnSlot1();
		Assert.True(Game.Shown(hud.shieldSlot));
		Assert.True(Game.Shown(tank.shield));
		Assert.False(Game.Shown(hud.slot1));
		Assert.Equal(0, UserData.instance.EnergyShieldSecond);
		Assert.Equal("", UserData.instance.Slot1);
	}

	/// <summary>
	/// The test runs once for each of the 13 AI classes. alwaysMoves marks levels 2, 3, 7, 8 and 9,
	/// whose enemy must end more than 1 unit from its start. A Tower must not move at all.
	/// </summary>
	[Theory]
	[InlineData(1, false)]
	[InlineData(2, true)]
	[InlineData(3, true)]
	[InlineData(4, false)]
	[InlineData(5, false)]
	[InlineData(6, false)]
	[InlineData(7, true)]
	[InlineData(8, true)]
	[InlineData(9, true)]
	[InlineData(10, false)]
	[InlineData(11, false)]
	[InlineData(12, false)]
	[InlineData(13, false)]
	public void EnemyAimsAndFiresAtThePlayer(int level, bool alwaysMoves)
	{
		Game.Start("game", () => UserData.instance.PlayingLevel = level);
		BaseTank enemy = Tank3D.oppTank.Single().GetComponent<BaseTank>();
		Vector3 start = enemy.transform.position;
		// No enemy shell is in flight at 3.3 s, which is still before play starts.
		EngineHost.Run(3.3f);
		Assert.Equal(0, Shells("ItsCannon"));
		// The enemy must fire within 4 s of that check.
		Assert.True(Game.Until(() => Shells("ItsCannon") > 0, 4f), enemy.GetType().Name + " did not fire");
		// The enemy at (0, 30) faces the player at (0, -30) when its cannon's yaw is 180 degrees,
		// pointing along -z. Up to 25 degrees either way is allowed.
		Assert.InRange(Mathf.Abs(Mathf.DeltaAngle(enemy.cannonPart.transform.eulerAngles.y, 180)), 0, 25);
		EngineHost.Run(2f);
		if (alwaysMoves)
			Assert.True(Vector3.Distance(start, enemy.transform.position) > 1, enemy.GetType().Name + " did not move");
		if (enemy is Tower)
			Assert.Equal(start, enemy.transform.position);
	}

	[Fact]
	public void ShellsOfEachKindFlyHitAndReturnToThePool()
	{
		Game.Start("game", () => {
			UserData u = UserData.instance;
			u.PlayingLevel = 10;
			// The chained assignment stocks 5 of each of the four items.
			u.DoubleCannon = u.MultipleCannon = u.HeavenCannon = u.LaserCannon = 5;
		});
		Game.Find<SelectItemList>().OnOK();
		EngineHost.Run(3.6f);
		MyTank tank = (MyTank)Tank3D.myTank;
		WoodBox box = Game.Find<WoodBox>();
		// The direction to the box at (20, 0) is flattened to y = 0 and normalized, so the shell
		// flies level.
		Vector3 toBox = box.transform.position - tank.transform.position;
		tank.Fire(new Vector3(toBox.x, 0, toBox.z).normalized, true);
		// A disabled collider marks the hit. The box model hides, its particle and a CannonFireEnd
		// effect show, and 2.1 s later the box object is gone with no shell left shown.
		Assert.True(Game.Until(() => !box.GetComponent<BoxCollider>().enabled, 2f));
		Assert.False(Game.Shown(box.box));
		Assert.True(Game.Shown(box.particle));
		Assert.Contains(Game.All<CannonFireEnd>(), Game.Shown);
		EngineHost.Run(2.1f);
		Assert.Null(Game.Find<WoodBox>());
		Assert.DoesNotContain(Game.All<CannonFireEnd>(), Game.Shown);
		Assert.Equal(0, Shells("MyCannon"));

		// A double shot puts 2 shells in flight and a multiple shot adds 3 more, 5 in all. Each
		// use takes one item, so each stock drops from 5 to 4.
		tank.UseCannon(CannonType.Double_Cannon);
		tank.Fire(Vector3.left, true);
		Assert.Equal(2, Shells("MyCannon"));
		tank.UseCannon(CannonType.Multiple_Cannon);
		tank.Fire(Vector3.left, true);
		Assert.Equal(5, Shells("MyCannon"));
		Assert.Equal(4, UserData.instance.DoubleCannon);
		Assert.Equal(4, UserData.instance.MultipleCannon);

		// The heaven shell is aimed 40 units to the left. It must rise above y = 6 before hiding
		// and must end in a TankExploder blast.
		tank.UseCannon(CannonType.Fly_Cannon);
		tank.Fire(Vector3.left, true, tank.transform.position + new Vector3(-40, 0, 0));
		FlyCannon fly = Game.All<FlyCannon>().Single(Game.Shown);
		float top = 0;
		Assert.True(Game.Until(() => { top = Mathf.Max(top, fly.transform.position.y); return !Game.Shown(fly); }, 3f));
		Assert.True(top > 6, "the heaven shell did not arc");
		Assert.Contains(Game.All<TankExploder>(), Game.Shown);

		// The trap target is the tank's position plus (-30, 0, 10). From (0, -30) that is x = -30,
		// so the trap lies within a unit of it, stays shown for 4 s and hides within 2.5 s more.
		UserData.instance.TrapCannon = 1;
		tank.UseCannon(CannonType.Trap_Cannon);
		tank.Fire(Vector3.left, true, tank.transform.position + new Vector3(-30, 0, 10));
		TrapCannon trap = Game.All<TrapCannon>().Single(Game.Shown);
		EngineHost.Run(4f);
		Assert.True(Game.Shown(trap));
		Assert.InRange(trap.transform.position.x, -31f, -29f);
		Assert.True(Game.Until(() => !Game.Shown(trap), 2.5f));

		// A laser fired forward at the enemy clears oppTank at once. Its line fades below 0.9
		// alpha within 0.5 s, and it hides within 3 s.
		tank.UseCannon(CannonType.Laser_Cannon);
		tank.Fire(Vector3.forward, true);
		Assert.Empty(Tank3D.oppTank);
		LaserCannon laser = Game.All<LaserCannon>().Single(Game.Shown);
		EngineHost.Run(0.5f);
		Assert.InRange(laser.line.material.color.a, 0f, 0.9f);
		Assert.True(Game.Until(() => !Game.Shown(laser), 3f));

		// a shell steps one unit a tick whatever the length of the direction it is fired in
		tank.UseCannon(tank.tankDataModel.cannon);
		// UseCannon with the tank's own cannon type goes back to its standard shell, here a
		// ReflectCannon. Its direction of length 3 becomes exactly Vector3.left.
		tank.Fire(new Vector3(-3, 0, 0), true);
		Assert.True(Game.All<ReflectCannon>().Single(Game.Shown).cannonDirect == Vector3.left);

		// an arcing shell ends at a wood box: it flies no further and does not land in a blast
		foreach (CannonType type in new[] { CannonType.Fly_Cannon, CannonType.Trap_Cannon })
		{
			// Each arcing type gets a fresh scene with both items stocked, so the earlier shots
			// leave nothing behind.
			Game.Start("game", () => { UserData.instance.PlayingLevel = 10; UserData.instance.HeavenCannon = UserData.instance.TrapCannon = 5; });
			Game.Find<SelectItemList>().OnOK();
			EngineHost.Run(3.6f);
			tank = (MyTank)Tank3D.myTank;
			box = Game.Find<WoodBox>();
			tank.UseCannon(type);
			tank.Fire(Vector3.right, true, box.transform.position);
			BaseCannon arc = Game.All<BaseCannon>().Single(c => Game.Shown(c) && c.cannonType == type);
			Assert.True(Game.Until(() => !box.GetComponent<BoxCollider>().enabled, 2f));
			Vector3 at = arc.transform.position;
			// After the box is hit, the shell must not move over 0.3 s, and no blast may show.
			EngineHost.Run(0.3f);
			Assert.True(at == arc.transform.position, type + " flew on");
			Assert.DoesNotContain(Game.All<TankExploder>(), Game.Shown);
		}
	}

	[Fact]
	public void KillingTheLastEnemyWinsAndSavesProgress()
	{
		Game.Start("game", () => UserData.instance.PlayingLevel = 10);
		EngineHost.Run(3.6f);
		HUDController hud = HUDController.instance;
		WinDialog win = hud.winDialog.GetComponent<WinDialog>();
		// One tap at the enemy's spot (0, 30) leaves it alive. A second tap kills it within 2 s.
		Game.Tap(0, 30);
		EngineHost.Run(1.2f);
		Assert.Single(Tank3D.oppTank);
		Game.Tap(0, 30);
		Assert.True(Game.Until(() => Tank3D.oppTank.Count == 0, 2f));
		// The win dialog is still hidden 2.3 s after the kill, shows within a further 0.5 s, and
		// its buttons appear within 8 s more.
		EngineHost.Run(2.3f);
		Assert.Equal("300", hud.score.text);
		Assert.False(Game.Shown(win));
		Assert.True(Game.Until(() => Game.Shown(win), 0.5f));
		Assert.True(Game.Until(() => Game.Shown(win.buttonField), 8f));
		// The total is the sum 300 + 100 + 1000 = 1400, all at their maximum, which earns
		// medals[2]. It is saved as medal 3.
		Assert.Equal("300 / 300", win.score.text);
		Assert.Equal("100 / 100", win.accuracy.text);
		Assert.Equal("1000 / 1000", win.health.text);
		Assert.Equal("1400 / 1400", win.total.text);
		Assert.Same(win.medals[2], win.medal.sprite);
		Assert.Equal(UserData.instance.GoldBar.ToString(), win.rewardGoldAmount.text);
		// The gold reward shown equals the saved GoldBar and is 0 to 3.
		Assert.InRange(UserData.instance.GoldBar, 0, 3);
		// data[9] is level 10 with zero-based indexing. The array holds 11 entries after this win.
		MissonCompletedItem[] data = UserData.instance.GetMissionData(MissionType.GREAT_WAR).data;
		Assert.Equal(11, data.Length);
		Assert.Equal(1400, data[9].score);
		Assert.Equal(3, data[9].medal);
		Assert.True(Game.Logged("GameServiceManager.SubmitTopScore 1400"));
		// Next moves to level 11, whose class is HurryTower.
		win.OnNextButton();
		EngineHost.Run(0.1f);
		Assert.Equal(11, UserData.instance.PlayingLevel);
		Assert.IsType<HurryTower>(Tank3D.oppTank.Single().GetComponent<BaseTank>());
	}

	[Fact]
	public void DeathOffersAContinueAVideoOrGivingUp()
	{
		// Only gold is preset. The level stays at its default, and 5.5 s covers the countdown
		// since no item dialog is answered.
		Game.Start("game", () => UserData.instance.GoldBar = 10);
		EngineHost.Run(5.5f);
		HUDController hud = HUDController.instance;
		MyTank tank = (MyTank)Tank3D.myTank;
		SaveLifeDialog dialog = hud.saveLifeDialog.GetComponent<SaveLifeDialog>();
		Vector3 at = tank.transform.position;
		// A 3-damage hit at the tank's own spot empties all 3 hearts, hides the tank and clears
		// Tank3D.myTank.
		tank.SendHittingByCannon(at, 3);
		Assert.Equal("0", hud.heart.text);
		Assert.False(Game.Shown(tank));
		Assert.Null(Tank3D.myTank);
		// The continue dialog appears between 1.9 and 2.1 s after death.
		EngineHost.Run(1.9f);
		Assert.False(Game.Shown(dialog));
		EngineHost.Run(0.2f);
		Assert.True(Game.Shown(dialog));
		// The video button is not interactable, and pressing it anyway leaves the dialog open.
		Assert.False(dialog.videoButton.interactable);
		dialog.OnPlayOnByVideo();
		Assert.True(Game.Shown(dialog));
		// Playing on brings back the same tank object with 3 hearts and a shield, and it can fire
		// at once.
		dialog.OnPlayonButtonClick();
		Assert.False(Game.Shown(dialog));
		Assert.Same(tank, Tank3D.myTank);
		Assert.True(Game.Shown(tank));
		Assert.Equal("3", hud.heart.text);
		Assert.True(Game.Shown(tank.shield));
		tank.Fire(Vector3.left, true);
		Assert.Equal(1, Shells("MyCannon"));

		// A second death, 2.1 s later, reopens the dialog. Giving up shows the lost dialog, which
		// uses the WinDialog component, and its menu button loads the menu scene.
		EngineHost.Run(2f);
		tank.SendHittingByCannon(at, 3);
		EngineHost.Run(2.1f);
		dialog.OnGiveUpButton();
		Assert.False(Game.Shown(dialog));
		Assert.True(Game.Shown(hud.lostDialog));
		hud.lostDialog.GetComponent<WinDialog>().OnMenuButton();
		EngineHost.Step();
		Assert.Equal("menu", Application.loadedLevelName);
	}

	[Fact]
	public void PauseStopsTimeUntilResumedOrLeft()
	{
		Game.Start("game", () => UserData.instance.PlayingLevel = 10);
		EngineHost.Run(3.6f);
		HUDController hud = HUDController.instance;
		MyTank tank = (MyTank)Tank3D.myTank;
		// One engine step is needed before time scale 0 and the dialog are checked.
		hud.OnPauseButtonClick();
		EngineHost.Step();
		PauseDialog pause = hud.optionDialog.GetComponent<PauseDialog>();
		Assert.Equal(0, Time.timeScale);
		Assert.True(Game.Shown(pause));
		Assert.Equal("PAUSE", pause.title.text);
		Assert.True(Game.Shown(pause.menuButton));
		Assert.False(JoystickController.instance.joystick.enabled);
		Vector3 p = tank.transform.position;
		// Joystick and keyboard input both held through 0.5 s of pause leave the tank exactly
		// where it was.
		EasyJoystick.RaiseMove(new Vector2(1, 0));
		Input.HostAxis("Horizontal", 1);
		EngineHost.Run(0.5f);
		Assert.Equal(p, tank.transform.position);
		// OK restores time scale 1 and the joystick. The joystick move raised during the pause
		// still drives the tank more than 2 units in 0.2 s.
		pause.OnOK();
		Assert.Equal(1, Time.timeScale);
		Assert.False(Tank3D.isPause);
		Assert.False(Game.Shown(pause));
		Assert.True(JoystickController.instance.joystick.enabled);
		EngineHost.Run(0.2f);
		Assert.True(tank.transform.position.x > p.x + 2);
		// Leaving for the menu from pause resets time scale to 1.
		hud.OnPauseButtonClick();
		pause.OnMenu();
		EngineHost.Step();
		Assert.Equal(1, Time.timeScale);
		Assert.Equal("menu", Application.loadedLevelName);
	}
}

// Jobs 1-4, 8, 9 and 22: start-up, the main menu and its dialogs, and the small parts.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
	/// <summary>
	/// The setup callback sets values opposite to the expected ones, so the asserts show that
	/// start-up sets frame rate 200 and never-sleep itself.
	/// </summary>
	[Fact]
	public void StartUpLoadsTheMenuAndStartsTheServices()
	{
		Game.Start(setup: () => { Application.targetFrameRate = -1; Screen.sleepTimeout = SleepTimeout.SystemSetting; });
		Assert.Equal("menu", Application.loadedLevelName);
		Assert.Equal(200, Application.targetFrameRate);
		Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
		Assert.NotNull(Game.Find<GameIniter>());
		Assert.True(Game.Logged("GameServiceManager.InitGameService"));
		Assert.True(Game.Logged("AdController.InitAd"));
		// paid starts null, so Assert.False passes only if the purchase callback has already run,
		// with false.
		bool? paid = null;
		BillingManager.instance.Purchase(PackageType.GoldBar500, (ok) => paid = ok);
		Assert.False(paid);
	}

	[Fact]
	public void MainMenuStacksDialogsAndGoesBack()
	{
		// Gold is shown with thousands separators: 1234567 becomes "1,234,567".
		Game.Start(setup: () => UserData.instance.GoldBar = 1234567);
		HUDMenuController hud = HUDMenuController.instance;
		Assert.Equal("1,234,567", hud.goldBar.text);
		// Each menu change fades, and the test waits 1.2 s for it to finish.
		hud.OnPlayButton();
		EngineHost.Run(1.2f);
		Assert.True(Game.Shown(hud.selectMissionDialog));
		Assert.False(Game.Shown(hud.homeButtonField));
		Assert.True(Game.Shown(hud.backButton));
		hud.OnOptionButton();
		EngineHost.Run(1.2f);
		Assert.True(Game.Shown(hud.optionDialog));
		Assert.False(Game.Shown(hud.selectMissionDialog));
		// Escape acts as back: it closes options and shows the mission dialog under it again.
		Input.HostKey(KeyCode.Escape);
		EngineHost.Run(1.2f);
		Assert.False(Game.Shown(hud.optionDialog));
		Assert.True(Game.Shown(hud.selectMissionDialog));
		hud.OnBackButton();
		EngineHost.Run(1.2f);
		Assert.False(Game.Shown(hud.selectMissionDialog));
		Assert.True(Game.Shown(hud.homeButtonField));
		// a fade still running does not undo a later one of the other way
		hud.OnPlayButton();
		EngineHost.Step();
		hud.OnBackButton();
		EngineHost.Step();
		hud.OnOptionButton();
		EngineHost.Run(1.2f);
		Assert.True(Game.Shown(hud.backButton));
		Assert.True(Game.Shown(hud.homeButtonField));
		// Back closes options. A second back at the home screen opens the exit screen, and a third
		// closes it.
		hud.OnBackButton();
		EngineHost.Run(1.2f);
		hud.OnBackButton();
		Assert.True(Game.Shown(hud.exitGameScreen));
		hud.OnBackButton();
		Assert.False(Game.Shown(hud.exitGameScreen));

		hud.OnInfoButton();
		Assert.True(Game.Shown(hud.infoDialog));
		hud.infoDialog.GetComponent<InfoDialog>().MoreGames();
		Assert.True(Game.Logged("OpenURL: https://play.google.com/store/apps/dev"));
		hud.OnRateusButton();
		Assert.True(Game.Logged("OpenURL: " + AppStore.GooglePlayLink));
		hud.OnRankingButton();
		Assert.True(Game.Logged("RankingManager.ShowLeaderBoard"));
	}

	[Fact]
	public void RatePromptShowsFromTheSecondLaunchUntilDeclined()
	{
		// The prompt is hidden on the first launch and shown from the second. No hides it only
		// until the next launch, and Never stops it for good.
		Game.Start();
		Assert.False(Game.Shown(HUDMenuController.instance.rateDialog));
		Game.Restart();
		Assert.True(Game.Shown(HUDMenuController.instance.rateDialog));
		HUDMenuController.instance.rateDialog.OnNo();
		Assert.False(Game.Shown(HUDMenuController.instance.rateDialog));
		Game.Restart();
		Assert.True(Game.Shown(HUDMenuController.instance.rateDialog));
		HUDMenuController.instance.rateDialog.OnNever();
		Game.Restart();
		Assert.False(Game.Shown(HUDMenuController.instance.rateDialog));

		// With isFirst preset to 0, Yes opens the store link and hides the prompt for later
		// launches too.
		Game.Start(setup: () => PlayerPrefs.SetInt("isFirst", 0));
		HUDMenuController.instance.rateDialog.OnYes();
		Assert.True(Game.Logged("OpenURL: " + AppStore.GooglePlayLink));
		Assert.False(Game.Shown(HUDMenuController.instance.rateDialog));
		Game.Restart();
		Assert.False(Game.Shown(HUDMenuController.instance.rateDialog));
	}

	[Fact]
	public void MissionAndLevelListsFollowTheSavedProgress()
	{
		Game.Start(setup: () => { UserData.instance.SetMissionData(500, 2); UserData.instance.LastMission = "COLD_WAR"; });
		HUDMenuController hud = HUDMenuController.instance;
		hud.OnPlayButton();
		EngineHost.Step();
		// LastMission COLD_WAR scrolls the mission container to offset x = -1400.
		Assert.Equal(-1400, ((SelectMissionDialog)hud.selectMissionDialog).container.offsetMin.x);
		MissionItem great = Game.All<MissionItem>().Single(m => m.missionType == MissionType.GREAT_WAR);
		MissionItem world = Game.All<MissionItem>().Single(m => m.missionType == MissionType.WORLD_WAR);
		// After the saved progress, Great War is unlocked, while World War shows its lock and its
		// button is disabled.
		Assert.True(Game.Shown(great.unlocked));
		Assert.True(Game.Shown(world.locked));
		Assert.False(world.GetComponent<Button>().enabled);

		great.OnSelect();
		EngineHost.Run(1.2f);
		SelectLevelDialog levels = (SelectLevelDialog)hud.selectLevelDialog;
		Assert.True(Game.Shown(levels));
		Assert.False(Game.Shown(hud.selectMissionDialog));
		Assert.Equal("Great War", levels.title.text);
		Assert.Equal(790, levels.baseMission.contentRect.sizeDelta.y);
		// Great War lists 30 levels. With the saved progress, the first two are unlocked and the
		// third is not.
		LevelItem[] items = Game.All<LevelItem>().Where(Game.Shown).OrderBy(l => l.level).ToArray();
		Assert.Equal(30, items.Length);
		Assert.Equal(new[] { true, true, false }, items.Take(3).Select(l => Game.Shown(l.unlockedObj)));
		Assert.Equal("1", items[0].levelName.text);
		// Level 1 shows medals[2] and level 2 shows medals[0]. Level 3's button is disabled.
		Assert.Same(items[0].medals[2], items[0].medal.sprite);
		Assert.Same(items[1].medals[0], items[1].medal.sprite);
		Assert.False(items[2].button.enabled);

		// Clicking level 2 stores the mission and level, then opens the tank dialog. Play there
		// loads the game with level 2's LightTank.
		items[1].OnClick();
		EngineHost.Run(1.2f);
		Assert.Equal("GREAT_WAR", UserData.instance.PlayingMission);
		Assert.Equal(2, UserData.instance.PlayingLevel);
		Assert.True(Game.Shown(hud.shopDialog));
		((YourTankDialog)hud.shopDialog).OnPlayButton();
		EngineHost.Run(0.1f);
		Assert.Equal("game", Application.loadedLevelName);
		Assert.IsType<LightTank>(Tank3D.oppTank.Single().GetComponent<BaseTank>());
	}

	[Fact]
	public void OptionsAreSavedAndKeptAfterARestart()
	{
		Game.Start();
		HUDMenuController.instance.OnOptionButton();
		EngineHost.Step();
		PauseDialog options = (PauseDialog)HUDMenuController.instance.optionDialog;
		Assert.Equal("OPTIONS", options.title.text);
		Assert.False(Game.Shown(options.menuButton));
		Assert.False(Game.Shown(options.logoutButton));
		// Setting each slider value and then calling its handler is how a slider change is
		// applied. Music goes to the menu music source and sound to the listener volume.
		options.music.value = 0.25f;
		options.OnMusicChange(0.25f);
		options.sound.value = 0.5f;
		options.OnSoundChange(0.5f);
		options.OnVibrateChange(false);
		options.OnControlRight(true);
		Assert.Equal(0.25f, BGMenuMusic.instance.bg.volume);
		Assert.Equal(0.5f, AudioListener.volume);
		options.OnOK();
		EngineHost.Run(1.2f);
		Assert.False(Game.Shown(options));

		// After a restart, the music volume is applied at once. The dialog shows the saved sliders
		// and toggles, and choosing right control turns the left toggle off.
		Game.Restart();
		Assert.Equal(0.25f, BGMenuMusic.instance.bg.volume);
		HUDMenuController.instance.OnOptionButton();
		EngineHost.Step();
		options = (PauseDialog)HUDMenuController.instance.optionDialog;
		Assert.Equal(0.25f, options.music.value);
		Assert.Equal(0.5f, options.sound.value);
		Assert.False(options.vibrate.isOn);
		Assert.True(options.rightJoystick.isOn);
		Assert.False(options.leftJoystick.isOn);
	}

	[Fact]
	public void PickingAFlagChangesEveryText()
	{
		Game.Start();
		HUDMenuController hud = HUDMenuController.instance;
		// The label's Text is held so the later checks see it change in place.
		Text play = Game.All<Localization>().Single(l => l.key == "play").GetText();
		Assert.Equal("PLAY", play.text);
		hud.OnLanguageButton();
		EngineHost.Step();
		LanguageSelection vn = hud.languageDialog.flag.Single(f => f.lang == Language.VIETNAM);
		Assert.False(vn.toggle.isOn);
		// Choosing Vietnamese updates the current language, the shown flag, every label's text and
		// its font.
		vn.OnLangSelect(true);
		Assert.Equal("VIETNAM", LanguageManager.instance.CurrentLanguage);
		Assert.Same(vn.flag.sprite, hud.languageDialog.flagWillBeChanged.sprite);
		Assert.Equal("CHƠI", play.text);
		Assert.Same(Localization.VNFont, play.font);
		Assert.Equal("Tahoma", play.font.name);
		// The level dialog opened afterwards also shows the Vietnamese mission title.
		hud.OnPlayButton();
		hud.OnShowMissonLevel(MissionType.WORLD_WAR);
		EngineHost.Run(1.2f);
		Assert.Equal("Thế Chiến", ((SelectLevelDialog)hud.selectLevelDialog).title.text);
		// the rate prompt's message is a pattern: its value fills {0}
		hud.rateDialog.gameObject.SetActive(true);
		Text line = hud.rateDialog.GetComponentInChildren<LocalizationPattern>().GetText();
		Assert.Equal("Bạn có thích trò chơi? Hãy đánh giá 5 sao nhé!", line.text);

		// Going back to English restores the texts and clears the label font to null.
		hud.languageDialog.flag.Single(f => f.lang == Language.ENGLISH).OnLangSelect(true);
		Assert.Equal("PLAY", play.text);
		Assert.Null(play.font);
		Assert.Equal("World War", ((SelectLevelDialog)hud.selectLevelDialog).title.text);
		Assert.Equal("Do you enjoy the game? Please rate it 5 stars!", line.text);
	}

	[Fact]
	public void SmallPartsWork()
	{
		Game.Start();
		HUDMenuController hud = HUDMenuController.instance;
		TankMsgDialog msg = TankMsgDialog.instance;
		int ok = 0;
		string result = null;
		// The setters return the dialog, so they chain.
		msg.SetTitle("T").SetMessage("M").SetOnOKListener((d) => ok++).SetCallback((d, r) => result = r).Show();
		Assert.True(Game.Shown(msg));
		// With only OK, the OK button is centred at x = 0. Adding a cancel listener moves OK to
		// -85 and cancel to +85.
		Assert.Equal(0, msg.okButton.transform.localPosition.x);
		Assert.False(Game.Shown(msg.cancelButton));
		msg.SetOnCancelListener((d) => d.Hide());
		Assert.Equal(-85, msg.okButton.transform.localPosition.x);
		Assert.Equal(85, msg.cancelButton.transform.localPosition.x);
		// The OK listener ran once, and RunCallback hands its string to the callback.
		msg.OnOKButton();
		msg.RunCallback("done");
		Assert.Equal(1, ok);
		Assert.Equal("done", result);
		msg.OnCancelButton();
		Assert.False(Game.Shown(msg));
		// In the reverse order, cancel alone is centred at 0, and adding OK spreads both buttons
		// to -85 and +85.
		msg.SetOnCancelListener((d) => d.Hide()).Show();
		Assert.Equal(0, msg.cancelButton.transform.localPosition.x);
		msg.SetOnOKListener((d) => ok++);
		Assert.Equal(-85, msg.okButton.transform.localPosition.x);
		Assert.Equal(85, msg.cancelButton.transform.localPosition.x);
		msg.OnCancelButton();

		hud.OnShowShop();
		EngineHost.Step();
		BattleList pager = Game.Find<BattleList>();
		// A 200-unit left swipe in 0.1 s turns to page 2, at x near -750. A 300-unit right swipe
		// over 1 s keeps page 2, and a 400-unit one over 1 s returns to page 1, at x near 0.
		EasyTouch.RaiseSwipe(new Vector2(-200, 0), 0.1f);
		EngineHost.Run(1f);
		Assert.Equal(2, pager.CurrentPage);
		Assert.InRange(pager.transform.localPosition.x, -751, -749);
		EasyTouch.RaiseSwipe(new Vector2(300, 0), 1f);
		EngineHost.Run(0.5f);
		Assert.Equal(2, pager.CurrentPage);
		EasyTouch.RaiseSwipe(new Vector2(400, 0), 1f);
		EngineHost.Run(1f);
		Assert.Equal(1, pager.CurrentPage);
		Assert.InRange(pager.transform.localPosition.x, -1, 1);

		Assert.True(Game.Shown(Game.Find<FBButtonOnOff>()));
		Assert.Equal("Build 1", Game.Find<ShowVersion>().version.text);

		Game.Start("main");
		GBSlider slider = Game.Find<GBSlider>();
		// Setting the slider value and calling OnChange writes the value into followValue.
		slider.slider.value = 4;
		slider.OnChange();
		Assert.Equal("4", slider.followValue.text);

		Game.Start("shop");
		ShopController shop = ShopController.instance;
		shop.purchaseScreen.ShowScreen();
		Text loading = shop.purchaseScreen.msgEffect.text;
		// The loading text is "Loading" at 0.45 s and gains a dot by 0.85 s.
		EngineHost.Run(0.45f);
		Assert.Equal("Loading", loading.text);
		EngineHost.Run(0.4f);
		Assert.Equal("Loading.", loading.text);

		// On the desktop platform the share button is hidden. The game scene shows the desktop
		// help once and stores isHelp = 0, and back removes it.
		Game.Start(setup: () => System.Environment.SetEnvironmentVariable("UNITY_PLATFORM", "OSXPlayer"));
		Assert.False(Game.Shown(Game.Find<FBButtonOnOff>()));
		EngineHost.LoadScene("game");
		EngineHost.Step();
		HelpDesktopDialog help = Game.Find<HelpDesktopDialog>();
		Assert.True(Game.Shown(help));
		Assert.Equal(0, PlayerPrefs.GetInt("isHelp", 1));
		help.OnBackButton();
		EngineHost.Step();
		Assert.Null(Game.Find<HelpDesktopDialog>());
		EngineHost.Run(3.6f);
		HUDController.instance.OnPauseButtonClick();
		PauseDialog pause = HUDController.instance.optionDialog.GetComponent<PauseDialog>();
		// In the game, the music slider sets the game music volume and saves it to UserData.Music.
		pause.OnMusicChange(0.4f);
		Assert.Equal(0.4f, BGGameMusic.instance.bg.volume);
		Assert.Equal(0.4f, UserData.instance.Music);

		// the menu's play label pulses between half and full alpha
		Game.Start();
		Text play = Game.Find<TextFocusEffect>().text;
		// Alpha is sampled over 120 frames. Its lowest value must fall in 0.5 to 0.6 and its
		// highest in 0.95 to 1.
		float[] alpha = Enumerable.Range(0, 120).Select(i => { EngineHost.Step(); return play.color.a; }).ToArray();
		Assert.InRange(alpha.Min(), 0.5f, 0.6f);
		Assert.InRange(alpha.Max(), 0.95f, 1f);
	}
}

/*
 * Drives the main menu, settings, pause, level selection and episode carousel through their click
 * handlers. It checks which state `GameManager` ends in, which sprites and objects are shown, and
 * what ends up in `PlayerPrefs` or on the console. Most tests reach a screen through a small
 * helper (`MainMenu`, `Settings`, `Pause`, `Levels`) that loads the scene and steps once. Tests
 * then call `Manager.ChangeState` directly to get back to a known state between clicks, because
 * the handlers act on the current state.
 */
using System.Linq;
using UnityEngine;
using Billing;
using CarDerby2017;
using Xunit;
using State = GameManager.GameState;

public class MenuTests : GameTest
{
    static MainMenuEventListner MainMenu()
    {
        Menus();
        return Find<MainMenuEventListner>();
    }

    /// <summary>
    /// Reads the sprite of the first `UISprite` under a button; the tests use that sprite name as
    /// the button's on/off or pressed look.
    /// </summary>
    static string Sprite(GameObject button) { return button.GetComponentInChildren<UISprite>().spriteName; }

    [Fact]
    public void ANewPlayersMainMenuShowsLocksCoinsAndTheAnimatedStartButton()
    {
        UserPrefs.totalCoins = 500;
        MainMenuEventListner menu = MainMenu();

        Assert.False(menu.modeunlockPopup.activeSelf || menu.FreeSprite.activeSelf);
        Assert.True(menu.unlockAllBtn.activeSelf && menu.restoreBtn.activeSelf && menu.FreelockSprite.activeSelf);
        Assert.Equal("500", menu.coinsLabel.text);
        // The start button is expected to step from frame "01" to "02" within 0.12 s and to settle
        // on "play" after a further 0.9 s.
        Assert.Equal("01", menu.StartButton.spriteName);
        Engine.Run(0.12f);
        Assert.Equal("02", menu.StartButton.spriteName);
        Engine.Run(0.9f);
        Assert.Equal("play", menu.StartButton.spriteName);
    }

    [Fact]
    public void AReturningPlayersMenuHidesBoughtButtonsUnlocksFreeModeAndUnmutes()
    {
        UserPrefs.isAllUnlocked = true;
        // Six unlocked first-episode levels are expected to be enough for the menu to set mode
        // slot 1 and show the free-mode sprite.
        UserPrefs.unlockLevelsArrays[0] = 6;
        // The volume is muted before the menu opens, to show that opening the menu brings it back
        // to full.
        AudioListener.volume = 0f;
        MainMenuEventListner menu = MainMenu();

        Assert.False(menu.unlockAllBtn.activeSelf || menu.restoreBtn.activeSelf || menu.FreelockSprite.activeSelf);
        Assert.True(menu.FreeSprite.activeSelf && UserPrefs.modesUnlockArray[1]);
        Assert.Equal(1f, AudioListener.volume);
    }

    [Fact]
    public void PlayLogsClicksAndOpensLevelSelection()
    {
        MainMenuEventListner menu = MainMenu();
        // `oneShotCount` counts click sounds. `Play` with sound on adds one. `NormalModeClicked`
        // after `isSound` is turned off must not add another, so the count stays at 1.
        AudioSource effects = SingeltonBase<SoundManager>.Instance.gamePlayEffectsSource;

        Assert.Contains("design MainMenu:Play", Output(menu.Play));
        Assert.Equal(State.LEVELSELECTION, Current);
        Assert.NotNull(Find<LevelSelectionMenuManager>());
        Assert.Equal(1, effects.oneShotCount);

        Manager.ChangeState(State.MAINMENU);
        UserPrefs.isSound = false;
        // Starting from FUN shows that `NormalModeClicked` overwrites the mode instead of leaving
        // it as it was.
        Constants.GameMode = Constants.GAME_MODE.FUN;
        menu.NormalModeClicked();
        Assert.Equal(Constants.GAME_MODE.NORMAL, Constants.GameMode);
        Assert.Equal(State.LEVELSELECTION, Current);
        Assert.Equal(1, effects.oneShotCount);
    }

    [Fact]
    public void EachModeIsGatedByItsUnlockSlot()
    {
        // Mode slots 0 and 1 are unlocked and 2 and 3 are locked. Unlocked modes go straight to
        // level selection. Locked ones open the unlock screen and record the wanted mode in
        // `UnlockModesEventListner.mode`, while `Constants.GameMode` keeps the last mode actually
        // chosen (FREE).
        UserPrefs.modesUnlockArray = new[] { true, true, false, false };
        MainMenuEventListner menu = MainMenu();

        menu.KidsModeClicked();
        Assert.Equal(Constants.GAME_MODE.KIDS, Constants.GameMode);
        Assert.Equal(State.LEVELSELECTION, Current);
        Manager.ChangeState(State.MAINMENU);
        menu.FreeModeClicked();
        Assert.Equal(Constants.GAME_MODE.FREE, Constants.GameMode);

        Manager.ChangeState(State.MAINMENU);
        menu.FunModeClicked();
        Assert.Equal(State.UNLOCKMODES, Current);
        Assert.Equal(Constants.GAME_MODE.FUN, UnlockModesEventListner.mode);
        Assert.NotNull(Find<UnlockModesEventListner>());
        // This is called while already in UNLOCKMODES, so the state is not reset first.
        menu.InvincibleModeClicked();
        Assert.Equal(Constants.GAME_MODE.INVINIBLE_MODE, UnlockModesEventListner.mode);
        Assert.Equal(Constants.GAME_MODE.FREE, Constants.GameMode);
    }

    [Fact]
    public void SettingsOpenAndGoBackLeavingNothingRunningAndTheShopOpens()
    {
        MainMenuEventListner menu = MainMenu();
        menu.ShowSettings();
        LevelSettingsMenuEventListner settings = Find<LevelSettingsMenuEventListner>();
        Assert.Equal(State.LEVELSETTINGS, Current);
        settings.HideMenu();
        // Two seconds lets the closing animation finish. `Assert.False(settings)` relies on
        // Unity's bool conversion, which is false once the object is destroyed, and the empty
        // exception list shows that nothing kept running on it afterwards.
        Engine.Run(2f);
        Assert.Equal(State.MAINMENU, Current);
        Assert.False(settings);
        Assert.Empty(Engine.exceptions);

        menu.ShowShopMenu();
        Assert.Equal(State.STORE, Current);
        Assert.NotNull(Find<StoreMenuEventListner>());
    }

    [Fact]
    public void TheSharePanelOpensOnceMovingDown()
    {
        MainMenuEventListner menu = MainMenu();
        // The panel starts from this height. After two opens the panel must be exactly 0.8 lower,
        // so the second call must not move it again, and the button is left pressed with its
        // collider off.
        float y = menu.socialPanel.transform.position.y;

        menu.ShowSharePanel();
        Engine.Run(0.5f);
        menu.ShowSharePanel();
        Engine.Run(0.5f);

        Assert.Equal(y - 0.8f, menu.socialPanel.transform.position.y, 4);
        Assert.Equal("share-p", Sprite(menu.SocialBtn));
        Assert.False(menu.SocialBtn.GetComponent<BoxCollider>().enabled);
    }

    [Fact]
    public void SocialLinksOpenTheirAddressesAndMoreGamesIsLogged()
    {
        MainMenuEventListner menu = MainMenu();
        // Links and analytics events are written to the console, so capturing the output is how
        // the test sees them.
        string output = Output(() => { menu.Fb(); menu.Tweet(); menu.MoreGames(); });

        Assert.Contains("https://www.facebook.com/ExampleGameStudio/", output);
        Assert.Contains("https://twitter.com/ExampleGameStudio", output);
        Assert.Contains("design MainMenu:MoreGames", output);
    }

    [Fact]
    public void RestoreUnlocksOnlyWhatTheStoreSaysWasBought()
    {
        MainMenuEventListner menu = MainMenu();
        // Without a recorded purchase, restore must leave everything locked.
        menu.onClickRestore();
        Assert.False(UserPrefs.isAllUnlocked);

        // The purchase flag is shared state, so it is cleared in `finally` even if restore throws,
        // keeping later tests unaffected.
        Store.SetPurchasedForTest(GameManager.unlockAllProductId, true);
        try { menu.onClickRestore(); }
        finally { Store.SetPurchasedForTest(GameManager.unlockAllProductId, false); }
        Assert.True(UserPrefs.isAllUnlocked);
        // The unlock is also saved, as "1" under the `isAllUnlocked` key.
        Assert.Equal("1", PlayerPrefs.GetString("isAllUnlocked", ""));
    }

    [Fact]
    public void UnlockAllAndTheCrossActOnTheirPopups()
    {
        MainMenuEventListner menu = MainMenu();
        menu.modeunlockPopup.SetActive(true);
        menu.onClickCross();
        Assert.False(menu.modeunlockPopup.activeSelf);

        menu.onClickUnlockAll();
        Assert.Equal(State.UNLOCKALL, Current);
    }

    /// <summary>
    /// The state change builds the settings screen, and one step lets it run its start-up code.
    /// </summary>
    static LevelSettingsMenuEventListner Settings()
    {
        Menus();
        Manager.ChangeState(State.LEVELSETTINGS);
        Engine.Step();
        return Find<LevelSettingsMenuEventListner>();
    }

    [Fact]
    public void SettingsOpenShowingTheSavedChoices()
    {
        // The assertions show the control codes: 1 is tilt, 2 is touch and 0 is steering.
        // Resolution 2 lights the "low" toggle, and sound off shows "sound-up".
        UserPrefs.accelerometerFactor = 1;
        UserPrefs.resolution = 2;
        UserPrefs.isSound = false;
        UserPrefs.totalCoins = 70;
        LevelSettingsMenuEventListner s = Settings();

        Assert.Equal(new[] { "tilt-p", "steering", "touch" }, new[] { s.tiltControl, s.steerControl, s.touchControl }.Select(Sprite));
        Assert.Equal(new[] { true, false, false }, new[] { s.tiltSelected, s.steerSelected, s.touchSelected }.Select(g => g.activeSelf));
        Assert.Equal(new[] { "high-off", "medium-off", "low-on" }, new[] { s.high, s.med, s.low }.Select(Sprite));
        Assert.Equal("sound-up", Sprite(s.soundBtn));
        Assert.Equal("70", s.coinsLabel.text);
    }

    [Fact]
    public void ChoosingAControlSavesItAndMarksItAlone()
    {
        LevelSettingsMenuEventListner s = Settings();
        s.ChangeControlToTouch();
        Assert.Equal("2", PlayerPrefs.GetString("accelerometerFactor", ""));
        Assert.Equal(new[] { false, false, true }, new[] { s.tiltSelected, s.steerSelected, s.touchSelected }.Select(g => g.activeSelf));
        Assert.Equal("touch-p", Sprite(s.touchControl));

        // Changed elsewhere, the highlight follows within a quarter second.
        UserPrefs.accelerometerFactor = 0;
        // The wait is longer than the quarter-second refresh, so the highlight must already match
        // the value that was changed directly.
        Engine.Run(0.3f);
        Assert.Equal("steering-p", Sprite(s.steerControl));
    }

    [Fact]
    public void TheSoundButtonsMuteUnmuteAndSave()
    {
        LevelSettingsMenuEventListner s = Settings();
        // The first toggle mutes sound and saves "0", the second restores volume 1, and
        // `UIPlaySound` stays enabled in both states. `ToggleSound` changes only the button's
        // normal sprite.
        s.ToggleSoundSettings();
        Assert.Equal(0f, AudioListener.volume);
        Assert.True(s.soundBtn.GetComponent<UIPlaySound>().enabled);
        Assert.Equal("sound-up", Sprite(s.soundBtn));
        Assert.Equal("0", PlayerPrefs.GetString("isSound", ""));

        s.ToggleSoundSettings();
        Assert.Equal(1f, AudioListener.volume);
        Assert.Equal("sounds-p", Sprite(s.soundBtn));

        s.ToggleSound();
        Assert.Equal("sound-off", s.soundBtn.GetComponent<UIButton>().normalSprite);
        s.ToggleSound();
        Assert.Equal("sound-select", s.soundBtn.GetComponent<UIButton>().normalSprite);
    }

    [Fact]
    public void GraphicsChoicesRedrawTheToggles()
    {
        LevelSettingsMenuEventListner s = Settings();
        s.ChangeRestoMed();
        Assert.Equal(new[] { "high-off", "medium-on", "low-off" }, new[] { s.high, s.med, s.low }.Select(Sprite));
        s.ChangeRestoHigh();
        Assert.Equal(new[] { "hign-on", "medium-off", "low-off" }, new[] { s.high, s.med, s.low }.Select(Sprite));
    }

    [Fact]
    public void SettingsLeadToThePolicyAndTheShop()
    {
        LevelSettingsMenuEventListner s = Settings();
        Assert.Contains("https://www.studio.example/privacy-policy", Output(s.OpenPrivacyPolicy));
        s.ShowShopMenu();
        Assert.Equal(State.STORE, Current);
    }

    /// <summary>
    /// Pauses the way a player does, through the HUD's pause button, and steps once so the pause
    /// screen exists.
    /// </summary>
    static PauseMenuEventListner Pause(ManagerOperations arena)
    {
        arena.HUD.GetComponent<HUDMenuEventListner>().onClickPause();
        Engine.Step();
        return Find<PauseMenuEventListner>();
    }

    [Fact]
    public void TheHudsPauseButtonStopsTheRoundAndResumeGoesOnWithTheHudAndSound()
    {
        // Eight seconds gives an opponent's car time to spawn and drive. Its position must not
        // change while paused, must change again after resume, and a second pause must hide the
        // HUD again.
        ManagerOperations arena = Arena(seconds: 8f);
        Transform opponent = Car(1).carController.transform;
        PauseMenuEventListner pause = Pause(arena);
        Vector3 before = opponent.position;
        Engine.Run(1f);
        Assert.Equal(before, opponent.position);
        Assert.True(arena.gamePaused && HUDMenuEventListner.isPaused);
        Assert.False(arena.HUD.activeSelf);

        // The volume is muted here to show that resume restores it.
        AudioListener.volume = 0f;
        pause.onClickResume();
        Engine.Run(1f);
        Assert.Equal(State.GAMEPLAY, Current);
        Assert.False(pause);
        Assert.False(arena.gamePaused || HUDMenuEventListner.isPaused);
        Assert.True(arena.HUD.activeSelf);
        Assert.Equal(1f, AudioListener.volume);
        Assert.True(SingeltonBase<SoundManager>.Instance.vehicleEngineSoundSource.isPlaying);
        Assert.NotEqual(before, opponent.position);

        Pause(arena);
        Assert.False(arena.HUD.activeSelf);
    }

    [Fact]
    public void PauseChangesControlsAndSound()
    {
        PauseMenuEventListner pause = Pause(Arena());
        Assert.Equal("sound-select", Sprite(pause.soundBtn));

        pause.ChangeControlToTilt();
        Assert.Equal("tilt-p", Sprite(pause.tiltControl));
        Assert.Equal("1", PlayerPrefs.GetString("accelerometerFactor", ""));
        pause.ToggleSound();
        Assert.Equal("sound-off", Sprite(pause.soundBtn));
        Assert.Equal(0f, AudioListener.volume);
    }

    [Fact]
    public void RestartLoadsTheEpisodesArenaAgain()
    {
        // Episode 2 maps to `ArenaScenes[1]`. Restart goes through LOADING, and after about a
        // second a new arena with a new `ManagerOperations` instance is playing.
        ManagerOperations arena = Arena(episode: 2);
        Pause(arena).onClickRestart();
        Assert.Equal(State.LOADING, Current);
        Assert.NotNull(Find<LoadingMenuEventListner>());

        Engine.Run(1.1f);
        Assert.Equal(Game.ArenaScenes[1], Engine.loadedScene);
        Assert.NotSame(arena, ManagerOperations.instance);
        Assert.Equal(State.GAMEPLAY, Current);
    }

    [Fact]
    public void ExitGoesBackToTheMainMenu()
    {
        // Exiting must leave the time scale at 1, load the menus and silence the engine sound.
        Pause(Arena()).onClickExit();
        Engine.Step();
        Assert.Equal(1f, Time.timeScale);

        Assert.Equal(Game.MenusScene, Engine.loadedScene);
        Assert.Equal(State.MAINMENU, Current);
        Assert.Equal(0f, SingeltonBase<SoundManager>.Instance.vehicleEngineSoundSource.volume);
    }

    /// <summary>
    /// Reaches level selection through the main menu's Play, then steps so the selection screen
    /// exists.
    /// </summary>
    static LevelSelectionMenuManager Levels()
    {
        Menus();
        Find<MainMenuEventListner>().Play();
        Engine.Step();
        return Find<LevelSelectionMenuManager>();
    }

    static LevelSelectionMenuListnerNew Level(LevelSelectionMenuManager levels, int number)
    {
        // Level buttons are found by their GameObject name, which is the level number; `First`
        // throws if no button has that name.
        return levels.GetComponentsInChildren<LevelSelectionMenuListnerNew>().First(b => b.name == number.ToString());
    }

    [Fact]
    public void LevelSelectionOpensOnThePanelOfTheFurthestLevelScrolledToTheCurrentOne()
    {
        // With 9 levels unlocked and current level 10, only the middle of the three panels is open
        // and the drag panel is scrolled to -1680. With all 20 unlocked, the unlock-all button
        // hides.
        UserPrefs.unlockLevelsArrays[0] = 9;
        UserPrefs.currentLevel = 10;
        LevelSelectionMenuManager levels = Levels();
        Assert.Equal(new[] { false, true, false }, levels.panels.Select(p => p.activeSelf));
        Assert.Equal(-1680f, levels.dragPanel.transform.localPosition.x);
        Assert.True(levels.unlockAllBtn.activeSelf);

        UserPrefs.unlockLevelsArrays[0] = 20;
        UserPrefs.currentLevel = 18;
        Manager.ChangeState(State.MAINMENU);
        levels = Levels();
        Assert.False(levels.unlockAllBtn.activeSelf);
        Assert.Equal(-2520f, levels.dragPanel.transform.localPosition.x);
    }

    [Fact]
    public void LevelSelectionLeadsBackToTheShopAndToUnlockingAll()
    {
        LevelSelectionMenuManager levels = Levels();
        levels.Back();
        Assert.Equal(State.MAINMENU, Current);
        levels.Shop();
        Assert.Equal(State.STORE, Current);
        levels.UnlockAllLevels();
        Assert.Equal(State.UNLOCKALLLEVELS, Current);
    }

    [Fact]
    public void PanelsWrapBothWaysAndSlideIn()
    {
        LevelSelectionMenuManager levels = Levels();
        // `LeftPanel` from the first panel wraps to the last one, which starts 700 to the left and
        // slides to 0 within 1.4 s. `RightPanel` wraps back to the first panel, starting 700 to
        // the right.
        levels.LeftPanel();
        Assert.Equal(new[] { false, false, true }, levels.panels.Select(p => p.activeSelf));
        Assert.Equal(-700f, levels.panels[2].transform.localPosition.x);
        Engine.Run(1.4f);
        Assert.Equal(0f, levels.panels[2].transform.localPosition.x);

        levels.RightPanel();
        Assert.Equal(new[] { true, false, false }, levels.panels.Select(p => p.activeSelf));
        Assert.Equal(700f, levels.panels[0].transform.localPosition.x);
    }

    [Fact]
    public void LevelButtonsShowLocksByTheUnlockCountAndSparkleOnTheLastLevelPlayed()
    {
        // With 3 unlocked, level 3 shows its number and level 4 its lock. The last level played
        // (2) gets the select image, and after about 2 s its button cycles through two-digit frame
        // names.
        UserPrefs.unlockLevelsArrays[0] = 3;
        UserPrefs.LastLevelEp1 = 2;
        LevelSelectionMenuManager levels = Levels();

        Assert.True(!Level(levels, 3).lockImg.activeSelf && Level(levels, 3).levelNumber.activeSelf);
        Assert.True(Level(levels, 4).lockImg.activeSelf);
        Assert.True(Level(levels, 2).selectImage.activeSelf && !Level(levels, 3).selectImage.activeSelf);
        Engine.Run(2.1f);
        Assert.True(Level(levels, 2).Btn.enabled);
        Assert.Matches("^0[1-9]$", Level(levels, 2).Btn.spriteName);
    }

    [Fact]
    public void ClickingALevelPlaysItOrSaysHowFarItIsLocked()
    {
        UserPrefs.unlockLevelsArrays[0] = 3;
        LevelSelectionMenuManager levels = Levels();

        // Level 2 is unlocked, so clicking it starts the level: it sets `currentLevel` and enters
        // LOADING. Level 4 is one past the unlocked count and offers an unlock. Level 6 is further
        // out and only reports that it is locked.
        Assert.Contains("LevelSelectionMenu:Level2:Selected", Output(() => Level(levels, 2).SendMessage("OnClick")));
        Assert.Equal(2, UserPrefs.currentLevel);
        Assert.Equal(State.LOADING, Current);

        Manager.ChangeState(State.LEVELSELECTION);
        Level(levels, 4).SendMessage("OnClick");
        Assert.Equal(State.LOCKEDLEVELUNLOCK, Current);
        Manager.ChangeState(State.LEVELSELECTION);
        Level(levels, 6).SendMessage("OnClick");
        Assert.Equal(State.LEVELNOTUNLOCKED, Current);
    }

    [Fact]
    public void AnEpisodeWithAnUnlockedLevelIsChosenOnTheCarouselPlayedAndSaved()
    {
        // Episode 2 gets one unlocked level and episode 3 none. Selecting episode 3 is ignored
        // without a click sound, while episode 2 is accepted with one.
        UserPrefs.unlockLevelsArrays[1] = 1;
        Menus();
        CarouselEventListenerNew carousel = Find<CarouselEventListenerNew>();
        carousel.SelectEpisode(3);
        Assert.Equal(1, UserPrefs.currentEpisode);
        Assert.Equal(0, SingeltonBase<SoundManager>.Instance.gamePlayEffectsSource.oneShotCount);
        carousel.SelectEpisode(2);
        Assert.Equal(2, UserPrefs.currentEpisode);
        Assert.Equal(1, SingeltonBase<SoundManager>.Instance.gamePlayEffectsSource.oneShotCount);

        Find<MainMenuEventListner>().Play();
        Engine.Step();
        Level(Find<LevelSelectionMenuManager>(), 1).SendMessage("OnClick");
        Engine.Run(1.2f);
        Assert.Equal(Game.ArenaScenes[1], Engine.loadedScene);
        // Finishing level 1 of episode 2 raises that episode's count to 2, saved as the
        // comma-joined counts "1,2,0".
        ManagerOperations.instance.LevelComplete();
        Assert.Equal("1,2,0", PlayerPrefs.GetString("unlockLevelsArrays", ""));
    }
}

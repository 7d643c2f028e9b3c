/*
 * Checks the standalone screens and popups: loading, crash, revive, out-of-coins, store, rating
 * prompt, new-episode and new-vehicle popups, and the upgrade prompt. A last test covers the save
 * and load round trip of `UserPrefs`. Most popups are spawned with `Open` from their prefab after
 * the test puts `GameManager` into the state the popup would normally appear in. The checks then
 * look at the resulting state, the previous state, scene loads and whether the popup destroyed
 * itself. `Engine.Run` waits cover timed parts such as the loading delay, closing the crash screen
 * and popup self-destruction.
 */
using UnityEngine;
using Billing;
using CarDerby2017;
using Xunit;
using State = GameManager.GameState;

public class ScreenTests : GameTest
{
    [Theory]
    [InlineData(1, "CrashOfCars_A")]
    [InlineData(2, "CrashOfCars_B_2")]
    [InlineData(3, "CrashOfCars_C_2")]
    public void LoadingSilencesMusicLoadsTheEpisodesArenaAndStartsPlay(int episode, string scene)
    {
        Menus();
        UserPrefs.currentEpisode = episode;
        // With ads ignored, the loading screen hides its ad message. While loading it sets the
        // loading and audio-disabled flags, turns music off and mutes the listener.
        UserPrefs.isIgnoreAds = true;
        LoadingMenuEventListner loading = Open<LoadingMenuEventListner>("Loading");
        Assert.True(UserPrefs.isloading && UserPrefs.isAudioDisabled && !UserPrefs.isMusic);
        Assert.Equal(0f, AudioListener.volume);
        Assert.False(loading.addMessage.activeSelf);

        // After about a second the episode's scene is loaded, play has started and the volume is
        // back to 1. Half a second later the loading screen is gone and its flags are reset.
        Engine.Run(1.1f);
        Assert.Equal(scene, Engine.loadedScene);
        Assert.Equal(State.GAMEPLAY, Current);
        Assert.Equal(1f, AudioListener.volume);
        Engine.Run(0.5f);
        Assert.False(loading);
        Assert.True(!UserPrefs.isloading && UserPrefs.isMusic);
    }

    [Fact]
    public void TouchToStartStartsPlayAtOnce()
    {
        Menus();
        // Fresh preferences do not ignore ads, so the message shows, and pressing it starts play
        // on the next step.
        LoadingMenuEventListner loading = Open<LoadingMenuEventListner>("Loading");
        Assert.True(loading.addMessage.activeSelf);
        loading.OnTouchToStartPress();
        Engine.Step();
        Assert.Equal(State.GAMEPLAY, Current);
        Assert.False(loading);
    }

    /// <summary>
    /// Fails the level directly and steps once so the crash screen exists.
    /// </summary>
    static LevelCrashMenuLocalize Crash(ManagerOperations arena)
    {
        arena.LevelFail();
        Engine.Step();
        return Find<LevelCrashMenuLocalize>();
    }

    [Fact]
    public void TheCrashScreenHidesTheHudLogsTheFailAndCapsPenalties()
    {
        // The test name says penalties are capped: 75 mistakes are expected to display as 60.
        UserPrefs.mistakes = 75;
        ManagerOperations arena = Arena(level: 4);
        string output = Output(() => Crash(arena));
        Assert.Contains("progression Fail level fail:episode 1:level 4 score 0", output);
        Assert.Equal("60", Find<LevelCrashMenuLocalize>().penalties.text);
        Assert.False(arena.HUD.activeSelf);
    }

    [Fact]
    public void ContinueAfterACrashGoesToTheMainMenu()
    {
        // Continue counts one toward `adCounter`, silences the engine sound and loads the menus.
        Crash(Arena()).bttnContinue();
        Engine.Step();
        Assert.Equal(1, UserPrefs.adCounter);
        Assert.Equal(0f, SingeltonBase<SoundManager>.Instance.vehicleEngineSoundSource.volume);
        Assert.Equal(Game.MenusScene, Engine.loadedScene);
        Assert.Equal(State.MAINMENU, Current);
    }

    [Fact]
    public void RetryAfterACrashLoadsTheArenaAgain()
    {
        ManagerOperations arena = Arena();
        Crash(arena).bttnRetry();
        Assert.Equal(State.LOADING, Current);
        // Retry goes through LOADING, and after 2.2 s a new arena instance runs the same episode's
        // scene.
        Engine.Run(2.2f);
        Assert.Equal(Game.ArenaScenes[0], Engine.loadedScene);
        Assert.NotSame(arena, ManagerOperations.instance);
    }

    [Fact]
    public void ReviveBringsThePlayerBackWithACarAfterARewardedAd()
    {
        // Level 6 is used so the player's car dies instead of being put back. Car 2 takes double
        // damage so it is surely dead before the crash screen appears.
        ManagerOperations arena = Arena(level: 6);
        PersonController before = Player;
        Player.CheckForNearestCarAndEnterit();
        Car(0).carHealth.TakeDamage(100f);
        Car(2).carHealth.TakeDamage(100f);
        Car(2).carHealth.TakeDamage(100f);
        Engine.Run(1.1f);
        LevelCrashMenuLocalize crash = Find<LevelCrashMenuLocalize>();
        // Revive requests a rewarded ad. The state becomes REVIVE, a new player appears at spawn
        // point 0, the crash screen is destroyed and the HUD returns.
        string output = Output(crash.btnRevive);
        Engine.Step();

        Assert.Equal(State.REVIVE, Current);
        Assert.NotSame(before, Player);
        Assert.Equal(arena.personAccounts.personSpawningTransforms[0].position, Player.transform.position);
        Assert.Contains("rewarded ad requested for zone rewardedVideo", output);
        Assert.False(crash);
        Assert.True(arena.HUD.activeSelf);

        // Every dead slot gets a player's car at the first spawn point; the new player drives one.
        Assert.Equal(arena.carAccounts.carSpawningTransforms[0].position, Car(2).carController.transform.position);
        Player.CheckForNearestCarAndEnterit();
        Assert.True(Car(0).occupyingPersonStatus == Player && Car(0).IsAlive());
        // With these inputs for one second, the car is expected to be moving forward faster than 5
        // units per second.
        Car(0).carController.SetVehicleControllerControls(0f, 1f, 0f, 0f);
        Engine.Run(1f);
        Assert.True(Forward(Car(0).carController) > 5f);
    }

    [Fact]
    public void OutOfCoinsLeadsHomeOrBackOrToTheStore()
    {
        Menus();
        Manager.ChangeState(State.LEVELSELECTION);
        // Opened over level selection, No returns to the main menu and destroys the popup.
        LevelOutOfCoins popup = Open<LevelOutOfCoins>("OutOfCoins");
        popup.No();
        Engine.Step();
        Assert.Equal(State.MAINMENU, Current);
        Assert.False(popup);

        Manager.ChangeState(State.VEHICLESELECTIONMENU);
        Manager.ChangeState(State.EPISODEMENU);
        popup = Open<LevelOutOfCoins>("OutOfCoins");
        // From EPISODEMENU, which was reached from VEHICLESELECTIONMENU, the store records
        // VEHICLESELECTIONMENU as previous and the popup stays open. From CRASHED, CRASHED is
        // recorded and the popup closes.
        popup.StoreButton();
        Assert.True(Current == State.STORE && Manager.GetPreviousGameState() == State.VEHICLESELECTIONMENU);
        Assert.True(popup);

        Manager.ChangeState(State.CRASHED);
        popup.StoreButton();
        Engine.Step();
        Assert.True(Current == State.STORE && Manager.GetPreviousGameState() == State.CRASHED);
        Assert.False(popup);

        Open<LevelOutOfCoins>("OutOfCoins").HomeButton();
        Engine.Step();
        Assert.Equal(Game.MenusScene, Engine.loadedScene);
        Assert.Equal(State.MAINMENU, Current);
    }

    [Fact]
    public void TheStoreShowsItsPackagesAndCoinsAndGoesBack()
    {
        Menus();
        UserPrefs.totalCoins = 10;
        Manager.ChangeState(State.STORE);
        Engine.Step();
        StoreMenuEventListner store = Find<StoreMenuEventListner>();
        // Package labels are formatted with a currency sign and thousands separators.
        Assert.Equal("$ 19.99", store.arrayOfCoins[4].packageAmountlbl.GetComponent<UILabel>().text);
        Assert.Equal("3,000", store.arrayOfCoins[0].PackageCoinslbl.GetComponent<UILabel>().text);
        // The coin label picks up a changed total on the next step.
        UserPrefs.totalCoins = 25;
        Engine.Step();
        Assert.Equal("25", store.coinslbl.text);

        store.restore();
        Assert.False(UserPrefs.isAllUnlocked);
        store.BackBtn();
        Engine.Step();
        Assert.Equal(State.MAINMENU, Current);
        Assert.False(store);
    }

    [Fact]
    public void TheEnjoyPromptAsksForARatingOrRemembersANo()
    {
        Menus();
        Manager.ChangeState(State.LEVELSELECTION);
        // Yes moves on to the rating state. No returns to the state the prompt opened over and
        // remembers the refusal.
        Open<LevelEnjoyMenuEventListner>("Enjoy").onClickYes();
        Assert.Equal(State.RATEUS, Current);

        Open<LevelEnjoyMenuEventListner>("Enjoy").onClickNo();
        Assert.Equal(State.LEVELSELECTION, Current);
        Assert.True(UserPrefs.RateUsNeverClicked);
    }

    [Fact]
    public void ANewEpisodeIsNamedAndUnlockedOnTheCarousel()
    {
        // With these values the popup names its episode "MUSCLE EPISODE". OK removes that
        // episode's carousel lock and saves the counts as "1,1,0".
        UserPrefs.unlockedEpisodeNumber = 3;
        UserPrefs.currentFontEpisode = 2;
        Menus();
        CarouselEventListenerNew carousel = Find<CarouselEventListenerNew>();
        Assert.True(carousel.episodeLocks[1].activeSelf);
        NewEpisodeUnlocked popup = Open<NewEpisodeUnlocked>("NewEpisode");
        Assert.Equal("MUSCLE EPISODE", popup.lblEpisodeName.text);

        popup.LevelUnlockedOk();
        Assert.Equal(new[] { false, false, true }, System.Array.ConvertAll(carousel.episodeLocks, l => l.activeSelf));
        Assert.Equal("1,1,0", PlayerPrefs.GetString("unlockLevelsArrays", ""));
    }

    [Fact]
    public void TheNewVehiclePopupClosesBackToThePreviousState()
    {
        Menus();
        Manager.ChangeState(State.VEHICLESELECTIONMENU);
        Manager.ChangeState(State.STORE);
        // The cross returns to the state before STORE, which is VEHICLESELECTIONMENU.
        NewVehicleUnlockedListner popup = Open<NewVehicleUnlockedListner>("NewVehicle");
        popup.OnClickCross();
        Engine.Step();
        Assert.Equal(State.VEHICLESELECTIONMENU, Current);
        Assert.False(popup);
    }

    [Fact]
    public void TheUpgradePromptLeavesTheRoundForVehicleSelectionOrGoesAway()
    {
        Arena();
        LevelFailUpgradeVehicle popup = Open<LevelFailUpgradeVehicle>("UpgradeVehicle");
        // After No, the one-second destroy coroutine keeps the popup alive at 0.9 s and removes it
        // by 1.1 s.
        popup.NoButtonPressed();
        popup.StartCoroutine(popup.DestroyPopUp(1f));
        Engine.Run(0.9f);
        Assert.True(popup);
        Engine.Run(0.2f);
        Assert.False(popup);

        // Yes leaves the round by recording GAMEPLAYEXIT as the previous state, and the menus load
        // on the next step.
        Open<LevelFailUpgradeVehicle>("UpgradeVehicle").YesButtonPressed();
        Assert.True(Current == State.VEHICLESELECTIONMENU && Manager.GetPreviousGameState() == State.GAMEPLAYEXIT);
        Engine.Step();
        Assert.Equal(Game.MenusScene, Engine.loadedScene);
    }

    [Fact]
    public void WhatOneRunSavedIsWhatTheNextRunReads()
    {
        UserPrefs.totalCoins = 1234;
        UserPrefs.unlockLevelsArrays[1] = 7;
        UserPrefs.unlockedCarUpgrades[9] = true;
        UserPrefs.isSound = false;
        UserPrefs.isloading = true;
        // Values are saved and read back in the same run. `isloading` was saved as true but must
        // load as false, and `currentVehicle` must load as 1 even though it was never set here.
        UserPrefs.Save();

        UserPrefs.Load();

        Assert.Equal(1234, UserPrefs.totalCoins);
        Assert.Equal(new[] { 1, 7, 0 }, UserPrefs.unlockLevelsArrays);
        Assert.True(UserPrefs.unlockedCarUpgrades[9]);
        Assert.False(UserPrefs.isSound);
        Assert.False(UserPrefs.isloading);
        Assert.Equal(1, UserPrefs.currentVehicle);
    }
}

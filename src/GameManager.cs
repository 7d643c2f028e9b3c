/*
 * Switches sound and game states for the menus and the round. ChangeState(GameState) shifts the
 * current state into previousGameState, removes the old state's screen from the screens map, loads
 * or reuses the new state's screen, then runs that state's side effect: an ad, a scene load, or
 * reviving the player through ManagerOperations. The two-argument ChangeState applies the sound
 * change before the state change. SetCurrentGameState moves only the field, so the next
 * ChangeState treats that state as the one being left.
 */
using System.Collections.Generic;
using UnityEngine;
using Billing;
using CarDerby2017;

/// <summary>
/// The game's state and sound switch. A state's screen is the prefab at Resources
/// MenusNew/&lt;STATE&gt;, made when the state is entered unless a live one is held. Leaving a state
/// destroys its screen, except for an ad (SHOWAD), which shows over it, or the same state again.
/// </summary>
public class GameManager : SingeltonBase<GameManager>
{
    public enum SoundState
    {
        MUTESOUND,
        UNMUTESOUND,
        BUTTONCLICKSOUND
    }

    public enum GameState
    {
        MAINMENU,
        EPISODEMENU,
        MODESELECTIONMENU,
        LEVELSELECTION,
        VEHICLESELECTIONMENU,
        LEVELSETTINGS,
        STORE,
        UNLOCKMODES,
        UNLOCKALL,
        UNLOCKALLLEVELS,
        LOCKEDLEVELUNLOCK,
        LEVELNOTUNLOCKED,
        RATEUS,
        LOADING,
        GAMEPLAY,
        PAUSE,
        SHOWAD,
        REVIVE,
        CRASHED,
        TIMEOVER,
        LEVELCOMPLETE,
        GAMEPLAYEXIT
    }

    /// <summary>
    /// The one product id that Restore asks the store about.
    /// </summary>
    public const string unlockAllProductId = "unlock_all";

    /// <summary>
    /// Both fields start at MAINMENU, and each ChangeState(GameState) copies the current state into
    /// previous before it sets the new one.
    /// </summary>
    GameState currentGameState = GameState.MAINMENU;
    GameState previousGameState = GameState.MAINMENU;
    /// <summary>
    /// Holds the live screen of each state that has one. An entry is removed when its state is
    /// left, except when the next state is SHOWAD.
    /// </summary>
    readonly Dictionary<GameState, GameObject> screens = new Dictionary<GameState, GameObject>();

    public void ChangeState(SoundState soundState)
    {
        switch (soundState)
        {
            case SoundState.MUTESOUND:
                // This is the global listener volume, so muting silences every AudioSource, not
                // just the click.
                AudioListener.volume = 0f;
                break;
            case SoundState.UNMUTESOUND:
                AudioListener.volume = 1f;
                break;
            case SoundState.BUTTONCLICKSOUND:
                // Only the click checks the saved sound setting; mute and unmute change the volume
                // whatever isSound holds.
                if (UserPrefs.isSound)
                {
                    SingeltonBase<SoundManager>.Instance.gamePlayEffectsSource.PlayOneShot(SingeltonBase<SoundManager>.Instance.buttonClickSound);
                }
                break;
        }
    }

    public void ChangeState(SoundState soundState, GameState gameState)
    {
        ChangeState(soundState);
        ChangeState(gameState);
    }

    public void ChangeState(GameState gameState)
    {
        // Previous is overwritten even when the state does not change, so re-entering a state
        // makes previous equal current.
        previousGameState = currentGameState;
        currentGameState = gameState;

        GameObject screen;
        // Example: MAINMENU to STORE destroys the MAINMENU screen. STORE to SHOWAD keeps STORE's
        // screen under the ad. Going back from SHOWAD to STORE destroys only the SHOWAD screen, if
        // it has one, and reuses STORE's.
        if (gameState != GameState.SHOWAD && gameState != previousGameState && screens.TryGetValue(previousGameState, out screen))
        {
            Destroy(screen);
            screens.Remove(previousGameState);
        }
        // A destroyed object tests false, so a screen destroyed elsewhere, or by a scene load, is
        // made again. A state with no prefab gets no screen and no entry.
        if (!screens.TryGetValue(gameState, out screen) || !screen)
        {
            // The path is the enum name, for example MenusNew/PAUSE.
            Object prefab = Resources.Load("MenusNew/" + gameState);
            if (prefab)
            {
                screens[gameState] = (GameObject)Instantiate(prefab);
            }
        }

        switch (gameState)
        {
            case GameState.SHOWAD:
                // With ads ignored no ad is shown, but the state still becomes SHOWAD.
                if (!UserPrefs.isIgnoreAds)
                {
                    UnityAdsHelper.ShowAd("video");
                }
                break;
            case GameState.GAMEPLAYEXIT:
                // Screens made by Instantiate belong to the scene and go with it. Their map
                // entries then test false and are remade on the next entry, while this manager
                // survives through DontDestroyOnLoad.
                Application.LoadLevel("MenusScene");
                break;
            case GameState.REVIVE:
                ManagerOperations.instance.carAccounts.RespawnPlayerCar();
                ManagerOperations.instance.personAccounts.RevivePlayer();
                break;
        }
    }

    public GameState GetPreviousGameState()
    {
        return previousGameState;
    }

    public GameState GetCurrentGameState()
    {
        return currentGameState;
    }

    /// <summary>Sets the state with no screen change.</summary>
    public void SetCurrentGameState(GameState gameState)
    {
        currentGameState = gameState;
    }

    /// <summary>Asks the store for purchases made before; a bought unlock-all is restored and saved.</summary>
    public void Restore()
    {
        // A product reported as unpaid changes nothing, so a saved unlock is never cleared here.
        if (Store.IsPurchased(unlockAllProductId))
        {
            UserPrefs.isAllUnlocked = true;
            UserPrefs.Save();
        }
    }
}

/*
 * Runs the in-game pause menu, which marks the game paused while it exists, hides the HUD and
 * shows the sound and control choices from UserPrefs. Control buttons write accelerometerFactor (0
 * steer, 1 tilt, 2 touch), save it and redraw the selection. Restart, resume and exit each clear
 * HUDMenuEventListner.isPaused and set Time.timeScale to 1. Destroying the menu unpauses, restores
 * vehicle sound when it is enabled and shows the HUD.
 */
using UnityEngine;
using CarDerby2017;

public class PauseMenuEventListner : MonoBehaviour
{
    public GameObject soundBtn;
    public GameObject touchControl;
    public GameObject steerControl;
    public GameObject tiltControl;

    public GameObject touchSelected;
    public GameObject steerSelected;
    public GameObject tiltSelected;

    // Use this for initialization
    void Start()
    {
        SingeltonBase<SubMenusManager>.Instance.DisableHud();
        SetSoundButtonState();
        InitializeControls();
        // Running at once and then every 0.25 seconds keeps the highlighted scheme in step with
        // accelerometerFactor, even if the stored value changes without a button here.
        InvokeRepeating("InitializeControls", 0f, 0.25f);
    }

    void OnEnable()
    {
        // OnEnable runs before Start, so the paused flag is already set when the HUD is hidden;
        // OnDestroy clears it.
        ManagerOperations.instance.gamePaused = true;
    }

    void OnDestroy()
    {
        ManagerOperations.instance.gamePaused = false;
        // Vehicle sound is restarted and unmuted only when the sound preference is on, so a player
        // who muted in the menu stays muted.
        if (UserPrefs.isSound)
        {
            SingeltonBase<SoundManager>.Instance.PlayVehicleSound();
            SingeltonBase<GameManager>.Instance.ChangeState(GameManager.SoundState.UNMUTESOUND);
        }
        SingeltonBase<SubMenusManager>.Instance.EnableHud();
    }

    public void ChangeControlToSteer()
    {
        Debug.Log("ChangeControlToSteer");
        // Saving before the redraw keeps the stored scheme and the highlighted button the same.
        // The tilt and touch handlers follow the same steps with 1 and 2.
        UserPrefs.accelerometerFactor = 0;
        SingeltonBase<GAManager>.Instance.LogDesignEvent("SettingsMenu:Controls:Steer");
        UserPrefs.Save();
        InitializeControls();
    }

    public void ChangeControlToTilt()
    {
        Debug.Log("ChangeControlToTilt");
        UserPrefs.accelerometerFactor = 1;
        SingeltonBase<GAManager>.Instance.LogDesignEvent("SettingsMenu:Controls:Tilt");
        UserPrefs.Save();
        InitializeControls();
    }

    public void ChangeControlToTouch()
    {
        Debug.Log("ChangeControlToTouch");
        UserPrefs.accelerometerFactor = 2;
        SingeltonBase<GAManager>.Instance.LogDesignEvent("SettingsMenu:Controls:Touch");
        UserPrefs.Save();
        InitializeControls();
    }

    public void ToggleSound()
    {
        // The preference is flipped and saved before SetSoundButtonState, which reads
        // UserPrefs.isSound to pick the sprite, so the icon shows the new setting.
        if (UserPrefs.isSound)
        {
            SingeltonBase<GameManager>.Instance.ChangeState(GameManager.SoundState.MUTESOUND);
            soundBtn.GetComponent<UIPlaySound>().enabled = true;
            UserPrefs.isSound = false;
        }
        else
        {
            SingeltonBase<GameManager>.Instance.ChangeState(GameManager.SoundState.UNMUTESOUND);
            UserPrefs.isSound = true;
            soundBtn.GetComponent<UIPlaySound>().enabled = false;
        }
        UserPrefs.Save();
        SetSoundButtonState();
    }

    void SetSoundButtonState()
    {
        if (UserPrefs.isSound)
        {
            soundBtn.GetComponentInChildren<UISprite>().spriteName = "sound-select";
        }
        else
        {
            soundBtn.GetComponentInChildren<UISprite>().spriteName = "sound-off";
        }
    }

    public void InitializeControls()
    {
        // Exactly one selected marker is shown, and its button gets the pressed sprite. A factor
        // other than 0, 1 or 2 leaves all sprites and markers as they were.
        if (UserPrefs.accelerometerFactor == 0)
        {
            steerControl.GetComponentInChildren<UISprite>().spriteName = "steering-p";
            tiltControl.GetComponentInChildren<UISprite>().spriteName = "tilt";
            touchControl.GetComponentInChildren<UISprite>().spriteName = "touch";

            touchSelected.SetActive(false);
            tiltSelected.SetActive(false);
            steerSelected.SetActive(true);
        }
        else if (UserPrefs.accelerometerFactor == 1)
        {
            tiltControl.GetComponentInChildren<UISprite>().spriteName = "tilt-p";
            touchControl.GetComponentInChildren<UISprite>().spriteName = "touch";
            steerControl.GetComponentInChildren<UISprite>().spriteName = "steering";

            touchSelected.SetActive(false);
            tiltSelected.SetActive(true);
            steerSelected.SetActive(false);
        }
        else if (UserPrefs.accelerometerFactor == 2)
        {
            touchControl.GetComponentInChildren<UISprite>().spriteName = "touch-p";
            steerControl.GetComponentInChildren<UISprite>().spriteName = "steering";
            tiltControl.GetComponentInChildren<UISprite>().spriteName = "tilt";

            touchSelected.SetActive(true);
            tiltSelected.SetActive(false);
            steerSelected.SetActive(false);
        }
    }

    public void onClickRestart()
    {
        ManagerOperations.instance.CNCControls.SetActive(false);
        HUDMenuEventListner.isPaused = false;
        SingeltonBase<GameManager>.Instance.ChangeState(GameManager.GameState.SHOWAD);

        
        // Time scale goes back to 1 so the loading screen and the next level do not run frozen
        // from the pause.
        Time.timeScale = 1;
        Resources.UnloadUnusedAssets();
        SingeltonBase<SubMenusManager>.Instance.DestroyHud();
        Resources.UnloadUnusedAssets();
        SingeltonBase<GameManager>.Instance.ChangeState(GameManager.SoundState.BUTTONCLICKSOUND, GameManager.GameState.LOADING);

        // The same reset appears in restart, resume and exit, so leaving the pause menu by any
        // button turns sound back on when isAudioDisabled was set.
        if (UserPrefs.isAudioDisabled)
        {
            UserPrefs.isSound = true;
            UserPrefs.isAudioDisabled = false;
        }
        UserPrefs.Save();

        // The loading prefab is loaded from Resources and instantiated as the last step, after the
        // state and preferences are set.
        Instantiate(Resources.Load("MenusNew/Loading"));
    }

    public void onClickResume()
    {
        HUDMenuEventListner.isPaused = false;
        
        SingeltonBase<SubMenusManager>.Instance.EnableHud();
        Time.timeScale = 1;
        SingeltonBase<GameManager>.Instance.ChangeState(GameManager.SoundState.BUTTONCLICKSOUND, SingeltonBase<GameManager>.Instance.GetPreviousGameState());
        if (UserPrefs.isAudioDisabled)
        {
            UserPrefs.isSound = true;
            UserPrefs.isAudioDisabled = false;
        }
        UserPrefs.Save();
    }

    public void onClickExit()
    {
        SingeltonBase<GameManager>.Instance.ChangeState(GameManager.GameState.SHOWAD);
        HUDMenuEventListner.isPaused = false;
        Time.timeScale = 1;
        // The engine source is silenced before gameplay is left, and GAMEPLAYEXIT is entered
        // before MAINMENU.
        SingeltonBase<SoundManager>.Instance.vehicleEngineSoundSource.volume = 0;
        Resources.UnloadUnusedAssets();
        SingeltonBase<GameManager>.Instance.ChangeState(GameManager.GameState.GAMEPLAYEXIT);
        SingeltonBase<GameManager>.Instance.ChangeState(GameManager.SoundState.BUTTONCLICKSOUND, GameManager.GameState.MAINMENU);

        if (UserPrefs.isAudioDisabled)
        {
            UserPrefs.isSound = true;
            UserPrefs.isAudioDisabled = false;
        }
    }
}

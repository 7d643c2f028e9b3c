/*
 * Backs the settings menu: buttons pick a control scheme, graphics level and sound state, store
 * them in UserPrefs, and restyle the matching sprites. The scheme lives in
 * UserPrefs.accelerometerFactor (0 steer, 1 tilt, 2 touch) and graphics in UserPrefs.resolution (0
 * high, 1 medium, 2 low); InitializeControls and ChangeRes turn those values into sprite names and
 * markers. Start syncs everything from saved values and keeps re-syncing the control UI on a
 * timer.
 */
using UnityEngine;

public class LevelSettingsMenuEventListner : MonoBehaviour
{
    public UILabel coinsLabel;
    /// <summary>
    /// Its child UISprite, UIPlaySound and UIButton are all changed by the sound methods.
    /// </summary>
    public GameObject soundBtn;
    public GameObject touchControl;
    public GameObject steerControl;
    public GameObject tiltControl;

    /// <summary>
    /// Selection markers; each InitializeControls branch leaves exactly one of the three active.
    /// </summary>
    public GameObject touchSelected;
    public GameObject steerSelected;
    public GameObject tiltSelected;
    public GameObject high;
    public GameObject med;
    public GameObject low;
    public bool isSettingMenu = false;
    // Use this for initialization
    void Start()
    {
        UpdateSoundButtonState();
        InitializeControls();
        // Re-runs InitializeControls every 0.25 s from the first frame, so a change to
        // accelerometerFactor made elsewhere shows within a quarter second.
        InvokeRepeating("InitializeControls", 0f, 0.25f);
        ChangeRes();
    }

    void OnDestroy()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // Rewritten every frame so the total stays current while the menu is open.
        coinsLabel.text = UserPrefs.totalCoins.ToString ();	
    }

    public void ShowShopMenu()
    {
        SingeltonBase<GAManager>.Instance.LogDesignEvent("MainMenu:Shop");
        // Opens the store with a click sound; the store's Back button returns to the game state
        // that was active before it.
        SingeltonBase<GameManager>.Instance.ChangeState(GameManager.SoundState.BUTTONCLICKSOUND, GameManager.GameState.STORE);
    }

    public void HideMenu()
    {
        // Frees assets no longer referenced before switching back to the main menu state.
        Resources.UnloadUnusedAssets();
        SingeltonBase<GameManager>.Instance.ChangeState(GameManager.SoundState.BUTTONCLICKSOUND, GameManager.GameState.MAINMENU);
    }

    public void OpenPrivacyPolicy()
    {
        Application.OpenURL("https://www.studio.example/privacy-policy");
    }

    public void ChangeControlToSteer()
    {
        //Change selected control simulator with values for (steering, touch and accelerometer)
        UserPrefs.accelerometerFactor = 0;
        // The value is set, logged and saved before the UI is refreshed from UserPrefs, so the
        // sprites show the saved choice.
        SingeltonBase<GAManager>.Instance.LogDesignEvent("SettingsMenu:Controls:Steer");
        UserPrefs.Save();
        InitializeControls();
    }

    public void ChangeControlToTilt()
    {
        //Change simulator control simulator with values for (steering, touch and accelerometer)
        UserPrefs.accelerometerFactor = 1;
        SingeltonBase<GAManager>.Instance.LogDesignEvent("SettingsMenu:Controls:Tilt");
        UserPrefs.Save();
        InitializeControls();
    }

    public void ChangeControlToTouch()
    {
        //Change simulator control simulator with values for (steering, touch and accelerometer)
        UserPrefs.accelerometerFactor = 2;
        SingeltonBase<GAManager>.Instance.LogDesignEvent("SettingsMenu:Controls:Touch");
        UserPrefs.Save();
        InitializeControls();
    }

    public void ToggleSoundSettings()
    {
        // Muting enables the button's UIPlaySound and unmuting disables it; the child sprite
        // becomes "sound-up" when muted and "sounds-p" when on, the same mapping
        // UpdateSoundButtonState uses.
        if (UserPrefs.isSound)
        {
            SingeltonBase<GameManager>.Instance.ChangeState(GameManager.SoundState.MUTESOUND);
            soundBtn.GetComponent<UIPlaySound>().enabled = true;
            UserPrefs.isSound = false;
            soundBtn.GetComponentInChildren<UISprite>().spriteName = "sound-up";
        }
        else
        {
            SingeltonBase<GameManager>.Instance.ChangeState(GameManager.SoundState.UNMUTESOUND);
            UserPrefs.isSound = true;
            soundBtn.GetComponent<UIPlaySound>().enabled = false;
            soundBtn.GetComponentInChildren<UISprite>().spriteName = "sounds-p";
        }
        UserPrefs.Save();
    }

    /// <summary>
    /// Same mute logic as ToggleSoundSettings, but restyles through the UIButton's normalSprite
    /// with "sound-off" and "sound-select".
    /// </summary>
    public void ToggleSound()
    {
        if (UserPrefs.isSound)
        {
            SingeltonBase<GameManager>.Instance.ChangeState(GameManager.SoundState.MUTESOUND);
            soundBtn.GetComponent<UIPlaySound>().enabled = true;
            UserPrefs.isSound = false;
            soundBtn.GetComponent<UIButton>().normalSprite = "sound-off";
        }
        else
        {
            SingeltonBase<GameManager>.Instance.ChangeState(GameManager.SoundState.UNMUTESOUND);
            UserPrefs.isSound = true;
            soundBtn.GetComponent<UIPlaySound>().enabled = false;
            soundBtn.GetComponent<UIButton>().normalSprite = "sound-select";
        }
        UserPrefs.Save();
    }

    /// <summary>
    /// Called from Start so the sound sprite matches the saved isSound before any tap.
    /// </summary>
    void UpdateSoundButtonState()
    {
        if (UserPrefs.isSound)
        {
            soundBtn.GetComponentInChildren<UISprite>().spriteName = "sounds-p";
        }
        else
        {
            soundBtn.GetComponentInChildren<UISprite>().spriteName = "sound-up";
        }
    }

    /// <summary>
    /// Same isSound-to-sprite mapping as UpdateSoundButtonState.
    /// </summary>
    void SetSoundButtonStateSettings()
    {
        if (UserPrefs.isSound)
        {
            soundBtn.GetComponentInChildren<UISprite>().spriteName = "sounds-p";
        }
        else
        {
            soundBtn.GetComponentInChildren<UISprite>().spriteName = "sound-up";
        }
    }

    /// <summary>
    /// Also maps isSound to the child sprite in the same way.
    /// </summary>
    void SetSoundButtonState()
    {
        if (UserPrefs.isSound)
        {
            soundBtn.GetComponentInChildren<UISprite>().spriteName = "sounds-p";
        }
        else
        {
            soundBtn.GetComponentInChildren<UISprite>().spriteName = "sound-up";
        }
    }

    public void InitializeControls()
    {
        // A value other than 0, 1 or 2 matches no branch, so sprites and markers keep their
        // previous state.
        if (UserPrefs.accelerometerFactor == 0)
        {
            //Update Control UI
            steerControl.GetComponentInChildren<UISprite>().spriteName = "steering-p";
            tiltControl.GetComponentInChildren<UISprite>().spriteName = "tilt";
            touchControl.GetComponentInChildren<UISprite>().spriteName = "touch";
            touchSelected.SetActive(false);
            tiltSelected.SetActive(false);
            steerSelected.SetActive(true);
        }
        else if (UserPrefs.accelerometerFactor == 1)
        {
            // Update Control UI
            tiltControl.GetComponentInChildren<UISprite>().spriteName = "tilt-p";
            touchControl.GetComponentInChildren<UISprite>().spriteName = "touch";
            steerControl.GetComponentInChildren<UISprite>().spriteName = "steering";
            touchSelected.SetActive(false);
            tiltSelected.SetActive(true);
            steerSelected.SetActive(false);
        }
        else if (UserPrefs.accelerometerFactor == 2)
        {
            //Update Control UI
            touchControl.GetComponentInChildren<UISprite>().spriteName = "touch-p";
            steerControl.GetComponentInChildren<UISprite>().spriteName = "steering";
            tiltControl.GetComponentInChildren<UISprite>().spriteName = "tilt";
            touchSelected.SetActive(true);
            tiltSelected.SetActive(false);
            steerSelected.SetActive(false);
        }
    }
    public void ChangeRestoHigh()
    {
        // Sets the value, then ChangeRes restyles the three buttons from it.
        UserPrefs.resolution = 0;
        SingeltonBase<GAManager>.Instance.LogDesignEvent("SettingsMenu:Graphics:High");
        ChangeRes();

    }
    public void ChangeRestoMed()
    {
        UserPrefs.resolution = 1;
        SingeltonBase<GAManager>.Instance.LogDesignEvent("SettingsMenu:Graphics:Med");
        ChangeRes();

    }
    public void ChangeRestoLow()
    {
        UserPrefs.resolution = 2;
        SingeltonBase<GAManager>.Instance.LogDesignEvent("SettingsMenu:Graphics:Low");
        ChangeRes();

    }
    public void ChangeRes()
    {
        // Each branch lights one button and dims the other two; an unmatched value leaves the
        // sprites as they were.
        if (UserPrefs.resolution == 0)
        {
            high.GetComponentInChildren<UISprite>().spriteName = "hign-on";
            med.GetComponentInChildren<UISprite>().spriteName = "medium-off";
            low.GetComponentInChildren<UISprite>().spriteName = "low-off";
        }
        else if(UserPrefs.resolution == 1)
        {
            high.GetComponentInChildren<UISprite>().spriteName = "high-off";
            med.GetComponentInChildren<UISprite>().spriteName = "medium-on";
            low.GetComponentInChildren<UISprite>().spriteName = "low-off"; 
        }
        else if (UserPrefs.resolution == 2)
        {
            high.GetComponentInChildren<UISprite>().spriteName = "high-off";
            med.GetComponentInChildren<UISprite>().spriteName = "medium-off";
            low.GetComponentInChildren<UISprite>().spriteName = "low-on"; 
        }
    }   
}

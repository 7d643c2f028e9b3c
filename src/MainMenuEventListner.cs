/*
 * Backs the main menu: mode buttons set Constants.GameMode and move to the next menu, or raise the
 * mode-unlock state while a mode is locked. Awake hides the unlock popup and applies saved unlock
 * flags to buttons and sprites; Start may unlock free mode, unmutes sound and starts a looping
 * play-button animation. A share button slides the social panel down once, and the coins label is
 * refreshed every frame.
 */
using UnityEngine;
using System.Collections;

public class MainMenuEventListner : MonoBehaviour 
{
    public GameObject socialPanel;
    public GameObject SocialBtn;

    private bool isSharePanelShown;

	public UILabel coinsLabel;
    public GameObject modeunlockPopup;
    public GameObject unlockAllBtn;
    public GameObject restoreBtn;
    public UISprite StartButton;
    public GameObject FunlockSprite;
    public GameObject KidslockSprite;
    public GameObject InvinciblelockSprite;
    public GameObject FreelockSprite;
    public GameObject FreeSprite;
	
	/// <summary>
	/// Frame counter shared by StartAnim runs; each run resets it to 1 at the end.
	/// </summary>
	int count = 1;

	void  Start ()
	{
        UserPrefs.isMainMenu = true;
        // Index 1 of modesUnlockArray, checked by both Free and Kids mode, unlocks on its own once
        // the first unlockLevelsArrays entry passes 5; RefreshStatus then swaps in the unlocked
        // sprite.
        if (UserPrefs.modesUnlockArray[1] == false && UserPrefs.unlockLevelsArrays[0] > 5)
        {
            UserPrefs.modesUnlockArray[1] = true;
            RefreshStatus();
        }
		if(UserPrefs.isSound)
		{
			// Restores sound on reaching the menu when the saved setting is on.
			SingeltonBase<GameManager>.Instance.ChangeState(GameManager.SoundState.UNMUTESOUND);
		}
        StartCoroutine(StartButtonAnim());
	}
    
    /// <summary>
    /// Unity runs Awake before Start, so the popup is hidden and sprites set before Start's own
    /// checks.
    /// </summary>
    void Awake()
    {
        modeunlockPopup.SetActive(false);
        RefreshStatus();
    }

    public void RefreshStatus()
    {
        // Only hides buttons and swaps sprites; nothing here shows them again if the flags turn
        // false.
        if (UserPrefs.isAllUnlocked)
        {
            unlockAllBtn.SetActive(false);
            restoreBtn.SetActive(false);
        }
        if (UserPrefs.modesUnlockArray[1])
        {
            FreelockSprite.SetActive(false);
            FreeSprite.SetActive(true);
        }
    }
	// Update is called once per frame
	void Update ()
	{
	    
		// Rewritten every frame so the label follows any change to UserPrefs.totalCoins.
		coinsLabel.text =""+ UserPrefs.totalCoins;
	}
	
	public void Play ()
	{
		SingeltonBase<GAManager>.Instance.LogDesignEvent("MainMenu:Play");
		SingeltonBase<MenuManager>.Instance.SwitchNextMenu ();
		
		// The click sound is played directly, and only when sound is on.
		if (UserPrefs.isSound) {
			SingeltonBase<SoundManager>.Instance.gamePlayEffectsSource.PlayOneShot (SingeltonBase<SoundManager>.Instance.buttonClickSound);	
		}
	}
	
	public void ShowSettings ()
	{
		SingeltonBase<GAManager>.Instance.LogDesignEvent("MainMenu:Settings");
		SingeltonBase<GameManager>.Instance.ChangeState(GameManager.SoundState.BUTTONCLICKSOUND, GameManager.GameState.LEVELSETTINGS);
	}

	public void ShowSharePanel(){
        
        // The flag is only ever set here and the button's collider is turned off, so the panel
        // slides down once.
        if (!isSharePanelShown){
            SocialBtn.GetComponent<BoxCollider>().enabled = false;
            socialBtnAction(true);
            isSharePanelShown = true;


		} 
	
	}

	public void ShowShopMenu ()
	{
		SingeltonBase<GAManager>.Instance.LogDesignEvent("MainMenu:Shop");
		SingeltonBase<GameManager>.Instance.ChangeState(GameManager.SoundState.BUTTONCLICKSOUND, GameManager.GameState.STORE);
	}
	
	public void MoreGames ()
	{
		SingeltonBase<GAManager>.Instance.LogDesignEvent("MainMenu:MoreGames");
	}

	public void Fb ()
	{
		SingeltonBase<GAManager>.Instance.LogDesignEvent("MainMenu:Facebook");
		Application.OpenURL ("https://www.facebook.com/ExampleGameStudio/");
	}

	public void Tweet ()
	{
		SingeltonBase<GAManager>.Instance.LogDesignEvent("MainMenu:Twitter");
		Application.OpenURL ("https://twitter.com/ExampleGameStudio");
	}

    /// <summary>
    /// Normal mode has no unlock check.
    /// </summary>
    public void NormalModeClicked()
    {
        Constants.GameMode = Constants.GAME_MODE.NORMAL;
        SingeltonBase<GAManager>.Instance.LogDesignEvent("MainMenu:Play");
        SingeltonBase<MenuManager>.Instance.SwitchNextMenu();

        if (UserPrefs.isSound)
        {
            SingeltonBase<SoundManager>.Instance.gamePlayEffectsSource.PlayOneShot(SingeltonBase<SoundManager>.Instance.buttonClickSound);
        }


    }
    /// <summary>
    /// Unlock indices differ by mode: Fun uses 2, Free and Kids 1, Invincible 3. When locked,
    /// UNLOCKMODES is raised and the static UnlockModesEventListner.mode records which mode was
    /// tapped.
    /// </summary>
    public void FunModeClicked()
    {
        if (UserPrefs.modesUnlockArray[2])
        {
            Constants.GameMode = Constants.GAME_MODE.FUN;
            SingeltonBase<GAManager>.Instance.LogDesignEvent("MainMenu:FunMode");
            SingeltonBase<MenuManager>.Instance.SwitchNextMenu();

            if (UserPrefs.isSound)
            {
                SingeltonBase<SoundManager>.Instance.gamePlayEffectsSource.PlayOneShot(SingeltonBase<SoundManager>.Instance.buttonClickSound);
            }
        }
        else
        {
            SingeltonBase<GameManager>.Instance.ChangeState(GameManager.GameState.UNLOCKMODES);
            // Assigned after the state change, so the tapped mode reaches UnlockModesEventListner
            // through this static field.
            UnlockModesEventListner.mode = Constants.GAME_MODE.FUN;
        }
       
    }
    public void FreeModeClicked()
    {
        if (UserPrefs.modesUnlockArray[1])
        {
            Constants.GameMode = Constants.GAME_MODE.FREE;
            SingeltonBase<GAManager>.Instance.LogDesignEvent("MainMenu:FreeMode");
            SingeltonBase<MenuManager>.Instance.SwitchNextMenu();

            if (UserPrefs.isSound)
            {
                SingeltonBase<SoundManager>.Instance.gamePlayEffectsSource.PlayOneShot(SingeltonBase<SoundManager>.Instance.buttonClickSound);
            }
        }
        else
        {
			SingeltonBase<GameManager>.Instance.ChangeState(GameManager.GameState.UNLOCKMODES);
			UnlockModesEventListner.mode = Constants.GAME_MODE.FREE;
        }
    }

    public void KidsModeClicked()
    {
        if (UserPrefs.modesUnlockArray[1])
        {
            Constants.GameMode = Constants.GAME_MODE.KIDS;
            SingeltonBase<GAManager>.Instance.LogDesignEvent("MainMenu:KidsMode");
            SingeltonBase<MenuManager>.Instance.SwitchNextMenu();

            if (UserPrefs.isSound)
            {
                SingeltonBase<SoundManager>.Instance.gamePlayEffectsSource.PlayOneShot(SingeltonBase<SoundManager>.Instance.buttonClickSound);
            }
        }
        else
        {
            SingeltonBase<GameManager>.Instance.ChangeState(GameManager.GameState.UNLOCKMODES);
			UnlockModesEventListner.mode = Constants.GAME_MODE.KIDS;
        }
    }
    public void InvincibleModeClicked()
    {
        if (UserPrefs.modesUnlockArray[3])
        {
            Constants.GameMode = Constants.GAME_MODE.INVINIBLE_MODE;
            SingeltonBase<GAManager>.Instance.LogDesignEvent("MainMenu:InvincibleMode");
            SingeltonBase<MenuManager>.Instance.SwitchNextMenu();

            if (UserPrefs.isSound)
            {
                SingeltonBase<SoundManager>.Instance.gamePlayEffectsSource.PlayOneShot(SingeltonBase<SoundManager>.Instance.buttonClickSound);
            }
        }
        else
        {
            SingeltonBase<GameManager>.Instance.ChangeState(GameManager.GameState.UNLOCKMODES);
			UnlockModesEventListner.mode = Constants.GAME_MODE.INVINIBLE_MODE;
        }
    }

    public void onClickRestore()
    {
		// Restore and unlock-all do nothing once isAllUnlocked is set.
		if (!UserPrefs.isAllUnlocked) {
						SingeltonBase<GameManager>.Instance.Restore ();
				}
    }

    public void onClickUnlockAll()
    {
        if (!UserPrefs.isAllUnlocked)
        {
            SingeltonBase<GameManager>.Instance.ChangeState(GameManager.GameState.UNLOCKALL);
        }
    }

    public void onClickQueryInventory()
    {
    }

    private void socialBtnAction(bool isPressed)
    {
        if (isPressed)
        {
            SocialBtn.GetComponentInChildren<UISprite>().spriteName = "share-p";
            // Moves the panel 0.8 world units down over 0.4 s; the false branch moves it back up
            // by the same amount.
            iTween.MoveTo(socialPanel, iTween.Hash("y", socialPanel.transform.position.y - 0.8f, "time", 0.4,
                "easetype", iTween.EaseType.easeInOutCubic));
        }
        else
        {
            SocialBtn.GetComponentInChildren<UISprite>().spriteName = "share-up";

            iTween.MoveTo(socialPanel, iTween.Hash("y", socialPanel.transform.position.y + 0.8f, "time", 0.4,
                "easetype", iTween.EaseType.easeInOutCubic));
        }

    }
    /// <summary>
    /// Closes the mode-unlock popup if it is showing; otherwise nothing happens.
    /// </summary>
    public void onClickCross()
    {
        if (modeunlockPopup.activeSelf)
        {
            modeunlockPopup.SetActive(false);
        }
    }  


    /// <summary>
    /// Starts a new StartAnim every 4 s; each takes 9 × 0.08 = 0.72 s, so runs do not overlap on
    /// the shared count field.
    /// </summary>
    IEnumerator StartButtonAnim()
    {
        while (true)
        {
            StartCoroutine(StartAnim());
            yield return new WaitForSeconds(4);
        }
    }

    IEnumerator StartAnim()
    {
        for (int i = 0; i < 9; i++)
        {
            // count runs 1 to 9, giving "01" to "09"; then the sprite returns to "play" and count
            // resets for the next run.
            StartButton.spriteName = "0" +count;
            count++;
            yield return new WaitForSeconds(0.08f);
        }
        StartButton.spriteName = "play";
        count = 1;
        yield return null;
    }
}

/*
 * Drives the popup shown when a level is failed. On start it hides the HUD, logs a failed
 * progression through GameAnalytics, shows the mistake count capped at 60 and saves preferences.
 * Its buttons lead to the main menu, a reloaded level, or a revive through a rewarded ad.
 * Destroying the popup brings the HUD back.
 */
using UnityEngine;

public class LevelCrashMenuLocalize : MonoBehaviour
{
    [HideInInspector]
    private UIPanel hudPanel;

    public UILabel penalties;

    void OnDestroy()
    {
        // Pairs with DisableHud in Start, so any path that destroys this popup, such as btnRevive,
        // restores the HUD.
        SingeltonBase<SubMenusManager>.Instance.EnableHud();
    }

    void Start()
    {
        SingeltonBase<SubMenusManager>.Instance.DisableHud();
        // Episode and level are sent as text: for example, episode 2 and level 5 become "episode
        // 2" and "level 5", with a score of 0.
        SingeltonBase<GAManager>.Instance.LogProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Fail, "level fail",
                                                                "episode " + UserPrefs.currentEpisode, "level " + UserPrefs.currentLevel, 0);

        // Counts of 60 and above are shown as "60", so 75 mistakes display as 60.
        if (UserPrefs.mistakes < 60)
        {
            penalties.text = UserPrefs.mistakes.ToString();
        }
        else
        {
            penalties.text = "60";
        }
        UserPrefs.Save();
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void bttnContinue()
    {

        SingeltonBase<GameManager>.Instance.ChangeState(GameManager.GameState.SHOWAD);
        UserPrefs.adCounter++;
        SingeltonBase<SoundManager>.Instance.vehicleEngineSoundSource.volume = 0;
        Resources.UnloadUnusedAssets();
        SingeltonBase<GameManager>.Instance.ChangeState(GameManager.GameState.GAMEPLAYEXIT);
        SingeltonBase<GameManager>.Instance.ChangeState(GameManager.SoundState.BUTTONCLICKSOUND, GameManager.GameState.MAINMENU);
    }

    public void bttnRetry()
    {
        SingeltonBase<GameManager>.Instance.ChangeState(GameManager.GameState.SHOWAD);
        SingeltonBase<GameManager>.Instance.ChangeState(GameManager.SoundState.UNMUTESOUND);
        UserPrefs.Save();
        Time.timeScale = 1;
        Resources.UnloadUnusedAssets();
        SingeltonBase<SubMenusManager>.Instance.DestroyHud();
        Resources.UnloadUnusedAssets();
        SingeltonBase<GameManager>.Instance.ChangeState(GameManager.SoundState.BUTTONCLICKSOUND, GameManager.GameState.LOADING);
        // The coroutine runs on this component, so it stops if this popup is destroyed before the
        // one-second delay ends.
        StartCoroutine(SingeltonBase<MenuManager>.Instance.LoadScene(1f));
    }

    public void btnRevive()
    {
        SingeltonBase<SoundManager>.Instance.vehicleEngineSoundSource.volume = 1;
        Debug.Log("GameState current: " + SingeltonBase<GameManager>.Instance.GetCurrentGameState());
        SingeltonBase<GameManager>.Instance.ChangeState(GameManager.SoundState.BUTTONCLICKSOUND, GameManager.GameState.REVIVE);
        UnityAdsHelper.isRewardedAd = true;
        UnityAdsHelper.ShowAd("rewardedVideo");
        Destroy(this.gameObject);
    }
}

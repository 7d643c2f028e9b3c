/*
 * Handles the out-of-coins popup, which offers the main menu, closing, or the store. Its routing
 * depends on the game manager's previous state. Closing goes back to that state, and the store
 * button first enters it again and then changes to the store, so the store follows the screen the
 * popup was raised from.
 */
using UnityEngine;

public class LevelOutOfCoins : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void HomeButton()
    {
        SingeltonBase<GameManager>.Instance.ChangeState(GameManager.SoundState.BUTTONCLICKSOUND, GameManager.GameState.MAINMENU);
        Application.LoadLevel("MenusScene");
    }

    public void No()
    {
        // Destroy only takes effect at the end of the frame, so the lines below still run on this
        // component.
        Destroy(this.gameObject);
        Resources.UnloadUnusedAssets();
        SingeltonBase<GameManager>.Instance.ChangeState(GameManager.SoundState.BUTTONCLICKSOUND, SingeltonBase<GameManager>.Instance.GetPreviousGameState());
    }

    public void StoreButton()
    {
        SingeltonBase<GAManager>.Instance.LogDesignEvent("MainMenu:Shop");
        // Each branch reads the previous state again. A state not listed falls to the last branch,
        // which just closes the popup and opens the store.
        if (SingeltonBase<GameManager>.Instance.GetPreviousGameState() == GameManager.GameState.CRASHED)
        {
            Destroy(this.gameObject);
            Resources.UnloadUnusedAssets();
            // Entering CRASHED again right before STORE makes the store follow the crash screen;
            // TIMEOVER and EPISODEMENU use the same pair.
            SingeltonBase<GameManager>.Instance.ChangeState(GameManager.SoundState.BUTTONCLICKSOUND, GameManager.GameState.CRASHED);
            SingeltonBase<GameManager>.Instance.ChangeState(GameManager.SoundState.BUTTONCLICKSOUND, GameManager.GameState.STORE);
        }
        else if (SingeltonBase<GameManager>.Instance.GetPreviousGameState() == GameManager.GameState.TIMEOVER)
        {
            Destroy(this.gameObject);
            Resources.UnloadUnusedAssets();
            SingeltonBase<GameManager>.Instance.ChangeState(GameManager.SoundState.BUTTONCLICKSOUND, GameManager.GameState.TIMEOVER);
            SingeltonBase<GameManager>.Instance.ChangeState(GameManager.SoundState.BUTTONCLICKSOUND, GameManager.GameState.STORE);
        }
        else if (SingeltonBase<GameManager>.Instance.GetPreviousGameState() == GameManager.GameState.VEHICLESELECTIONMENU)
        {
            // This branch sets the current state directly, without a state change call, and keeps
            // the popup before opening the store.
            SingeltonBase<GameManager>.Instance.SetCurrentGameState(GameManager.GameState.VEHICLESELECTIONMENU);
            SingeltonBase<GameManager>.Instance.ChangeState(GameManager.SoundState.BUTTONCLICKSOUND, GameManager.GameState.STORE);
        }
        else if(SingeltonBase<GameManager>.Instance.GetPreviousGameState() == GameManager.GameState.EPISODEMENU)
        {
            SingeltonBase<GameManager>.Instance.ChangeState(GameManager.SoundState.BUTTONCLICKSOUND, GameManager.GameState.EPISODEMENU);
            SingeltonBase<GameManager>.Instance.ChangeState(GameManager.SoundState.BUTTONCLICKSOUND, GameManager.GameState.STORE);
        }
        else if (SingeltonBase<GameManager>.Instance.GetPreviousGameState() == GameManager.GameState.MODESELECTIONMENU)
        {
            // Here the object tagged ModeSelectionMenu is destroyed instead of this popup.
            Destroy(GameObject.FindGameObjectWithTag("ModeSelectionMenu"));
            Resources.UnloadUnusedAssets();
            SingeltonBase<GameManager>.Instance.ChangeState(GameManager.SoundState.BUTTONCLICKSOUND, GameManager.GameState.MODESELECTIONMENU);
            SingeltonBase<GameManager>.Instance.ChangeState(GameManager.SoundState.BUTTONCLICKSOUND, GameManager.GameState.STORE);
        }
        else
        {
            Destroy(this.gameObject);
            SingeltonBase<GameManager>.Instance.ChangeState(GameManager.SoundState.BUTTONCLICKSOUND, GameManager.GameState.STORE);
        }
    }
}

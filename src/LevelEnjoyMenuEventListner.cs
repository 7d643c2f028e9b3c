/*
 * Handles the rate prompt. It hides the HUD on start and moves to the rate state on yes. On no it
 * records the refusal and returns to the state that came before the prompt.
 */
using UnityEngine;

public class LevelEnjoyMenuEventListner : MonoBehaviour
{
    [HideInInspector]
    private UIPanel hudPanel;

    // Use this for initialization
    void Start()
    {
        SingeltonBase<SubMenusManager>.Instance.DisableHud();
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void onClickYes()
    {
        SingeltonBase<GameManager>.Instance.ChangeState(GameManager.SoundState.BUTTONCLICKSOUND, GameManager.GameState.RATEUS);
    }

    public void onClickNo()
    {
        UserPrefs.RateUsNeverClicked = true;
        SingeltonBase<GameManager>.Instance.ChangeState(GameManager.SoundState.BUTTONCLICKSOUND, SingeltonBase<GameManager>.Instance.GetPreviousGameState());
    }
}

/*
 * Moves one step forward or back through menuFlow from the current game state. On reaching
 * LOADING, it also starts a coroutine that instantiates the Loading prefab after its delay.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// The menu flow as the states in order. Reaching LOADING starts the loading screen.
/// </summary>
public class MenuManager : SingeltonBase<MenuManager>
{
    public GameManager.GameState[] menuFlow;

    public void SwitchNextMenu()
    {
        SwitchMenu(1);
    }

    public void SwitchPreviousMenu()
    {
        SwitchMenu(-1);
    }

    void SwitchMenu(int step)
    {
        // A current state missing from menuFlow gives IndexOf -1: forward then goes to the first
        // state, and back gives -2 and does nothing.
        int next = System.Array.IndexOf(menuFlow, SingeltonBase<GameManager>.Instance.GetCurrentGameState()) + step;
        if (next < 0 || next >= menuFlow.Length)
        {
            return;
        }
        SingeltonBase<GameManager>.Instance.ChangeState(menuFlow[next]);
        if (menuFlow[next] == GameManager.GameState.LOADING)
        {
            StartCoroutine(LoadScene(0f));
        }
    }

    public IEnumerator LoadScene(float delay)
    {
        yield return new WaitForSeconds(delay);
        Instantiate(Resources.Load("MenusNew/Loading"));
    }
}

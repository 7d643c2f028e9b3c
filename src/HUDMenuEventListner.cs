using UnityEngine;
using CarDerby2017;

/// <summary>
/// The round's HUD: the player's health and armour bars, the pause button and the respawn button.
/// </summary>
public class HUDMenuEventListner : MonoBehaviour
{
    public static bool isPaused;

    public UISprite healthBar;
    public UISprite armorBar;
    public GameObject respawnButton;

    public void SetCurrentHealth(float healthRatio)
    {
        healthBar.fillAmount = healthRatio;
    }

    public void SetCurrentArmor(float armorRatio)
    {
        armorBar.fillAmount = armorRatio;
    }

    public void ShowRespawnButton()
    {
        respawnButton.SetActive(true);
    }

    /// <summary>The pause button: time stops until the pause menu resumes, restarts or exits.</summary>
    public void onClickPause()
    {
        isPaused = true;
        Time.timeScale = 0;
        SingeltonBase<GameManager>.Instance.ChangeState(GameManager.SoundState.BUTTONCLICKSOUND, GameManager.GameState.PAUSE);
    }

    /// <summary>The respawn button: the stuck player's car is put back at the reposition point.</summary>
    public void onClickRespawn()
    {
        ManagerOperations.instance.carAccounts.RepositionPlayerCar();
        respawnButton.SetActive(false);
    }
}

using UnityEngine;

/// <summary>
/// The round's HUD: the player's health and armour bars and the respawn button.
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
}

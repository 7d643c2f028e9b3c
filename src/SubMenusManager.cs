using UnityEngine;
using CarDerby2017;

/// <summary>
/// Shows, hides and removes the running round's HUD; outside a round there is none and nothing happens.
/// </summary>
public class SubMenusManager : SingeltonBase<SubMenusManager>
{
    public void DisableHud()
    {
        GameObject hud = Hud();
        if (hud)
        {
            hud.SetActive(false);
        }
    }

    public void EnableHud()
    {
        GameObject hud = Hud();
        if (hud)
        {
            hud.SetActive(true);
        }
    }

    public void DestroyHud()
    {
        GameObject hud = Hud();
        if (hud)
        {
            Destroy(hud);
        }
    }

    GameObject Hud()
    {
        return ManagerOperations.instance ? ManagerOperations.instance.HUD : null;
    }
}

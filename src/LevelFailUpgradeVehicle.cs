/*
 * Handles a level-fail popup that offers a vehicle upgrade: yes leaves gameplay and opens vehicle
 * selection, and no only logs. DestroyPopUp removes the popup after a delay given in seconds.
 */
using UnityEngine;
using System.Collections;

public class LevelFailUpgradeVehicle : MonoBehaviour {

    public void YesButtonPressed()
    {
        Debug.LogError("YesButtonPressed");
        SingeltonBase<GameManager>.Instance.ChangeState(GameManager.GameState.GAMEPLAYEXIT);
        SingeltonBase<GameManager>.Instance.ChangeState(GameManager.GameState.VEHICLESELECTIONMENU);
    }

    public void NoButtonPressed()
    {
        Debug.LogError("NoButtonPressed");
    }

    public IEnumerator DestroyPopUp(float delay)
    {
        yield return new WaitForSeconds(delay);
        Destroy(this.gameObject);
    }
}

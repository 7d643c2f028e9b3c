using UnityEngine;

public class UnlockModesEventListner : MonoBehaviour
{
    // The locked mode the player asked for.
    public static Constants.GAME_MODE mode;
}

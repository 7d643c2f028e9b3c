using UnityEngine;

/// <summary>
/// The episode carousel: one lock an episode, shown while the episode has no unlocked level.
/// </summary>
public class CarouselEventListenerNew : MonoBehaviour
{
    public GameObject[] episodeLocks;

    void Start()
    {
        updateOverlay();
    }

    public void UnlockEpisdoe(int episodeNumber)
    {
        if (UserPrefs.unlockLevelsArrays[episodeNumber - 1] < 1)
        {
            UserPrefs.unlockLevelsArrays[episodeNumber - 1] = 1;
        }
        UserPrefs.Save();
    }

    public void updateOverlay()
    {
        for (int i = 0; i < episodeLocks.Length; i++)
        {
            episodeLocks[i].SetActive(UserPrefs.unlockLevelsArrays[i] == 0);
        }
    }
}

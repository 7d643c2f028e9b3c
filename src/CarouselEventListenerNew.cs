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

    public void UnlockEpisode(int episodeNumber)
    {
        if (UserPrefs.unlockLevelsArrays[episodeNumber - 1] < 1)
        {
            UserPrefs.unlockLevelsArrays[episodeNumber - 1] = 1;
        }
        UserPrefs.Save();
    }

    /// <summary>An episode item's press: an episode with an unlocked level becomes the current one.</summary>
    public void SelectEpisode(int episodeNumber)
    {
        if (UserPrefs.unlockLevelsArrays[episodeNumber - 1] > 0)
        {
            SingeltonBase<GameManager>.Instance.ChangeState(GameManager.SoundState.BUTTONCLICKSOUND);
            UserPrefs.currentEpisode = episodeNumber;
        }
    }

    public void updateOverlay()
    {
        for (int i = 0; i < episodeLocks.Length; i++)
        {
            episodeLocks[i].SetActive(UserPrefs.unlockLevelsArrays[i] == 0);
        }
    }
}

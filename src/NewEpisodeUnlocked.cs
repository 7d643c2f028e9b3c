/*
 * Shows the name of a newly unlocked episode. On confirm, it unlocks an episode on the carousel
 * menu and refreshes its overlay.
 */
using UnityEngine;

public class NewEpisodeUnlocked : MonoBehaviour {

    public UILabel lblEpisodeName;
    
    // Use this for initialization
    void Start () {
        // Only episodes 2 and 3 have names here; any other number leaves the label text unchanged.
        if (UserPrefs.unlockedEpisodeNumber == 2)
        {
            lblEpisodeName.text = "SPORT EPISODE";
        }
        else if (UserPrefs.unlockedEpisodeNumber == 3)
        {
            lblEpisodeName.text = "MUSCLE EPISODE";
        }
	}

    // Update is called once per frame
    void Update () {
	
	}

    public void LevelUnlockedOk()
    {
        // Font episode 1 unlocks episode 3, and 2 unlocks episode 2; 0 and any other value do
        // nothing. Both branches need an object tagged CarouselMenu that carries
        // CarouselEventListenerNew.
        if (UserPrefs.currentFontEpisode == 0)
        {
            
        }
        else if(UserPrefs.currentFontEpisode == 1)
        {
            GameObject.FindGameObjectWithTag("CarouselMenu").GetComponent<CarouselEventListenerNew>().UnlockEpisode(3);
            GameObject.FindGameObjectWithTag("CarouselMenu").GetComponent<CarouselEventListenerNew>().updateOverlay();
        }
        else if (UserPrefs.currentFontEpisode == 2)
        {
            GameObject.FindGameObjectWithTag("CarouselMenu").GetComponent<CarouselEventListenerNew>().UnlockEpisode(2);
           GameObject.FindGameObjectWithTag("CarouselMenu").GetComponent<CarouselEventListenerNew>().updateOverlay();
        }
    }
}

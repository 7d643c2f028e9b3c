/*
 * Runs a loading screen that survives the scene switch: it mutes sound, loads the current
 * episode's scene asynchronously after one second, then restores sound, enters gameplay and
 * destroys itself. Awake and OnDestroy pair up to turn music off for the load and back on
 * afterwards.
 */
using UnityEngine;
using System.Collections;

public class LoadingMenuEventListner : MonoBehaviour {
	
	public GameObject spinner;
	public GameObject tapToStart;
    public GameObject addMessage;
	private AsyncOperation async;
    void Awake()
    {
        UserPrefs.isloading = true;
        // isAudioDisabled records that music was on, so OnDestroy re-enables only music switched
        // off here.
        if (UserPrefs.isMusic)
        {
            UserPrefs.isMusic = false;
            UserPrefs.isAudioDisabled = true;

        }
    }
	void Start () {

        
		UserPrefs.isloading = true;
		SingeltonBase<GameManager>.Instance.ChangeState(GameManager.SoundState.MUTESOUND);
		// Keeps this object and its coroutines alive after the new scene replaces this one.
		DontDestroyOnLoad (gameObject);
		StartCoroutine ("LoadingScene");
        if (UserPrefs.isIgnoreAds)
        {
            addMessage.SetActive(false);
        }
    }

	void OnDestroy()
	{
		UserPrefs.isloading = false;
        if (UserPrefs.isAudioDisabled)
        {
            UserPrefs.isAudioDisabled = false;
            UserPrefs.isMusic = true;

        }
	}
	IEnumerator LoadingScene ()
	{
		yield return new WaitForSeconds(1);
		
		if (UserPrefs.currentEpisode == 1) 
		{
			// Episodes 1 to 3 map to their scenes; any other value leaves async null, and yielding
			// null only waits a frame.
			async = Application.LoadLevelAsync ("CrashOfCars_A");
		} 
		else if (UserPrefs.currentEpisode == 2) 
		{
			async = Application.LoadLevelAsync ("CrashOfCars_B_2");
		} 
		else if (UserPrefs.currentEpisode == 3) 
		{
			async = Application.LoadLevelAsync ("CrashOfCars_C_2");
		}

		
		yield return async;
		StartCoroutine("OnSceneLoaded"); 
	}


	IEnumerator OnSceneLoaded ()
	{
		yield return new WaitForSeconds(0);
		if (UserPrefs.isSound) {
						SingeltonBase<GameManager>.Instance.ChangeState (GameManager.SoundState.UNMUTESOUND);
		}
		SingeltonBase<GameManager>.Instance.ChangeState (GameManager.GameState.GAMEPLAY);
		yield return new WaitForSeconds(0.5f);
		// Destroying runs OnDestroy, which clears isloading and restores music.
		Destroy (gameObject);
	}
	
	public void OnTouchToStartPress ()
	{
        SingeltonBase<GameManager>.Instance.ChangeState(GameManager.GameState.GAMEPLAY);
		Destroy (gameObject);
	}
}

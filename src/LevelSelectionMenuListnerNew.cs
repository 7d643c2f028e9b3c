/*
 * Drives one level button on the level-select screen; the GameObject's name is parsed as the
 * button's level number. Start resets the shared clicked level, shows the lock or number through
 * RefreshStatus, and highlights the current episode's last played level with a repeating sprite
 * animation. OnClick compares the level with the episode's unlocked count to open the level or
 * raise one of two locked-level states.
 */
using UnityEngine;
using System.Collections;

public class LevelSelectionMenuListnerNew : MonoBehaviour {
	public GameObject stars;
	public GameObject lockImg;
	public GameObject selectImage;
	public static int CurrentLevelClicked;
	public GameObject levelNumber;
    public UISprite Btn;

	public GameObject[] Stars = new GameObject[3];

	void Start () 
	{
		// Static, so every button shares it; each button's Start puts it back to -1 until a click
		// stores a level.
		CurrentLevelClicked = -1;
		RefreshStatus ();
		if (UserPrefs.currentEpisode == 1) {
			if (UserPrefs.starsAgainstLevel [int.Parse (gameObject.name) - 1] >= 3) {
			}
		} else {
			if (UserPrefs.starsAgainstLevel1 [int.Parse (gameObject.name) - 1] == 3) {
			}
		}
		// Only the button matching the episode's last played level gets the highlight, and its
		// spark loop starts 2 seconds later.
		if (UserPrefs.LastLevelEp1 == int.Parse (gameObject.name) && UserPrefs.currentEpisode == 1) {
			selectImage.SetActive(true);
			Btn.enabled = false;
			Invoke ("StartSparksAnim",2);
		} else if(UserPrefs.LastLevelEp2 == int.Parse (gameObject.name) && UserPrefs.currentEpisode == 2) {
			selectImage.SetActive(true);
			Btn.enabled = false;
			Invoke ("StartSparksAnim",2);
		}
		else {
			Btn.enabled = false;
			selectImage.SetActive(false);
		}

	}

	void StartSparksAnim()
	{
		StartCoroutine (SparksAnim ());
	}

	IEnumerator BtnAnim()
	{
		Btn.enabled = true;
		// i runs 1 to 9, giving sprite names "01" to "09" at 0.08 s each, about 0.72 s, before the
		// sprite is hidden again.
		for (int i = 1; i < 10; i++) 
		{
			Btn.spriteName = "0"+i.ToString();
			yield return new WaitForSeconds(0.08f);
		}
		Btn.enabled = false;
		yield return null;
	}

	IEnumerator SparksAnim()
	{
		while(true)
		{
			StartCoroutine (BtnAnim ());
			yield return new WaitForSeconds(1f);
		}
	}
	
	public void RefreshStatus()
	{
		// The unlocked count is indexed by episode minus one; with 5 unlocked, buttons "1" to "5"
		// hide the lock.
		if (UserPrefs.unlockLevelsArrays [UserPrefs.currentEpisode - 1] >= int.Parse (gameObject.name)) {
			lockImg.SetActive (false);
			levelNumber.SetActive (true);
		}
		else
		{
			lockImg.SetActive (true);
		}
	}
	
	void Update () 
	{
		
	}
	
	void OnClick () 
	{
		if(gameObject.CompareTag("btnLevel"))
		{
			CurrentLevelClicked = int.Parse(gameObject.name);
			// With 5 unlocked, button 5 opens its level, button 6 (one past) raises
			// LOCKEDLEVELUNLOCK, and button 7 raises LEVELNOTUNLOCKED.
			if(UserPrefs.unlockLevelsArrays[UserPrefs.currentEpisode - 1] >= int.Parse(gameObject.name))
			{
				UserPrefs.currentLevel = int.Parse(gameObject.name);
				SingeltonBase<GAManager>.Instance.LogDesignEvent("LevelSelectionMenu:Level"+UserPrefs.currentLevel+":Selected");
				SingeltonBase<GameManager>.Instance.ChangeState(GameManager.SoundState.BUTTONCLICKSOUND);
				SingeltonBase<MenuManager>.Instance.SwitchNextMenu();
			  	
			}
			else if(CurrentLevelClicked -1 == UserPrefs.unlockLevelsArrays[UserPrefs.currentEpisode - 1])
			{
				SingeltonBase<GameManager>.Instance.ChangeState(GameManager.SoundState.BUTTONCLICKSOUND, GameManager.GameState.LOCKEDLEVELUNLOCK);
				
			}
			else
			{
				SingeltonBase<GameManager>.Instance.ChangeState(GameManager.SoundState.BUTTONCLICKSOUND, GameManager.GameState.LEVELNOTUNLOCKED);
			}
		}
	}
}

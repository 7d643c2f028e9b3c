/*
 * Controls the level-select screen. RefreshStatus shows the panel holding the highest unlocked
 * level from the first unlock entry, hides the unlock-all button at 20, and scrolls the drag panel
 * toward the current level. LeftPanel and RightPanel cycle through the panels with wrap-around and
 * slide the new one in.
 */
using UnityEngine;

public class LevelSelectionMenuManager : MonoBehaviour {
	public GameObject[] panels;
	public UILabel coinsLabel;
	int currentPanel;
	public UIScrollView dragPanel;
	int levelsPerPanel = 8;
	public GameObject unlockAllBtn;
    void Start()
    {
        RefreshStatus();
    }
	public void RefreshStatus ()
	{
        if (UserPrefs.unlockLevelsArrays[0] == 20)
        {
            unlockAllBtn.SetActive(false);
        }
		// Eight levels per panel: 8 unlocked gives (8-1)/8 = 0, the first panel, and 9 unlocked
		// gives 1, the second.
		currentPanel = (UserPrefs.unlockLevelsArrays [0] - 1) / levelsPerPanel;
		for (int i = 0; i < panels.Length; i++) {
			if (i == currentPanel) {
				panels [i].SetActive (true);
			} else {
				panels [i].SetActive (false);
			}
		}
		if (dragPanel) {
			// Each step is 210 units; level 10 moves by -(10-2)*210 = -1680, level 16 by
			// -(16-6)*210 = -2100, and levels up to 4 do not scroll.
			if(UserPrefs.currentLevel > 4 && UserPrefs.currentLevel < 16)
			{
				dragPanel.MoveRelative (new Vector3 (-(UserPrefs.currentLevel - 2) * 210, 0, 0));
			}
			else if(UserPrefs.currentLevel >= 16)
			{
				dragPanel.MoveRelative (new Vector3 (-(UserPrefs.currentLevel - 6) * 210, 0, 0));
			} 
		}
	} 
	
	void Update ()
	{
		
		// Rewritten every frame so coin changes show at once.
		coinsLabel.text = UserPrefs.totalCoins.ToString ();
	}
	
	public void Back ()
	{
		SingeltonBase<GameManager>.Instance.ChangeState(GameManager.SoundState.BUTTONCLICKSOUND);
		SingeltonBase<MenuManager>.Instance.SwitchPreviousMenu();
	}
	
	public void Shop ()
	{
		Resources.UnloadUnusedAssets ();
		SingeltonBase<GameManager>.Instance.ChangeState(GameManager.SoundState.BUTTONCLICKSOUND, GameManager.GameState.STORE);
	}
	
	public void UnlockAllLevels ()
	{
		SingeltonBase<GameManager>.Instance.ChangeState(GameManager.GameState.UNLOCKALLLEVELS);
	}
	
	public void LeftPanel(){
		if (panels [currentPanel].activeSelf) {
			panels [currentPanel].SetActive (false);
		}
		// Wraps from the first panel to the last.
		currentPanel = (currentPanel == 0) ? panels.Length - 1 : currentPanel - 1;
		panels [currentPanel].SetActive (true);
		// The position is zeroed first so MoveFrom animates from x = -700 back to 0; RightPanel
		// does the same from +700.
		panels [currentPanel].transform.localPosition = new Vector3(0, 0, 0);
		iTween.MoveFrom(panels[currentPanel], iTween.Hash("x", -700, "time", 1.3f, "isLocal", true, "easeType", iTween.EaseType.easeOutCubic));
	}
	
	public void RightPanel(){
		if (panels [currentPanel].activeSelf) {
			panels [currentPanel].SetActive (false);
		}
		currentPanel = (currentPanel == panels.Length - 1) ? 0 : currentPanel + 1;
		panels [currentPanel].SetActive (true);
		panels [currentPanel].transform.localPosition = new Vector3(0, 0, 0);
		iTween.MoveFrom(panels[currentPanel], iTween.Hash("x", 700, "time", 1.3f, "isLocal", true, "easeType", iTween.EaseType.easeOutCubic));
	}
}

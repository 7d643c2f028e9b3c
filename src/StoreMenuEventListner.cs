/*
 * Backs the store screen: Start writes fixed prices and coin amounts onto five package labels, and
 * the coins label follows UserPrefs.totalCoins every frame. BackBtn returns to whatever game state
 * was active before the store opened, then destroys the screen.
 */
using UnityEngine;

public class StoreMenuEventListner : MonoBehaviour {
	public CoinsDetail[] arrayOfCoins;
	public UILabel coinslbl;
    
	// Use this for initialization
	void Start () {
		coinslbl.text = UserPrefs.totalCoins.ToString();

        // Needs at least five CoinsDetail entries; index 4 is the largest package and 0 the
        // smallest. Only label text is set.
        arrayOfCoins[4].packageAmountlbl.GetComponent<UILabel>().text =  "$ 19.99";
        arrayOfCoins[4].PackageCoinslbl.GetComponent<UILabel>().text = "120,000";

        arrayOfCoins[3].packageAmountlbl.GetComponent<UILabel>().text = "$ 9.99";
        arrayOfCoins[3].PackageCoinslbl.GetComponent<UILabel>().text = "50,000";

        arrayOfCoins[2].packageAmountlbl.GetComponent<UILabel>().text = "$ 4.99";
        arrayOfCoins[2].PackageCoinslbl.GetComponent<UILabel>().text = "20,000";

        arrayOfCoins[1].packageAmountlbl.GetComponent<UILabel>().text = "$ 1.99"; 
        arrayOfCoins[1].PackageCoinslbl.GetComponent<UILabel>().text = "7,000";

        arrayOfCoins[0].packageAmountlbl.GetComponent<UILabel>().text = "$ 0.99";
        arrayOfCoins[0].PackageCoinslbl.GetComponent<UILabel>().text = "3,000";
	}
	void OnDestroy()
	{
	}
    
	public void BackBtn()
	{
        Debug.Log("Previous Game State : +" + SingeltonBase<GameManager>.Instance.GetPreviousGameState());
        // Uses GetPreviousGameState, so the store can be opened from the main menu or settings and
        // return to that screen.
        SingeltonBase<GameManager>.Instance.ChangeState(GameManager.SoundState.BUTTONCLICKSOUND, SingeltonBase<GameManager>.Instance.GetPreviousGameState());
		Destroy(gameObject);
		// Frees assets no longer referenced after leaving the store.
		Resources.UnloadUnusedAssets ();
	}
    
	public void coinsPackage1Pressed()
	{
	}
    
	public void coinsPackage2Pressed()
	{
	}
    
	public void coinsPackage3Pressed()
	{
	}
    
	public void bcoinsPackage4Pressed()
	{
	}
    
	public void coinsPackage5Pressed()
	{
	}

	// Update is called once per frame
	void Update ()
	{
		coinslbl.text =UserPrefs.totalCoins.ToString ();
	}
    
	public void updateCoions()
	{
		// Same refresh as Update, for callers that want it at once.
		coinslbl.text =UserPrefs.totalCoins.ToString ();
	}

	public void restore ()
	{
        SingeltonBase<GameManager>.Instance.Restore();
	}
    
	public void newRestoreButton()
	{
	}
}

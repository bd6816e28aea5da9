/*
 * Shows which of 15 level buttons are playable from the stored levelsUnlocked index, and sells an
 * unlock-all item. Start refreshes the locks and hides the unlock-all button once the index
 * reaches 14, the last level. A successful purchase writes 14, hides that button and refreshes
 * again.
 */
using UnityEngine;

public class levelSelectionHandler : MonoBehaviour,IGSSInAppPurchases {

	public GameObject levels;
	
	public soundManagerGamePlay soundManager;

	public GameObject unlockAll;
	private string unlockAllLevels = "com.pelderix.police.automechanic.repair.workshop.unlockalllevels";

	// Use this for initialization
	void Start () {
		unlockLevels ();
		if (PlayerPrefs.GetInt (MyPlayerPrefs.levelsUnlocked, 0) >= 14)
		{
			unlockAll.SetActive (false);
		}
	}

	public void unlockLevels()
	{
		// Levels are children 0 to 14 of levels; a level is open when its index is at most the
		// stored value, e.g. stored 2 opens levels 0, 1 and 2.
		for (int i =0; i < 15; i++)
		{
			if(i <= PlayerPrefs.GetInt(MyPlayerPrefs.levelsUnlocked, 0))
			{
				// Child 1 is the lock image; open levels also hide child 2.
				levels.transform.GetChild(i).GetChild(1).gameObject.SetActive(false);
				levels.transform.GetChild(i).GetChild(2).gameObject.SetActive(false);
			}
			else
			{
				levels.transform.GetChild(i).GetChild(1).gameObject.SetActive(true);  //enable lock image
			}
		}
	}

	public void unloackAllUp()
	{
		soundManager.playButtonClickedSound ();
		string id = unlockAllLevels;
		Debug.Log("Going to Purchase "+id);
		PELDERIXInAppPurchases.PurchaseItem(id, this);
	}
	
	public void backButtonPressed()
	{
		soundManager.playButtonClickedSound ();
		// Shows ad 1 before returning to the main menu scene.
		ConsoliPELDERIXUtills.showAd (1);
		Application.LoadLevel("MainMenu");
	}

	public void PurchaseSuccessful(string id)
	{
		if (id.Equals (unlockAllLevels))
		{
			PlayerPrefs.SetInt (MyPlayerPrefs.levelsUnlocked, 14);
			unlockAll.SetActive (false);
			unlockLevels ();
			ConsoliAds.Instance.LogScreen
			(
				ConsoliAds.Instance.productName + " => Store => Unlock All Levels Purchased"
			);
			Debug.Log ("Unlock All Levels Purchased");
		}
	}
	public void PurchaseCanceled(string id)
	{
		
	}
}

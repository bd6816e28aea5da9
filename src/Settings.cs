/*
 * Drives the settings dialogue and its two purchases. Each purchase button passes a product id to
 * PELDERIXInAppPurchases.PurchaseItem with this object as the callback, and PurchaseSuccessful
 * later hides the matching button and records the unlock. Awake hides a button up front when a
 * stored flag or ConsoliPELDERIXUtills.areAdsRemoved shows it is already bought. The sliders
 * forward their values to soundManagerGamePlay, and the close button plays an exit animation
 * before turning the dialogue off 1.5 seconds later.
 */
using UnityEngine;
using UnityEngine.UI;

public class Settings : MonoBehaviour,IGSSInAppPurchases
{
    public GameObject settingsDialogue;
    public Slider musicSlider;
	public Slider soundSlider;
	public soundManagerGamePlay soundManager;
	public GameObject removeAdsButton;
	public GameObject doubleTimeButton;

	/// <summary>
	/// Purchase callbacks are matched against these ids by string equality, so each must equal the
	/// id that was passed to PurchaseItem.
	/// </summary>
	private string removeAds = "com.pelderix.police.automechanic.repair.workshop.removeads";
	private string doubleTime = "com.pelderix.police.automechanic.repair.workshop.doubletime";
	// Use this for initialization
	private void Awake()
	{
		// Runs in Awake so an already bought item's button is hidden before the first frame; 1 is
		// the value PurchaseSuccessful writes.
		if (PlayerPrefs.GetInt(MyPlayerPrefs.doubleTime, 0) == 1)
		{
			doubleTimeButton.SetActive(false);
		}
		if (ConsoliPELDERIXUtills.areAdsRemoved())
		{
			removeAdsButton.SetActive (false);
		}
	}

	void Start ()
	{	
	}

	public void removeAdsUp()
	{
		soundManager.playButtonClickedSound ();
		string id = removeAds;
		Debug.Log("Going to Purchase "+id);
		PELDERIXInAppPurchases.PurchaseItem(id, this);
	}
	public void doubleTimeUp()
	{
		soundManager.playButtonClickedSound ();
		string id = doubleTime;
		Debug.Log("Going to Purchase "+id);
		PELDERIXInAppPurchases.PurchaseItem(id, this);
	}

	/// <summary>
	/// Called back by the purchase code; an id that matches neither field is ignored.
	/// </summary>
	public void PurchaseSuccessful(string id)
	{
		if (id.Equals (removeAds))
		{
			removeAdsButton.SetActive(false);
			ConsoliPELDERIXUtills.removeAds ();

			ConsoliAds.Instance.LogScreen
			(
				ConsoliAds.Instance.productName + " => Store => Remove Ads Purchased"
			);
			Debug.Log ("Remove Ads Purchased");
		}
		else if (id.Equals (doubleTime))
		{
			// Persisting 1 here is what makes Awake hide this button on later loads.
			PlayerPrefs.SetInt(MyPlayerPrefs.doubleTime, 1);
			doubleTimeButton.SetActive(false);
			ConsoliAds.Instance.LogScreen
			(
				ConsoliAds.Instance.productName + " => Store => No Reload Purchased"
				);
			Debug.Log ("No Reload Purchased");
		}
	}
	
	
	public void PurchaseCanceled(string id)
	{
		
	}

    public void CrossButtonClicked()
    {
		soundManager.playButtonClickedSound ();
		soundManager.dialogueBoxSound ();
        settingsDialogue.GetComponent<Animation>().Play("settingGoneAnim");
		// The delay gives the animation time to play before the dialogue is switched off; Invoke
		// finds the method by name, so renaming HideSettingDialogue breaks it.
		Invoke ("HideSettingDialogue", 1.5f);
    }
	public void HideSettingDialogue()
	{
		settingsDialogue.SetActive(false);
	}
	public void RateUsClicked()
	{
		soundManager.playButtonClickedSound ();
		// Stores a RateUs flag of 1 before the store page is opened.
		PlayerPrefs.SetInt ("RateUs", 1);
		Application.OpenURL (ConsoliAds.Instance.RateUsURL());
	}
    public void MusicSliderValueChanged()
    {
		soundManager.musicValueChanged (musicSlider.value);      
    }
    public void SoundSliderValueChanged()
    {
		soundManager.soundValueChanged (soundSlider.value);     
    }
}

/*
 * Shows a rating dialogue on every third Start until the player picks rate or never, keeping the
 * counts in PlayerPrefs. Each button plays a closing animation and hides the dialogue 1.5 s later.
 */
using UnityEngine;
using UnityEngine.UI;

public class RateUsHandler : MonoBehaviour 
{
	public GameObject RateUsDialogue;
	public GameObject rateNowButton;
	public GameObject laterButton;
	public GameObject neverButton;
	
	public soundManagerGamePlay soundManager;
	
	void Start()
	{
		if(PlayerPrefs.GetInt("RateUs",0) == 0)
		{
			// RateIt starts at 1 and goes up on each Start while RateUs is 0, so the dialogue
			// shows when the stored value is 3, 6, 9 and so on.
			if(PlayerPrefs.GetInt("RateIt",1) % 3 ==0)
			{
				soundManager.dialogueBoxSound();
				RateUsDialogue.SetActive (true);
			}
			PlayerPrefs.SetInt("RateIt", PlayerPrefs.GetInt("RateIt",1)+1);
		}
	}
	
	public void RateUsClicked()
	{
		soundManager.playButtonClickedSound();
		soundManager.dialogueBoxSound();
		RateUsDialogue.GetComponent<Animation>().Play("rateUsDownAnim");
		rateNowButton.SetActive(false);
		PlayerPrefs.SetInt("RateUs", 1);
		// Hiding is scheduled only if the dialogue is active; the URL opens either way.
		if(RateUsDialogue.activeSelf)
		{
			Invoke("disappearDialogue", 1.5f);
		}
		Application.OpenURL(ConsoliAds.Instance.RateUsURL());
	}
	
	public void NotNowClicked()
	{
		soundManager.playButtonClickedSound();
		soundManager.dialogueBoxSound();
		RateUsDialogue.GetComponent<Animation>().Play("rateUsDownAnim");
		// Later leaves RateUs at 0, so the prompt can come back three Starts later.
		laterButton.SetActive(false);
		Invoke("disappearDialogue", 1.5f);
	}
	
	public void NeverClicked()
	{
		soundManager.playButtonClickedSound();
		soundManager.dialogueBoxSound ();
		RateUsDialogue.GetComponent<Animation>().Play("rateUsDownAnim");
		neverButton.SetActive(false);
		Invoke("disappearDialogue", 1.5f);
		PlayerPrefs.SetInt("RateUs", 1);
	}
	
	public void disappearDialogue()
	{
		RateUsDialogue.SetActive(false);
	}
}

/*
 * Sits on a level button. startIt loads GamePlay only if levelNo is within the stored unlocked
 * index. watchVideoButtonClicked records the level, marks it as a video level and shows ad 4. When
 * rewardedVideoCompleted is called, a coroutine waits 0.5 seconds, shows a loading object and
 * loads GamePlay.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class startLevel : MonoBehaviour {

	public int levelNo;
	public GameObject levelSelectionScreen;
	public soundManagerGamePlay soundManager;
	public GameObject loading;
	public GameObject testing;
	public bool once;

	void OnEnable()
	{
		// Each enabled button overwrites this assignment, so the last one enabled is the
		// registered callback.
		ConsoliAds.Instance.callbackIF = this;
	}
	
	public void startIt()
	{
		soundManager.playButtonClickedSound ();
		if (levelNo <= PlayerPrefs.GetInt (MyPlayerPrefs.levelsUnlocked, 0)) {
			MyGameConstants.isWatchVideoLevel = false;
			soundManager.StopSelectionScreenMusic ();
			loading.SetActive (true);
			MyGameConstants.currentLevel = levelNo;
			Application.LoadLevel ("GamePlay");
		}
	}

	public void watchVideoButtonClicked()
	{
		// currentLevel is set before the ad is shown, so GamePlay can read it after the reward.
		MyGameConstants.currentLevel = levelNo;
		MyGameConstants.isWatchVideoLevel = true;
		soundManager.playButtonClickedSound();
		ConsoliPELDERIXUtills.showAd (4);
	}

	IEnumerator loadingScreenCR()
	{
		yield return new WaitForSeconds(0.5f);
		
		// Replaces the inspector value with the root transform's child at index 5, which must
		// exist.
		loading = transform.root.GetChild (5).gameObject;
		loading.SetActive (true);
		Application.LoadLevel ("GamePlay");
	}

	public void rewardedVideoCompleted()
	{
		StartCoroutine ("loadingScreenCR");
	}
}

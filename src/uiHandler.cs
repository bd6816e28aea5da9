/*
 * Drives the in-level UI of a timed car-repair level: dialogues, on-screen controls, checklist
 * ticks, the hint bar and the countdown bar. Start shows a loading screen, and a coroutine then
 * schedules the objective dialogue. Its OK button restores time, starts the timer and shows the
 * controls. Update drains the timer bar and opens the fail dialogue at zero. The islevelFailed and
 * islevelComplete flags stop a fail and a completion from both showing their dialogues. Pausing
 * sets Time.timeScale near zero, which stretches every scaled wait, so resuming runs a countdown
 * and then restores normal time.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class uiHandler : MonoBehaviour {

	public GameObject ObjectiveDialogue;
	public GameObject PauseDialogue;
	public GameObject SettingsDialog;

	public GameObject levelFailDialogue;
	public GameObject levelCompleteDialogue;

	public GameObject controlsSelection;
	/// <summary>
	/// Indexed by position: showControls and pauseControls toggle entries 0–2, and HealthPackButton
	/// needs entry 14, so at least fifteen entries are required.
	/// </summary>
	public GameObject[] controls;
	
	public GameObject resumeTextParent;
	public GameObject[] resumeText;

	public GameObject loading; //toggles loading screen

	public bool objectiveDialogueShown;
	public Text objText;
	public Text obj2Text;

	public GameObject[] checklist;
	public GameObject[] tick;

	public bool buttonPressed;

	public LevelHandler levelHandlerScript;

	public GameObject objDialogueToShowLater;
	public soundManagerGamePlay soundHandler;

	public GameObject storeDialogue;

	public bool startTimer;
	public Image timerBar;
	public float decreaseAmount;
	public bool islevelFailed;
	public bool islevelComplete;

	public GameObject hintBar;
	public Text alertText;

	private float increaseAmount;

	private int currentLevel;
	private int currentText;

	/// <summary>
	/// One task list per level, indexed by currentLevel (0–14). The literal token "newLine" is
	/// replaced with a line break when the list is first displayed.
	/// </summary>
	private string[] levelTexts = 
	{
		" -> Wheel Repair newLine -> Painting",
		" -> Denting newLine -> Painting",
		" -> Engine Repair newLine -> Light Repair newLine -> Clear WindScreen",
		" -> Denting newLine -> Clear WindScreen newLine -> Painting newLine -> Car Wash",
		" -> Stickering newLine -> Light Repair newLine -> Engine Repair newLine -> Test Drive",
		" -> Denting newLine -> Painting  newLine -> Clear WindScreen newLine -> Stickering newLine -> Wheel Repair",
		" -> Engine Repair newLine -> Wheel Repair newLine -> Painting  newLine -> Light Repair newLine -> Car Wash newLine -> Test Drive",
		" -> Wheel Repair newLine -> Denting newLine -> Engine Repair  newLine -> Painting newLine -> Car Wash newLine -> Test Drive",
		" -> Clear WindScreen newLine -> Light Repair newLine -> Painting newLine -> Light Repair newLine -> Wheel Repair newLine -> Stickering newLine -> Test Drive",
		" -> Light Repair newLine -> Denting newLine -> Engine Repair newLine-> Painting  newLine -> Light Repair newLine -> Wheel Repair newLine -> Stickering",
		" -> Stickering newLine -> Wheel Repair newLine -> Light Repair newLine -> Clear WindScreen newLine -> Wheel Repair newLine -> -Car Wash newLine -> Test Drive",
		" -> Wheel Repair newLine -> Denting newLine -> Painting  newLine -> Engine Repair newLine -> Light Repair newLine -> Light Repair newLine -> Car Wash",
		" -> Stickering newLine -> Light Repair  newLine -> Engine Repair newLine -> Wheel Repair newLine -> Clear WindScreen newLine -> Light Repair newLine -> Car Wash newLine -> Test Drive",
		" -> Engine Repair newLine -> Wheel Repair newLine -> Light Repair  newLine -> Light Repair newLine -> Denting newLine -> Painting  newLine -> Stickering newLine -> Car Wash newLine -> Test Drive",
		" -> Denting newLine -> Painting  newLine -> Engine Repair newLine -> Clear WindScreen newLine -> Light Repair newLine -> Light Repair newLine -> Wheel Repair newLine -> Stickering newLine -> Car Wash newLine -> Test Drive"
	};

	/// <summary>
	/// A random entry is picked once in Start as the flavour line for the objective dialogue.
	/// </summary>
	private string[] levelObjectives = 
	{
		"Time to fix the police car! Let's do it.",
		"An officer needs a quick fix of his car. Go for it. ",
		"Let's fix the car and do some paint job.",
		"Another Police Officer! Let's fix the car.",
		"A Car needs a fix! Let's go for it"
	};
	void Awake ()
	{
		currentLevel = MyGameConstants.currentLevel;
		// When this pref is 1, the inspector value is overridden. From a full bar of 1.0, 0.0007
		// per second of scaled time takes about 1429 seconds to run out.
		if (PlayerPrefs.GetInt (MyPlayerPrefs.doubleTime, 0) == 1) {
			decreaseAmount = 0.0007f;
		}
	}
	
	// Use this for initialization
	void Start ()
	{
		currentText = Random.Range(0, levelObjectives.Length);
		ConsoliPELDERIXUtills.hideBanner ();
		timerBar.fillAmount = 1.0f;
		increaseAmount = 0.008f;
		// Resets the time scale here because a pause can leave it near zero before a scene reload.
		Time.timeScale = 1.0f;
		showLoading ();
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (startTimer)
		{
			// Checking before subtracting means the frame that crosses zero only drains the bar;
			// the fail dialogue fires on the next frame, once startTimer is cleared.
			if (timerBar.fillAmount <= 0f)
			{
				startTimer = false;
				MyGameConstants.toolInHand = 0;
				showLevelFailDialogue ();
			}
			else
			{
				// Uses scaled deltaTime, so while paused at a time scale of 0.00001 the bar barely
				// moves.
				timerBar.fillAmount -= decreaseAmount * Time.deltaTime;
			}
		}
	}
	public void showAlertBar(string text)
	{
		alertText.text = text;
		hintBar.SetActive (true);
		// Invoke runs on scaled time, so a pause delays the hide.
		Invoke("hideBar",4.0f);
	}
	private void hideBar()
	{
		hintBar.SetActive (false);
	}
	public void showTick(int index)
	{
		tick [index].SetActive (true);
	}
	public void showCheckBox(int index)
	{
		// Activates the first index entries; an index of 0 activates none.
		for(int i = 0; i < index; i++)
		{
			checklist[i].SetActive(true);
		}
	}
	
	public void showLoading()
	{
		loading.SetActive (true);
		StartCoroutine ("loadingImage");
	}
	IEnumerator loadingImage()
	{
		yield return new WaitForSeconds(2f);
		loading.SetActive (false);
		// The objective appears 1.5 scaled seconds after loading hides, 3.5 seconds after Start in
		// total.
		Invoke("showObjective",1.5f);		
	}
	
	public void showControls()
	{
		// Every control is enabled first, and each branch then hides the ones its mode does not
		// use.
		for (int i = 0; i <  controls.Length; i++)
		{
			controls[i].SetActive(true);
		}
		if (levelHandlerScript.isWashingModeOn && levelHandlerScript.inCar)
		{
			if (!levelHandlerScript.myPlayer.GetComponent<PlayerControl> ().carWashMode && levelHandlerScript.inCar)
			{
				controls[1].SetActive(false);
				controls[2].SetActive(false);
			}
			else
			{
				controls[0].SetActive(false);
				controls[1].SetActive(false);
			}
		}
		else if (levelHandlerScript.ISDriveModeOn && levelHandlerScript.inCar)		
		{
			controls[1].SetActive(false);
			controls[2].SetActive(false);
		}
		else if (levelHandlerScript.repairingModeOn)
		{
			controls[0].SetActive(false);
		}
		else
		{
			controls[0].SetActive(false);
			controls[2].SetActive(false);
		}
		
	}
	public void pauseControls()
	{
		controls [2].SetActive (true);
		controls[0].SetActive(false);
	}
	public void hideControls()
	{
		for (int i = 0; i < controls.Length; i++)
		{
			controls[i].SetActive(false);
		}
	}
	public void SkipButtonClicked()
	{
		soundHandler.playButtonClickedSound ();
	}
	
	public void showObjective()
	{
		if(!objectiveDialogueShown)
		{
			objectiveDialogueShown = true;
			hideControls ();
			soundHandler.dialogueBoxSound();
			// Rewrites the stored entry in place; the objectiveDialogueShown guard keeps this to a
			// single run per scene.
			levelTexts[currentLevel] = levelTexts [currentLevel].Replace("newLine", "\n");
			objText.text = levelObjectives[currentText];
			obj2Text.text = levelTexts[currentLevel];
			ObjectiveDialogue.SetActive (true);
		}
	}
	
	IEnumerator timeScale()
	{
		yield return new WaitForSeconds(1.5f);
		if(!buttonPressed)
		{
			// A near-zero scale rather than zero keeps scaled waits finite.
			Time.timeScale = 0.00001f;
		}
		else
		{
			buttonPressed = false;
		}
	}
	public void showPauseDialogue()
	{
		objDialogueToShowLater.SetActive (false);
		startTimer = false;
		soundHandler.playButtonClickedSound ();
		soundHandler.playGp (false);	
		hideControls ();
		PauseDialogue.SetActive (true);
		ConsoliPELDERIXUtills.showAd (3);
		// Set last, so the sounds and ad call above run first; from here every scaled wait and
		// Invoke is slowed 100,000 times until a resume, restart or home.
		Time.timeScale = 0.00001f;
	}

	public void obj2DialogueButtonDown()
	{
		objDialogueToShowLater.SetActive (true);
	}
	public void obj2DialogueButtonUp()
	{
		objDialogueToShowLater.SetActive (false);
	}
	
	public void showLevelCompleteDialogue()
	{
		objDialogueToShowLater.SetActive (false);
		// Skipped if the level has already failed; the ad is still scheduled below either way.
		if (!islevelFailed) {
			islevelComplete = true;
			startTimer = false;
			
			soundHandler.playGp (false);
			soundHandler.playLevelComplete ();
			hideControls ();
			levelCompleteDialogue.SetActive (true);
		}
		Invoke ("DisplayADAndLogEventLevelComplete", 1.0f);
	}

	void DisplayADAndLogEventLevelComplete()
	{
		ConsoliPELDERIXUtills.showAd (2);
	}
	
	public void showLevelFailDialogue()
	{
		objDialogueToShowLater.SetActive (false);
		// Skipped if the level is already complete; unlike completion, the ad is scheduled only
		// inside this branch.
		if (!islevelComplete) {
			islevelFailed = true;
			soundHandler.playGp (false);
			soundHandler.playLevelFail ();
			hideControls ();
			levelFailDialogue.SetActive (true);
			Invoke ("DisplayADAndLogEventLevelFail", 1.0f);
		}
	}

	void DisplayADAndLogEventLevelFail()
	{
		ConsoliPELDERIXUtills.showAd (2);
	}
	
	public void okButtonClicked()
	{
		soundHandler.playButtonClickedSound ();
		soundHandler.dialogueBoxSound();
		soundHandler.playGp (true);
		buttonPressed = true;
		// Time is restored before starting hideIt so its 1.5-second wait runs in normal time.
		Time.timeScale = 1.0f;
		ObjectiveDialogue.transform.GetChild (1).GetComponent<Animation> ().Play ("DailogueGoingDown");
		StartCoroutine ("hideIt");
		startTimer = true;
		showControls ();
	}
	
	IEnumerator hideIt()
	{
		yield return new WaitForSeconds(1.5f);
		ObjectiveDialogue.SetActive (false);	
	}
	
	public void SettingsButtonClicked()
	{
		soundHandler.playButtonClickedSound ();
		SettingsDialog.SetActive (true);
	}
	
	public void resumeButtonClicked()
	{
		soundHandler.playButtonClickedSound ();
		buttonPressed = true;
		PauseDialogue.SetActive (false);
		resumeTextParent.SetActive (true);
		StartCoroutine(afterResume());
	}
	IEnumerator afterResume()
	{
		int i = 0;
		while(i < resumeText.Length)
		{
			resumeText[i].GetComponent<Text>().enabled = true;
			// Time.timeScale is still near zero here, so 0.00001 scaled seconds lasts about one
			// real second, and each resume text shows for roughly a second.
			yield return new WaitForSeconds(0.00001f);
			resumeText[i].GetComponent<Text>().enabled = false;
			i++;					
		}
		resumeTextParent.SetActive (false);
		showControls ();
		// Time is restored only after the countdown, so the timer and gameplay stay frozen until
		// the last text.
		Time.timeScale = 1.0f;	
		startTimer = true;
		soundHandler.playGp (true);
	}
	
	public void restartButtonClicked()
	{
		soundHandler.playButtonClickedSound ();
		buttonPressed = true;
		Time.timeScale = 1.0f;
		Application.LoadLevel ("GamePlay");
	}

	public void homeButtonClicked()
	{
		soundHandler.playButtonClickedSound ();
		buttonPressed = true;
		Time.timeScale = 1.0f;
		Application.LoadLevel ("MainMenu");
		ConsoliPELDERIXUtills.showAd (1);
	}
	
	public void nextButtonClicked()
	{
		if (MyGameConstants.isWatchVideoLevel)
		{
			homeButtonClicked();
			return;
		}
		buttonPressed = true;
		soundHandler.playButtonClickedSound ();
		// Caps the next level at 14, the last index of levelTexts. The next index comes from the
		// level handler's own currentLevel, not the static value.
		if (MyGameConstants.currentLevel < 14)
		{
			MyGameConstants.currentLevel = levelHandlerScript.currentLevel + 1;
		}
		Application.LoadLevel ("GamePlay");
	}

	public void storeButtonUp()
	{
		soundHandler.playButtonClickedSound ();
		soundHandler.dialogueBoxSound();
		storeDialogue.SetActive (true);
	}
	public void crossClicked2()
	{
		soundHandler.playButtonClickedSound ();
		soundHandler.dialogueBoxSound();
		storeDialogue.GetComponent<Animation> ().Play ("storeDialogueGone");
		// The delay lets the closing animation play before the dialogue is deactivated.
		Invoke ("hideStoreDialogue", 1.5f);

	}
	public void hideStoreDialogue()
	{
		storeDialogue.SetActive (false);
	}
	public void HealthPackButton(bool val)
	{
		// The animation plays while the button is usable and stops when it is disabled.
		controls [14].GetComponent<Button> ().interactable=val;
		if (val) {
			controls [14].GetComponent<Animation> ().Play ();
		} else {
			controls [14].GetComponent<Animation> ().Stop ();
		}
	}
}

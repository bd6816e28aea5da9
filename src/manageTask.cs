/*
 * Trigger at the car's repair point. In drive or washing mode it allows the test drive. Otherwise
 * it compares MyGameConstants.toolInHand with MyGameConstants.currentTask: a match starts the
 * repair and disables the trigger, and anything else shows a hint for 4 seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class manageTask : MonoBehaviour {

	public LevelHandler levelHandlerScript;
	public PlayerControl playerController;
	public int toolInHand;
	public int currentTask;
	public GameObject hintBar;
	public Text alertText;
	public GameObject pointShelf;

	void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.tag.Equals ("MyPlayer"))
		{
			if (levelHandlerScript.ISDriveModeOn || levelHandlerScript.isWashingModeOn)
			{
				levelHandlerScript.AllowTestDrive ();
				pointShelf.SetActive(false);
			}
			else
			{
				toolInHand = MyGameConstants.toolInHand;
				currentTask = MyGameConstants.currentTask;
				
				// 0 means no tool is held; toolHandler writes 1 to 6 and 8.
				if (toolInHand == 0)
				{
					alertText.text = "Please bring some tool from the shelf.";
					hintBar.SetActive(true);
					Invoke ("hideBar", 4.0f);
				}
				else if (toolInHand == currentTask)
				{
					playerController.hideJoyStick ();
					// rePosition is set before rePositionToRepair is called.
					levelHandlerScript.rePosition = true;
					levelHandlerScript.rePositionToRepair ();
					playerController.goInRepairingMode ();
					gameObject.SetActive (false);
				}
				else
				{
					alertText.text = "That's a wrong tool. Bring the right one.";
					hintBar.SetActive(true);
					Invoke ("hideBar", 4.0f);
				}
			}
		}
	}
	private void hideBar()
	{
		hintBar.SetActive (false);
	}
}

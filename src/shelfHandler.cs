/*
 * Tool shelf trigger. While MyPlayer is inside and neither drive nor washing mode is on, all tools
 * are shown and the shelf marker is hidden, and leaving reverses this. In drive or washing mode,
 * entering shows a hint for 4 seconds instead.
 */
using UnityEngine;
using UnityEngine.UI;

public class shelfHandler : MonoBehaviour {

	public GameObject[] tools;
	public GameObject pointShelf;
	public LevelHandler levelHandlerScript;
	public GameObject hintBar;
	public Text alertText;
	
	void OnTriggerEnter(Collider other)
	{
		if(other.gameObject.tag.Equals("MyPlayer"))
		{
			if(!levelHandlerScript.ISDriveModeOn && !levelHandlerScript.isWashingModeOn)
			{
				// pointShelf is toggled inside the loop, so with an empty tools array it is left
				// as it is.
				for(int i = 0; i < tools.Length; i++)
				{
					tools[i].SetActive(true);
					pointShelf.SetActive(false);
				}
			}
			else
			{
				alertText.text = "You don't need a tool to drive the car.";
				hintBar.SetActive(true);
				Invoke ("hideBar", 4.0f);
			}
		}
	}

	void OnTriggerExit(Collider other)
	{
		if (other.gameObject.tag.Equals ("MyPlayer"))
		{
			if (!levelHandlerScript.ISDriveModeOn && !levelHandlerScript.isWashingModeOn)
			{
				for (int i = 0; i < tools.Length; i++)
				{
					tools[i].SetActive(false);
					pointShelf.SetActive(true);
				}
			}
		}
	}
	private void hideBar()
	{
		hintBar.SetActive (false);
	}
}

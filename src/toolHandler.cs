/*
 * Tool picking buttons. Each show method plays a click, sets PickUp on the player's animator and
 * writes the tool's number to MyGameConstants.toolInHand. It then hides every tool and shows one.
 * manageTask compares this number with the current task.
 */
using UnityEngine;

public class toolHandler : MonoBehaviour {

	public GameObject[] tools;
	public GameObject player;
	public soundManagerGamePlay soundHandler;
	
	public void hideAllTools()
	{
		for(int i = 0; i < tools.Length; i++)
		{
			tools[i].SetActive(false);
		}
	}
	public void playAnim()
	{
		player.GetComponent<Animator>().SetBool("PickUp", true);
	}

	/// <summary>
	/// Array slots 0 to 6 map to numbers 1 to 6 and then 8, so tools needs at least 7 entries.
	/// </summary>
	public void showWheelTool()
	{
		soundHandler.playButtonClickedSound ();
		playAnim ();
		MyGameConstants.toolInHand = 1;	
		hideAllTools();
		tools[0].SetActive(true);
	}
	public void showPaintTool()
	{
		soundHandler.playButtonClickedSound ();
		playAnim ();
		MyGameConstants.toolInHand = 2;
		hideAllTools();
		tools[1].SetActive(true);
	}
	public void showDentingTool()
	{
		soundHandler.playButtonClickedSound ();
		playAnim ();
		MyGameConstants.toolInHand = 3;
		hideAllTools();
		tools[2].SetActive(true);
	}
	public void showStickeringTool()
	{
		soundHandler.playButtonClickedSound ();
		playAnim ();
		MyGameConstants.toolInHand = 4;
		hideAllTools();
		tools[3].SetActive(true);
	}
	public void showEngineTool()
	{
		soundHandler.playButtonClickedSound ();
		playAnim ();
		MyGameConstants.toolInHand = 5;
		hideAllTools();
		tools[4].SetActive(true);
	}
	public void showLightTool()
	{
		soundHandler.playButtonClickedSound ();
		playAnim ();
		MyGameConstants.toolInHand = 6;
		hideAllTools();
		tools[5].SetActive(true);
	}
	public void showWindCleaningTool()
	{
		soundHandler.playButtonClickedSound ();
		playAnim ();
		// Number 8 here, not 7; the task value for this tool must match it.
		MyGameConstants.toolInHand = 8;
		hideAllTools();
		tools[6].SetActive(true);
	}
}

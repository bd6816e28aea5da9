/*
 * Toggles which of two hand objects is active, and pickUp clears the PickUp animator flag that
 * toolHandler.playAnim sets.
 */
using UnityEngine;

public class switchHands : MonoBehaviour {

	public GameObject rightHand;
	public GameObject leftHand;
	
	public void switchToLeft()
	{
		rightHand.SetActive (false);
		leftHand.SetActive (true);
	}
	public void switchToRight()
	{
		rightHand.SetActive (true);
		leftHand.SetActive (false);
	}
	public void pickUp()
	{
		GetComponent<Animator>().SetBool ("PickUp", false);
	}
}

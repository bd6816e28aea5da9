/*
 * One-shot trigger: when a Player-tagged collider enters, it pauses controls, starts repairing
 * mode, freezes the car and deactivates itself.
 */
using UnityEngine;

public class carWashHandler : MonoBehaviour {

	public PlayerControl playeController;
	public RCC_CarControllerV3 car;
	public uiHandler uihandlerScript;
	
	void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.tag.Equals ("Player"))
		{
			uihandlerScript.pauseControls();
			playeController.goInRepairingMode ();
			// The Rigidbody is expected two parents above the collider.
			other.transform.parent.parent.GetComponent<Rigidbody> ().isKinematic = true;
			car.canControl = false;
			gameObject.SetActive(false);
		}
	}

}

/*
 * Exposes two parameterless methods that switch LevelHandler.pickingUp on and off.
 */
using UnityEngine;

public class pickUpAnimHandler : MonoBehaviour {

	public LevelHandler levelHandlerScript;

	public void allowToPick()
	{
		levelHandlerScript.pickingUp = true;
	}
	public void disAllowToPick()
	{
		levelHandlerScript.pickingUp = false;
	}
}

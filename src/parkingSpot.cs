/*
 * When a Player-tagged collider enters, reports the task complete at once and, half a second
 * later, freezes the car, disables control and deactivates the spot.
 */
using UnityEngine;
using System.Collections;

public class parkingSpot : MonoBehaviour {

	public LevelHandler levelHandlerScript;
	public RCC_CarControllerV3 car;
	void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.tag.Equals ("Player"))
		{
			StartCoroutine(stopTheCar(other));
			levelHandlerScript.taskCompleted();
		}
	}
	IEnumerator stopTheCar(Collider other)
	{
		// Freezing waits 0.5 seconds; the collider's grandparent must carry a Rigidbody.
		yield return new WaitForSeconds(0.5f);

		other.transform.parent.parent.GetComponent<Rigidbody> ().isKinematic = true;
		car.canControl = false;
		gameObject.SetActive(false);
	}
}

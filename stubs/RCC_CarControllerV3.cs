// Stand-in for the Realistic Car Controller asset: it only holds whether the player may drive the car;
// where the car goes is told to host/ with its `enter` and `exit` commands.
public class RCC_CarControllerV3 : UnityEngine.MonoBehaviour
{
	public bool canControl = true;
}

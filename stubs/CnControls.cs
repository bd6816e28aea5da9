// Stand-in for the CnControls joystick asset, as this game's author changed it: host/'s `stick` command drags it.
namespace CnControls
{
	public class SimpleJoystick : UnityEngine.MonoBehaviour
	{
		public bool joystickUp = true;
		public float horizontalJoyStick_Movement;
		public float verticalJoyStick_Movement;

		public void OnPointerUp()
		{
			horizontalJoyStick_Movement = 0;
			verticalJoyStick_Movement = 0;
			joystickUp = true;
		}
	}
}

/// <summary>
/// Static values that outlast scene loads: the chosen level, the current task code and the tool in
/// hand.
/// </summary>
public class MyGameConstants
{
	public static int currentLevel;
	public static int currentTask;
	public static int toolInHand;
	public static bool isWatchVideoLevel;
}

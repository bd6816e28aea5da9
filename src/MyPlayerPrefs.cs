/// <summary>
/// Key names under which PlayerPrefs keeps unlocked levels, double time and volumes.
/// </summary>
public class MyPlayerPrefs
{
	public const string levelsUnlocked = "levelsUnlocked";
	public const string doubleTime = "doubleTime";
	public const string musicValue = "musicValue";
	public const string fxValue = "fxValue";
}

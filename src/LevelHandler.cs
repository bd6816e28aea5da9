/*
 * Runs one level of the repair game. Awake reads the chosen level from MyGameConstants, resets the
 * tool in hand and shows one car body. It then walks that level's row of task codes in levelTasks,
 * publishing the current code in MyGameConstants.currentTask for the other scripts to read.
 * taskCompleted ticks off the finished task and either moves to the next one, showing the task
 * spot and, where needed, the wash or parking spot, or on the last task records progress in
 * PlayerPrefs and shows the level-complete dialogue. The remaining methods show or hide car parts
 * as repairs land.
 */
using UnityEngine;

public class LevelHandler : MonoBehaviour {

	public int currentLevel;
	public int carNumber;

	public bool repairingModeOn;
	public bool rePosition;
	public bool requiresEngineRepair;
	public bool ISDriveModeOn;
	public bool isWashingModeOn;
	public bool inCar;
	public bool pickingUp;

	public GameObject myPlayer;
	public uiHandler uiHandlerScript;
	public RCC_CarControllerV3 car;

	public GameObject taskSpot;
	public GameObject carWash;
	public GameObject parking;
	public Transform[] repairSpots;

	public GameObject[] carBodies;
	public GameObject newPaint;
	public GameObject cleanCar;
	public GameObject[] dents;
	public GameObject[] lights;
	public GameObject sticker;
	public GameObject openBonut;
	public GameObject[] dirt;

	// task codes: 1 Wheel Repair, 2 Painting, 3 Denting, 4 Stickering, 5 Engine Repair, 6 Light Repair,
	// 7 Test Drive, 8 Clear WindScreen, 9 Car Wash; as uiHandler's levelTexts list them
	public static readonly int[][] levelTasks =
	{
		new int[] {1, 2},
		new int[] {3, 2},
		new int[] {5, 6, 8},
		new int[] {3, 8, 2, 9},
		new int[] {4, 6, 5, 7},
		new int[] {3, 2, 8, 4, 1},
		new int[] {5, 1, 2, 6, 9, 7},
		new int[] {1, 3, 5, 2, 9, 7},
		new int[] {8, 6, 2, 6, 1, 4, 7},
		new int[] {6, 3, 5, 2, 6, 1, 4},
		new int[] {4, 1, 6, 8, 1, 9, 7},
		new int[] {1, 3, 2, 5, 6, 6, 9},
		new int[] {4, 6, 5, 1, 8, 6, 9, 7},
		new int[] {5, 1, 6, 6, 3, 2, 4, 9, 7},
		new int[] {3, 2, 5, 8, 6, 6, 1, 4, 9, 7}
	};

	private int taskIndex;
	private int dentIndex;
	private int lightIndex;
	private int dirtIndex;

	void Awake()
	{
		currentLevel = MyGameConstants.currentLevel;
		MyGameConstants.toolInHand = 0;
		setTask(0);
		// Bodies repeat every carBodies.Length levels; with three bodies, level index 4 gives body
		// 1.
		carNumber = currentLevel % carBodies.Length;
		carBodies[carNumber].SetActive(true);
	}

	void Start()
	{
		uiHandlerScript.showCheckBox(levelTasks[currentLevel].Length);
	}

	private void setTask(int index)
	{
		taskIndex = index;
		// currentLevel picks the row and index the step in it; for example level 0, step 1 gives
		// code 2, painting.
		MyGameConstants.currentTask = levelTasks[currentLevel][index];
		ISDriveModeOn = MyGameConstants.currentTask == 7;
		isWashingModeOn = MyGameConstants.currentTask == 9;
	}

	public void taskCompleted()
	{
		uiHandlerScript.showTick(taskIndex);
		// On the last task the unlock count moves only when this is the newest unlocked level and
		// not the last of the fifteen. Finishing level index 2 with 2 stored stores 3, while
		// replaying level 0 leaves it unchanged.
		if (taskIndex == levelTasks[currentLevel].Length - 1)
		{
			if (!uiHandlerScript.islevelFailed && currentLevel < 14 && currentLevel == PlayerPrefs.GetInt(MyPlayerPrefs.levelsUnlocked, 0))
			{
				PlayerPrefs.SetInt(MyPlayerPrefs.levelsUnlocked, currentLevel + 1);
			}
			uiHandlerScript.showLevelCompleteDialogue();
			return;
		}
		setTask(taskIndex + 1);
		taskSpot.SetActive(true);
		carWash.SetActive(isWashingModeOn);
		parking.SetActive(ISDriveModeOn);
		uiHandlerScript.showControls();
	}

	public void rePositionToRepair()
	{
		// Spots are stored by task code minus 1; code 5 also opens the bonnet and flags the engine
		// repair.
		myPlayer.transform.position = repairSpots[MyGameConstants.currentTask - 1].position;
		if (MyGameConstants.currentTask == 5)
		{
			requiresEngineRepair = true;
			bonutHandler(true);
		}
	}

	// the mechanic gets into the car: his body is hidden, while his scripts go on
	public void AllowTestDrive()
	{
		myPlayer.transform.GetChild(0).gameObject.SetActive(false);
		inCar = true;
		car.canControl = true;
		car.GetComponent<Rigidbody>().isKinematic = false;
		uiHandlerScript.showControls();
	}

	public void setTexture()
	{
		if (MyGameConstants.currentTask == 2)
		{
			newPaint.SetActive(true);
		}
		else
		{
			cleanCar.SetActive(true);
		}
	}

	public void removeDent()
	{
		// Each call hides the next dent in order, and the index is never reset here; a call past
		// the last dent throws IndexOutOfRangeException. showLight and dirtTextureHandler step
		// through their arrays the same way.
		dents[dentIndex++].SetActive(false);
	}

	public void showLight()
	{
		lights[lightIndex++].SetActive(true);
	}

	public void showSticker()
	{
		sticker.SetActive(true);
	}

	public void bonutHandler(bool open)
	{
		openBonut.SetActive(open);
	}

	public void dirtTextureHandler()
	{
		dirt[dirtIndex++].SetActive(false);
	}
}

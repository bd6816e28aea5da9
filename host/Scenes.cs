// The two scenes, built in code as the editor would have set them up: blank placeholder objects named after
// the fields that hold them, with the scripts wired to each other and the buttons wired to their handlers.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using CnControls;

public static class Scenes
{
	/// <summary>
	/// One registered control. down holds its press handler (for a slider, its change handler), up
	/// an optional release handler that stays null when none is given, and slider is set only by
	/// Slide.
	/// </summary>
	public class Control
	{
		public GameObject gameObject;
		public Action down, up;
		public Slider slider;
	}

	/// <summary>
	/// This list is static, so it outlives a scene; each builder clears it first, or Find would
	/// still return the previous scene's controls.
	/// </summary>
	static readonly List<Control> buttons = new List<Control>();

	/// <summary>
	/// Engine.Load looks a name up in this dictionary, so this must run before the first load, or
	/// the lookup throws KeyNotFoundException.
	/// </summary>
	public static void Register()
	{
		Engine.scenes["MainMenu"] = MainMenu;
		Engine.scenes["GamePlay"] = GamePlay;
	}

	/// <summary>
	/// Names repeat across dialogues, so a control whose object is visible in the hierarchy wins,
	/// then the first one registered, else null. For example, restartButton exists under
	/// PauseDialogue, levelFailDialogue and levelCompleteDialogue; with only the fail dialogue
	/// shown, that one is returned.
	/// </summary>
	public static Control Find(string name)
	{
		return buttons.FirstOrDefault(b => b.gameObject.name == name && b.gameObject.activeInHierarchy)
			?? buttons.FirstOrDefault(b => b.gameObject.name == name);
	}

	static GameObject Make(string name, GameObject parent = null, bool active = true)
	{
		var o = new GameObject(name);
		if (parent != null) o.transform.parent = parent.transform;
		o.SetActive(active);
		return o;
	}

	/// <summary>
	/// The index is appended from 0, so Many("tick", 3, ...) gives tick0, tick1 and tick2.
	/// </summary>
	static GameObject[] Many(string name, int count, GameObject parent, bool active)
	{
		return Enumerable.Range(0, count).Select(i => Make(name + i, parent, active)).ToArray();
	}

	/// <summary>
	/// Returns the object it was given, so a field can be assigned and wired in one expression.
	/// </summary>
	static GameObject Tap(GameObject o, Action down, Action up = null)
	{
		buttons.Add(new Control { gameObject = o, down = down, up = up });
		return o;
	}

	static GameObject Tap(string name, GameObject parent, Action click, bool active = true)
	{
		return Tap(Make(name, parent, active), click);
	}

	static Slider Slide(string name, GameObject parent, Action changed)
	{
		var slider = Make(name, parent).AddComponent<Slider>();
		buttons.Add(new Control { gameObject = slider.gameObject, down = changed, slider = slider });
		return slider;
	}

	// Gives each of the script's empty placeholder fields (GameObject, Image, Text, Animation, AudioSource)
	// an object named after the field; the named ones start hidden.
	static void Fill(MonoBehaviour script, GameObject parent, params string[] hidden)
	{
		// Only fields that are still null get filled, so anything wired earlier, such as
		// ui.ObjectiveDialogue or control.progressBar, is kept.
		foreach (var field in script.GetType().GetFields().Where(f => f.GetValue(script) == null))
		{
			var type = field.FieldType;
			// Skips arrays and anything else that is neither a GameObject nor a Component, and
			// every script type; those are wired by hand.
			if (type != typeof(GameObject) && (!typeof(Component).IsAssignableFrom(type) || typeof(MonoBehaviour).IsAssignableFrom(type))) continue;
			var o = Make(field.Name, parent, !hidden.Contains(field.Name));
			// The field type is known only at run time, so the generic AddComponent is called
			// through reflection. An Image field, for instance, ends up holding the Image
			// component of its new object.
			field.SetValue(script, type == typeof(GameObject) ? o : typeof(GameObject).GetMethod("AddComponent").MakeGenericMethod(type).Invoke(o, null));
		}
	}

	static soundManagerGamePlay Sound()
	{
		var sound = Make("soundManager").AddComponent<soundManagerGamePlay>();
		Fill(sound, sound.gameObject);
		return sound;
	}

	/// <summary>
	/// The sliders and the rate and close buttons go under dialogue, and the remove-ads and
	/// double-time buttons go under store. The script sits on its own root object, so hiding the
	/// dialogue does not deactivate it.
	/// </summary>
	static void Settings(GameObject dialogue, GameObject store, soundManagerGamePlay sound)
	{
		var settings = Make("settings").AddComponent<Settings>();
		settings.settingsDialogue = dialogue;
		dialogue.AddComponent<Animation>();
		settings.soundManager = sound;
		settings.musicSlider = Slide("musicSlider", dialogue, settings.MusicSliderValueChanged);
		settings.soundSlider = Slide("soundSlider", dialogue, settings.SoundSliderValueChanged);
		Tap("rateUsButton", dialogue, settings.RateUsClicked);
		Tap("settingsCross", dialogue, settings.CrossButtonClicked);
		settings.removeAdsButton = Tap("removeAdsButton", store, settings.removeAdsUp);
		settings.doubleTimeButton = Tap("doubleTimeButton", store, settings.doubleTimeUp);
	}

	static void MainMenu()
	{
		// Engine.Load replaces the object list itself, but this control list is separate and must
		// be emptied here.
		buttons.Clear();
		var sound = Sound();
		var canvas = Make("canvas");
		Make("background", canvas);
		var selection = Make("levelSelection", canvas);
		var settingsButton = Make("settingsButton", canvas);
		var settingsDialogue = Make("settingsDialogue", canvas, false);
		var rateUsDialogue = Make("RateUsDialogue", canvas, false);
		var loading = Make("loading", canvas, false);

		Tap(settingsButton, () => settingsDialogue.SetActive(true));
		// In the main menu the store buttons sit in the settings dialogue itself, so the same
		// object is passed twice.
		Settings(settingsDialogue, settingsDialogue, sound);

		var rateUs = canvas.AddComponent<RateUsHandler>();
		rateUs.RateUsDialogue = rateUsDialogue;
		rateUsDialogue.AddComponent<Animation>();
		rateUs.soundManager = sound;
		rateUs.rateNowButton = Tap("rateNowButton", rateUsDialogue, rateUs.RateUsClicked);
		rateUs.laterButton = Tap("laterButton", rateUsDialogue, rateUs.NotNowClicked);
		rateUs.neverButton = Tap("neverButton", rateUsDialogue, rateUs.NeverClicked);

		var levels = selection.AddComponent<levelSelectionHandler>();
		levels.levels = Make("levels", selection);
		levels.soundManager = sound;
		levels.unlockAll = Tap("unlockAll", selection, levels.unloackAllUp);
		Tap("backButton", selection, levels.backButtonPressed);
		// Fifteen tiles, as many as LevelHandler.levelTasks has rows. levelNo counts from 0 while
		// names count from 1, so tile level1 has levelNo 0.
		for (int i = 0; i < 15; i++)
		{
			var level = Make("level" + (i + 1), levels.levels).AddComponent<startLevel>();
			level.levelNo = i;
			level.levelSelectionScreen = selection;
			level.soundManager = sound;
			level.loading = loading;
			Tap(level.gameObject, level.startIt);
			// Each tile gets a caption, a lock that starts hidden and a video button, all named
			// after the tile, such as level3Text, level3Lock and level3Video.
			Make(level.name + "Text", level.gameObject);
			Make(level.name + "Lock", level.gameObject, false);
			Tap(level.name + "Video", level.gameObject, level.watchVideoButtonClicked);
		}
	}

	static void GamePlay()
	{
		buttons.Clear();
		var sound = Sound();
		// Engine.Load runs Awake only after this builder returns, so every field set below is in
		// place when LevelHandler.Awake reads carBodies.
		var level = Make("levelHandler").AddComponent<LevelHandler>();
		var ui = Make("uiHandler").AddComponent<uiHandler>();
		ui.levelHandlerScript = level;
		ui.soundHandler = sound;
		ui.decreaseAmount = 0.0014f; // about 12 minutes a level; double time's 0.0007 halves the pace
		ui.ObjectiveDialogue = Make("ObjectiveDialogue", ui.gameObject, false);
		ui.objText = Make("objText", ui.ObjectiveDialogue).AddComponent<Text>();
		Make("objectivePanel", ui.ObjectiveDialogue).AddComponent<Animation>();
		ui.obj2Text = Make("obj2Text", ui.ObjectiveDialogue).AddComponent<Text>();
		Tap("okButton", ui.ObjectiveDialogue, ui.okButtonClicked);
		// It runs after ObjectiveDialogue and its texts are set, so those are kept; the dialogues,
		// panels and hint bar listed here start hidden.
		Fill(ui, ui.gameObject, "PauseDialogue", "SettingsDialog", "levelFailDialogue", "levelCompleteDialogue", "resumeTextParent",
			"loading", "objDialogueToShowLater", "storeDialogue", "hintBar");
		// storeDialogue exists only once Fill has run, so this line cannot move above it.
		ui.storeDialogue.AddComponent<Animation>();
		// Ten rows, the length of the longest row in levelTasks (the last level).
		ui.checklist = Many("checklist", 10, ui.gameObject, false);
		ui.tick = Many("tick", 10, ui.gameObject, false);
		// resumeTextParent was made hidden by Fill. Its three children are active themselves, but
		// their Text components start disabled.
		ui.resumeText = Many("resumeText", 3, ui.resumeTextParent, true);
		foreach (var text in ui.resumeText) text.AddComponent<Text>().enabled = false;
		var others = Make("otherControls", ui.gameObject, false);
		// Fifteen entries: 0 to 4 are the named groups, 5 to 13 all point to one shared
		// otherControls object, and 14 is healthPackButton. The index lookups below rely on this
		// layout.
		ui.controls = new[] { "drivingControls", "walkingControls", "taskButtons", "pauseButton", "objectiveButton" }
			.Select(n => Make(n, ui.gameObject, false)).Concat(Enumerable.Repeat(others, 9)).Append(Make("healthPackButton", ui.gameObject, false)).ToArray();
		ui.controls[14].AddComponent<Button>();
		ui.controls[14].AddComponent<Animation>();
		Tap(ui.controls[3], ui.showPauseDialogue);
		Tap(ui.controls[4], ui.obj2DialogueButtonDown, ui.obj2DialogueButtonUp);
		// Each of these dialogues gets buttons with the same two names; Find tells them apart by
		// which dialogue is showing.
		foreach (var dialogue in new[] { ui.PauseDialogue, ui.levelFailDialogue, ui.levelCompleteDialogue })
		{
			Tap("restartButton", dialogue, ui.restartButtonClicked);
			Tap("homeButton", dialogue, ui.homeButtonClicked);
		}
		Tap("resumeButton", ui.PauseDialogue, ui.resumeButtonClicked);
		Tap("settingsButton", ui.PauseDialogue, ui.SettingsButtonClicked);
		Tap("storeButton", ui.PauseDialogue, ui.storeButtonUp);
		Tap("nextButton", ui.levelCompleteDialogue, ui.nextButtonClicked);
		Tap("storeCross", ui.storeDialogue, ui.crossClicked2);
		Settings(ui.SettingsDialog, ui.storeDialogue, sound);

		var cam = Make("MainCam");
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();

		var player = Make("myPlayer");
		player.tag = "MyPlayer";
		player.AddComponent<Collider>();
		player.AddComponent<Rigidbody>();
		// mechanic must stay the player's first child, because LevelHandler.AllowTestDrive hides
		// GetChild(0) to take the body out of view.
		var body = Make("mechanic", player);
		var hands = player.AddComponent<switchHands>();
		hands.rightHand = Make("rightHand", body);
		hands.leftHand = Make("leftHand", body, false);
		player.AddComponent<pickUpAnimHandler>().levelHandlerScript = level;
		var control = player.AddComponent<PlayerControl>();
		control.anim = player.AddComponent<Animator>();
		control.MainCam = cam;
		control.levelHandlerScript = level;
		control.soundHandler = sound;
		control.increaseAmount = 0.2f; // a repair takes 5 seconds of holding
		// The joystick and touch pad sit under controls[1] (walkingControls) and the car wash
		// button under controls[2] (taskButtons), so they show and hide with those groups.
		control.joyStickHandler = Make("joyStickHandler", ui.controls[1]).AddComponent<SimpleJoystick>();
		control.touchPad = Make("touchPad", ui.controls[1]);
		control.CarWashButton = Tap(Make("CarWashButton", ui.controls[2]), control.carWashButtonDown, control.carWashButtonUp);
		control.progressBar = Make("progressBar", ui.gameObject, false);
		control.fillBar = Make("fillBar", control.progressBar).AddComponent<Image>();

		var tools = Make("toolHandler").AddComponent<toolHandler>();
		tools.player = player;
		tools.soundHandler = sound;
		// toolNames and picks pair up by index: tool i, its hidden shelf button and its handler
		// share i. Index 3 is the stickering tool handed to the player control.
		var toolNames = new[] { "wheelTool", "paintTool", "dentingTool", "stickeringTool", "engineTool", "lightTool", "windCleaningTool" };
		Action[] picks = { tools.showWheelTool, tools.showPaintTool, tools.showDentingTool, tools.showStickeringTool, tools.showEngineTool,
			tools.showLightTool, tools.showWindCleaningTool };
		tools.tools = toolNames.Select(n => Make(n, hands.rightHand, false)).ToArray();
		control.stickeringTool = tools.tools[3];

		var shelf = Make("shelf").AddComponent<shelfHandler>();
		shelf.tools = toolNames.Select((n, i) => Tap(n + "Button", ui.gameObject, picks[i], false)).ToArray();
		shelf.pointShelf = Make("pointShelf");
		shelf.levelHandlerScript = level;
		shelf.hintBar = ui.hintBar;
		shelf.alertText = ui.alertText;

		var spot = Make("taskSpot").AddComponent<manageTask>();
		spot.levelHandlerScript = level;
		spot.playerController = control;
		spot.hintBar = ui.hintBar;
		spot.alertText = ui.alertText;
		spot.pointShelf = shelf.pointShelf;

		var car = Make("car").AddComponent<RCC_CarControllerV3>();
		// The car starts frozen, with no control and a kinematic body, until
		// LevelHandler.AllowTestDrive clears both.
		car.canControl = false;
		car.gameObject.AddComponent<Rigidbody>().isKinematic = true;
		car.transform.position = new Vector3(0, 0, 5);
		var carCollider = Make("carCollider", Make("colliders", car.gameObject));
		carCollider.tag = "Player";
		carCollider.AddComponent<Collider>();
		control.car = car;
		control.colorParticles = Many("colorParticles", 3, car.gameObject, false);
		control.colorParticles2 = Many("colorParticles2", 3, car.gameObject, false);

		// Both start hidden. LevelHandler.taskCompleted shows the wash only when the next task
		// code is 9, and parking only when it is 7.
		var wash = Make("carWash", null, false).AddComponent<carWashHandler>();
		wash.playeController = control;
		wash.car = car;
		wash.uihandlerScript = ui;
		control.brushes = Many("brushes", 2, null, true).Select(b => b.AddComponent<Animation>()).ToArray();
		control.shower = Many("shower", 2, null, false);
		var parking = Make("parkingSpot", null, false).AddComponent<parkingSpot>();
		parking.levelHandlerScript = level;
		parking.car = car;

		// Must come before the Tap calls below, which read the buttons it creates.
		Fill(control, ui.gameObject, "wheelRepairButton", "hammerUseButton", "lightRepairingButton", "engineRepairingButton", "paintingButton",
			"stickeringButton", "windScreenButton", "camPosition", "carWashCam");
		Tap(control.wheelRepairButton, control.wheelReparingButtonDown, control.wheelRepairingButtonUp);
		Tap(control.paintingButton, control.paintingButtonDown, control.paintingButtonUp);
		Tap(control.hammerUseButton, control.hammerUseButtonDown, control.hammerUseButtonUp);
		Tap(control.stickeringButton, control.stickeringButtonDown, control.stickeringButtonUp);
		Tap(control.engineRepairingButton, control.engineRepairingButtonDown, control.engineRepairingButtonUp);
		Tap(control.lightRepairingButton, control.lightRepairingButtonDown, control.lightRepairingButtonUp);
		Tap(control.windScreenButton, control.windCleaningButtonDown, control.windCleaningButtonUp);

		level.myPlayer = player;
		level.uiHandlerScript = ui;
		level.car = car;
		level.taskSpot = spot.gameObject;
		level.carWash = wash.gameObject;
		level.parking = parking.gameObject;
		// Eight spots, one per task code 1 to 8, since rePositionToRepair indexes them by code
		// minus 1. Each lies 2.5 units from the car, turned a further 45 degrees about the
		// vertical for each index; i = 0 gives (0, 0, 2.5) with the car at (0, 0, 5).
		level.repairSpots = Many("repairSpots", 8, car.gameObject, true).Select((s, i) =>
		{
			s.transform.position = car.transform.position + Quaternion.Euler(0, 45 * i, 0) * new Vector3(0, 0, -2.5f);
			return s.transform;
		}).ToArray();
		// LevelHandler.Awake shows one of the three hidden bodies. Dents and dirt start shown and
		// are hidden one at a time; lights start hidden and are shown one at a time.
		level.carBodies = Many("carBodies", 3, car.gameObject, false);
		level.dents = Many("dents", 2, car.gameObject, true);
		level.lights = Many("lights", 2, car.gameObject, false);
		level.dirt = Many("dirt", 3, car.gameObject, true);
		Fill(level, car.gameObject, "newPaint", "cleanCar", "sticker", "openBonut");
	}
}

/*
 * Plays the game through the same text commands the host reads, capturing what is printed and
 * inspecting live objects, scripts and PlayerPrefs afterwards. Before each test, the constructor
 * clears the shared static state and restarts at MainMenu. Helpers chain commands into common
 * moves: opening a level, fetching a tool and holding a repair button. Skip calls taskCompleted
 * directly to jump ahead. Parallel runs are disabled because the console, the prefs file and the
 * game constants are shared by every test in the process.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from MainMenu as the start builds it, with fresh PlayerPrefs and MyGameConstants,
// and plays through the commands a player types.
public class GameTests
{
	/// <summary>
	/// One prefs file in the temp folder, handed to the game through AUTOMECHANIC_PREFS and deleted
	/// by the constructor so that each test begins with nothing saved.
	/// </summary>
	static readonly string prefs = Path.Combine(Path.GetTempPath(), "automechanic-tests-prefs.txt");

	public GameTests()
	{
		Environment.SetEnvironmentVariable("AUTOMECHANIC_PREFS", prefs);
		File.Delete(prefs);
		// Static game values outlive a test, so level, task, tool in hand, the video-level flag, a
		// paused timeScale and held keys are reset before MainMenu loads again.
		MyGameConstants.currentLevel = MyGameConstants.currentTask = MyGameConstants.toolInHand = 0;
		MyGameConstants.isWatchVideoLevel = false;
		Time.timeScale = 1;
		Engine.held.Clear();
		Play();
	}

	// Plays the commands (none: the game starts again) and returns what it printed.
	static string Play(params string[] commands)
	{
		var output = new StringWriter();
		var console = Console.Out;
		// Output goes to a StringWriter and is restored in finally, so a failing command or
		// assertion cannot leave the console redirected for later tests.
		Console.SetOut(output);
		try
		{
			if (commands.Length == 0) Program.Start();
			foreach (var command in commands) Program.Execute(command);
		}
		finally { Console.SetOut(console); }
		return output.ToString();
	}

	/// <summary>
	/// These dereference the found object, so a name missing from the current scene throws and
	/// fails the test rather than reading as hidden.
	/// </summary>
	static bool Shown(string name) { return Engine.Find(name).activeInHierarchy; }
	static T Script<T>(string name) { return Engine.Find(name).GetComponent<T>(); }
	static float Fill(string bar) { return Script<UnityEngine.UI.Image>(bar).fillAmount; }
	static LevelHandler Level { get { return Script<LevelHandler>("levelHandler"); } }
	static uiHandler Ui { get { return Script<uiHandler>("uiHandler"); } }

	static string StartLevel(int level)
	{
		// Raises the saved unlock count to at least level - 1 and never lowers it. For example,
		// StartLevel(5) with 2 saved stores 4. It then taps the level, waits out the intro and
		// dismisses the objective.
		PlayerPrefs.SetInt(MyPlayerPrefs.levelsUnlocked, Math.Max(level - 1, PlayerPrefs.GetInt(MyPlayerPrefs.levelsUnlocked, 0)));
		return Play("tap level" + level, "wait 4", "tap okButton");
	}

	static string Repair(string tool, string button)
	{
		// Holding for 6 seconds is more than a full repair needs (the theory below fills between
		// 2.6 and 5.6 seconds), and the 5-second wait lets the task close.
		return Play("enter shelf myPlayer", "tap " + tool + "ToolButton", "exit shelf myPlayer", "enter taskSpot myPlayer", "hold " + button + " 6", "wait 5");
	}

	static void Skip(int tasks)
	{
		// Completes tasks without playing them, to reach a level's later tasks or its end.
		for (int i = 0; i < tasks; i++) Level.taskCompleted();
	}

	[Fact]
	public void LevelSelectionOpensTheUnlockedLevels()
	{
		// A saved value of 2 opens levels 1 to 3; level 4 stays locked and level 15 offers a
		// video. A value of 14 opens all fifteen levels and hides unlockAll.
		PlayerPrefs.SetInt(MyPlayerPrefs.levelsUnlocked, 2);
		Play();
		Assert.All(new[] { 1, 2, 3 }, n => Assert.False(Shown("level" + n + "Lock") || Shown("level" + n + "Video")));
		Assert.True(Shown("level4Lock") && Shown("level15Video") && Shown("unlockAll"));
		PlayerPrefs.SetInt(MyPlayerPrefs.levelsUnlocked, 14);
		Play();
		Assert.False(Shown("unlockAll") || Shown("level15Lock"));
	}

	[Fact]
	public void OnlyAnOpenLevelStarts()
	{
		// Level 2 is locked on a fresh profile, so tapping it keeps MainMenu. Level 1 loads
		// GamePlay with currentLevel 0, because levels are counted from zero.
		Play("tap level2");
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Play("tap level1");
		Assert.Equal("GamePlay", Application.loadedLevelName);
		Assert.Equal(0, Level.currentLevel);
	}

	[Fact]
	public void WatchingAVideoPlaysALockedLevelAndNextGoesHome()
	{
		// The rewarded video completes at once and starts the locked level, so level5Video gives
		// currentLevel 4. After a video level, Next goes home instead of to the following level.
		var output = Play("tap level5Video", "wait 1");
		Assert.Contains("ad 4: rewarded video", output);
		Assert.Equal(4, Level.currentLevel);
		Ui.nextButtonClicked();
		Play("wait 0.1");
		Assert.Equal("MainMenu", Application.loadedLevelName);
	}

	[Fact]
	public void PurchasesAreUnpaidUntilTheStoreSaysSo()
	{
		// The store always cancels, so nothing changes until PurchaseSuccessful is called with the
		// product id.
		Assert.Contains("not paid", Play("tap unlockAll"));
		Assert.Equal(0, PlayerPrefs.GetInt(MyPlayerPrefs.levelsUnlocked, 0));
		Script<levelSelectionHandler>("levelSelection").PurchaseSuccessful("com.pelderix.police.automechanic.repair.workshop.unlockalllevels");
		Assert.Equal(14, PlayerPrefs.GetInt(MyPlayerPrefs.levelsUnlocked, 0));
		Assert.False(Shown("unlockAll") || Shown("level15Lock"));

		StartLevel(1);
		Play("tap pauseButton", "tap storeButton", "tap removeAdsButton", "tap doubleTimeButton");
		Assert.True(Shown("removeAdsButton") && Shown("doubleTimeButton"));
		// The unpaid taps keep both buttons and the 0.0014 decrease. The double-time purchase
		// halves it to 0.0007 at the next level start, and remove-ads stops the interstitial when
		// leaving the level.
		Assert.Equal(0.0014f, Ui.decreaseAmount);
		var settings = Script<Settings>("settings");
		settings.PurchaseSuccessful("com.pelderix.police.automechanic.repair.workshop.removeads");
		settings.PurchaseSuccessful("com.pelderix.police.automechanic.repair.workshop.doubletime");
		Assert.False(Shown("removeAdsButton") || Shown("doubleTimeButton"));
		Assert.DoesNotContain("ad 1", Play("tap homeButton", "tap level1"));
		Assert.Equal(0.0007f, Ui.decreaseAmount);
	}

	[Fact]
	public void BackShowsAnAdThenMainMenu()
	{
		var output = Play("tap backButton");
		// The interstitial must be printed before the scene change.
		Assert.True(output.IndexOf("ad 1") < output.IndexOf("scene MainMenu"));
	}

	[Theory]
	[InlineData("rateNowButton")]
	[InlineData("neverButton")]
	public void RateUsShowsOnEveryThirdStartUntilAnswered(string answer)
	{
		// The constructor's start was the first; this second start shows nothing and the third
		// shows the dialogue. Later keeps the cycle, so the sixth start shows it again. Rating or
		// Never answers for good, and starts seven to nine stay quiet.
		Play();
		Assert.False(Shown("RateUsDialogue"));
		Play();
		Assert.True(Shown("RateUsDialogue"));
		Play("tap laterButton", "wait 2");
		Assert.False(Shown("RateUsDialogue"));
		Play();
		Play();
		Play();
		var output = Play("tap " + answer, "wait 2");
		Assert.Equal(answer == "rateNowButton", output.Contains("opens market://"));
		Assert.False(Shown("RateUsDialogue"));
		Play();
		Play();
		Play();
		Assert.False(Shown("RateUsDialogue"));
	}

	[Fact]
	public void SettingsSetTheVolumesAndKeepThem()
	{
		// Slider values reach the music source at once and survive a restart in soundManager.
		// Rating from settings also stores RateUs as 1.
		Play("tap settingsButton", "slide musicSlider 0.2", "slide soundSlider 0.5");
		Assert.Equal(0.2f, Script<AudioSource>("MainMenuMusic").volume);
		Assert.Contains("opens market://", Play("tap rateUsButton"));
		Play("tap settingsCross", "wait 2");
		Assert.False(Shown("settingsDialogue"));
		Play();
		var sound = Script<soundManagerGamePlay>("soundManager");
		Assert.Equal((0.2f, 0.5f), (sound.musicValue, sound.soundValue));
		Assert.Equal(1, PlayerPrefs.GetInt("RateUs", 0));
	}

	[Fact]
	public void LevelIntroShowsTheObjectiveThenStartsTheTimer()
	{
		// At 2.1 s the loading screen is gone but the objective has not appeared; it shows by 3.6
		// s. The timer bar stays full until OK is tapped.
		Play("tap level1", "wait 2.1");
		Assert.False(Shown("loading") || Shown("ObjectiveDialogue"));
		Play("wait 1.5");
		Assert.True(Shown("ObjectiveDialogue") && Shown("checklist1") && !Shown("checklist2") && !Shown("walkingControls"));
		Assert.Equal(" -> Wheel Repair \n -> Painting", Script<UnityEngine.UI.Text>("obj2Text").text);
		Play("wait 5");
		Assert.Equal(1f, Fill("timerBar"));
		Play("tap okButton", "wait 5");
		Assert.True(Fill("timerBar") < 1 && Shown("walkingControls") && !Shown("drivingControls"));
	}

	[Fact]
	public void TheJoystickWalksAndTurnsTheMechanic()
	{
		StartLevel(1);
		// A forward push sets V to 1 and Speed to 0.15 within half a second, and a sideways push
		// changes the rotation. Releasing brings Speed back to 0, and Fly turns gravity off.
		var output = Play("stick 0 1", "wait 0.5");
		Assert.Contains("myPlayer: V = 1", output);
		Assert.Contains("myPlayer: Speed = 0.15", output);
		var rotation = Engine.Find("myPlayer").transform.rotation.ToString();
		Assert.Contains("myPlayer: H = 1", Play("stick 1 0", "wait 0.5"));
		Assert.NotEqual(rotation, Engine.Find("myPlayer").transform.rotation.ToString());
		Play("stick 0 0", "wait 0.1");
		Assert.Equal(0, Script<Animator>("myPlayer").GetFloat("Speed"));
		Assert.Contains("myPlayer: Jump = True", Play("press Jump", "release Jump"));
		Assert.Contains("myPlayer: Fly = True", Play("press Fly", "release Fly"));
		Assert.False(Script<Rigidbody>("myPlayer").useGravity);
	}

	[Fact]
	public void TheShelfHandsOutTools()
	{
		StartLevel(1);
		// Entering the shelf shows the tool buttons and hides its marker. The tool in hand is an
		// index, paint being 2, and leaving the shelf hides the buttons. In level 5 the task after
		// three skips needs no tool, so the shelf offers none.
		Play("enter shelf myPlayer");
		Assert.True(Shown("wheelToolButton") && Shown("windCleaningToolButton") && !Shown("pointShelf"));
		Play("tap paintToolButton");
		Assert.Equal(2, MyGameConstants.toolInHand);
		Assert.True(Shown("paintTool"));
		Play("exit shelf myPlayer");
		Assert.False(Shown("wheelToolButton"));
		Play("tap pauseButton", "tap homeButton");
		StartLevel(5);
		Skip(3);
		Assert.Contains("You don't need a tool", Play("enter shelf myPlayer"));
		Assert.False(Shown("wheelToolButton"));
	}

	[Fact]
	public void TheRightToolStartsTheRepair()
	{
		StartLevel(1);
		// With no tool or the wrong tool the spot refuses, and the hint clears after about 4 s.
		// With the right tool it enters repair mode, hiding the spot and the joystick.
		Assert.Contains("Please bring some tool", Play("enter taskSpot myPlayer"));
		Assert.Contains("That's a wrong tool", Play("exit taskSpot myPlayer", "enter shelf myPlayer", "tap paintToolButton", "enter taskSpot myPlayer"));
		Play("wait 4.1");
		Assert.False(Shown("hintBar") || Shown("wheelRepairButton"));
		Play("tap wheelToolButton", "enter taskSpot myPlayer");
		Assert.True(Shown("wheelRepairButton") && Shown("progressBar") && !Shown("taskSpot") && !Shown("joyStickHandler"));
		Assert.True(Level.repairingModeOn);
	}

	[Theory]
	[InlineData(1, "wheel", "wheelRepairButton", "", "")]
	[InlineData(2, "denting", "hammerUseButton", "hidden dents0", "hidden dents1")]
	[InlineData(3, "engine", "engineRepairingButton", "shown openBonut", "hidden openBonut")]
	[InlineData(5, "stickering", "stickeringButton", "", "shown sticker")]
	[InlineData(10, "light", "lightRepairingButton", "", "shown lights0")]
	[InlineData(9, "windCleaning", "windScreenButton", "hidden dirt0", "hidden dirt2")]
	public void HoldingTheRepairButtonRepairsTheCar(int level, string tool, string button, string atHalf, string atFull)
	{
		StartLevel(level);
		// Holding for 2.6 s passes the halfway change but not the full one, and releasing freezes
		// the fill. Another 3 s finishes the repair and hides the button, and after 5 s the tick
		// and walking return. An empty expected string means the task has no such change, and the
		// tick stands in for the full check.
		var output = Play("enter shelf myPlayer", "tap " + tool + "ToolButton", "exit shelf myPlayer", "enter taskSpot myPlayer", "hold " + button + " 2.6");
		var lines = output.Split('\n');
		Assert.True(atHalf == "" || lines.Contains(atHalf));
		Assert.DoesNotContain(atFull == "" ? "shown tick0" : atFull, lines);
		var fill = Fill("fillBar");
		Play("wait 1");
		Assert.Equal(fill, Fill("fillBar"));
		lines = Play("hold " + button + " 3").Split('\n');
		Assert.True(atFull == "" || lines.Contains(atFull));
		Assert.False(Shown(button));
		Play("wait 5");
		Assert.True(Shown("tick0") && Shown("joyStickHandler") && !Shown("progressBar") && Shown("taskSpot"));
		Assert.False(Level.repairingModeOn);
	}

	[Fact]
	public void TheCarWashCleansTheCar()
	{
		// The fourth task of level 4 is the car wash. Entering the spot seats the player in the
		// car. Driving into the wash takes control away and runs the brushes, then the shower;
		// about 4 s later the car is clean, tick3 shows and control returns.
		StartLevel(4);
		Skip(3);
		Assert.True(Shown("carWash"));
		Play("enter taskSpot myPlayer");
		Assert.True(Level.inCar && Script<RCC_CarControllerV3>("car").canControl && Shown("drivingControls") && !Shown("mechanic"));
		var output = Play("enter carWash car", "wait 1.5");
		Assert.Contains("brushes0 plays", output);
		Assert.False(Script<RCC_CarControllerV3>("car").canControl);
		Assert.Contains("shown shower0", Play("wait 0.6"));
		Assert.False(Shown("cleanCar"));
		Play("wait 2");
		Assert.True(Shown("cleanCar") && Shown("tick3") && Script<RCC_CarControllerV3>("car").canControl);
		Assert.False(Script<Rigidbody>("car").isKinematic);
	}

	[Fact]
	public void TheTestDriveEndsOnTheParkingSpot()
	{
		StartLevel(5);
		Skip(3);
		Assert.True(Shown("parkingSpot"));
		// Parking ends the test drive and leaves the car kinematic and out of control.
		Play("enter taskSpot myPlayer", "enter parkingSpot car", "wait 1");
		Assert.True(Shown("tick3") && !Shown("parkingSpot") && Script<Rigidbody>("car").isKinematic);
		Assert.False(Script<RCC_CarControllerV3>("car").canControl);
	}

	[Fact]
	public void ALevelCompleteUnlocksTheNextLevel()
	{
		StartLevel(1);
		// Level 1 has two tasks, and only the second one shows the complete dialogue and saves 1.
		// Next moves to currentLevel 1, restart keeps it, and going home shows an ad, with level 2
		// opened.
		Repair("wheel", "wheelRepairButton");
		Assert.False(Shown("levelCompleteDialogue"));
		Assert.Contains("shown newPaint", Repair("paint", "paintingButton"));
		Assert.True(Shown("levelCompleteDialogue") && Shown("tick1") && !Shown("levelFailDialogue"));
		Assert.Equal(1, PlayerPrefs.GetInt(MyPlayerPrefs.levelsUnlocked, 0));
		Play("tap nextButton");
		Assert.Equal(1, Level.currentLevel);
		Play("wait 4", "tap okButton", "tap pauseButton", "tap restartButton");
		Assert.Equal(1, Level.currentLevel);
		Assert.Contains("ad 1", Play("wait 4", "tap okButton", "tap pauseButton", "tap homeButton"));
		Assert.False(Shown("level2Lock"));
	}

	[Fact]
	public void TheLevelFailsWhenTheTimeRunsOut()
	{
		StartLevel(1);
		// The time runs out between 700 and 720 s, and failing empties the hand.
		Play("enter shelf myPlayer", "tap wheelToolButton", "wait 700");
		Assert.False(Shown("levelFailDialogue"));
		Play("wait 20");
		Assert.True(Shown("levelFailDialogue") && !Shown("walkingControls"));
		Assert.Equal(0, MyGameConstants.toolInHand);
	}

	[Fact]
	public void PauseFreezesTheGameUntilTheCountdownEnds()
	{
		StartLevel(1);
		// While paused the timer does not drop. Resume runs a countdown at near-zero timeScale,
		// and full speed and the controls come back within 3.5 s.
		Play("tap pauseButton");
		var timer = Fill("timerBar");
		Play("wait 10");
		Assert.True(Shown("PauseDialogue") && Fill("timerBar") - timer > -0.0001f);
		Assert.Contains("storeDialogue plays storeDialogueGone", Play("tap storeButton", "tap storeCross"));
		Assert.Contains("SettingsDialog plays settingGoneAnim", Play("tap settingsButton", "tap settingsCross"));
		var output = Play("tap resumeButton", "wait 2");
		Assert.Contains("shown resumeText1", output);
		Assert.True(Time.timeScale < 0.001f && !Shown("PauseDialogue"));
		Play("wait 1.5");
		Assert.True(Time.timeScale == 1 && Shown("walkingControls"));
		Play("wait 2");
		Assert.False(Shown("storeDialogue") || Shown("SettingsDialog"));
		Assert.Contains("shown objDialogueToShowLater", Play("hold objectiveButton 1"));
		Assert.False(Shown("objDialogueToShowLater"));
	}

	[Fact]
	public void EachLevelsTasksAreTheOnesItsObjectiveLists()
	{
		// Task numbers are indices into names, and index 0 is unused. The items of each level's
		// objective text must map back to levelTasks, the first item being the current task.
		string[] names = { "", "Wheel Repair", "Painting", "Denting", "Stickering", "Engine Repair", "Light Repair", "Test Drive", "Clear WindScreen", "Car Wash" };
		for (int level = 1; level <= 15; level++)
		{
			StartLevel(level);
			var listed = Script<UnityEngine.UI.Text>("obj2Text").text.Split("->").Skip(1).Select(t => Array.IndexOf(names, t.Trim(' ', '\n', '-')));
			Assert.Equal(listed, LevelHandler.levelTasks[level - 1]);
			Assert.Equal(listed.First(), MyGameConstants.currentTask);
			Play("tap pauseButton", "tap homeButton");
		}
	}

	[Fact]
	public void OnlyTheFurthestLevelUnlocksTheNextAndNotPastTheLast()
	{
		// Finishing level 1 with 3 saved leaves 3, because only the furthest level raises the
		// count. Finishing level 15 stops at 14, and Next stays on index 14.
		PlayerPrefs.SetInt(MyPlayerPrefs.levelsUnlocked, 3);
		StartLevel(1);
		Skip(2);
		Assert.Equal(3, PlayerPrefs.GetInt(MyPlayerPrefs.levelsUnlocked, 0));
		Play("tap homeButton");
		StartLevel(15);
		Skip(10);
		Assert.Equal(14, PlayerPrefs.GetInt(MyPlayerPrefs.levelsUnlocked, 0));
		Play("tap nextButton");
		Assert.Equal(14, Level.currentLevel);
	}

	[Fact]
	public void ALevelWithTwoLightRepairsFixesBothLights()
	{
		// Level 12 has two light tasks, and each repair fixes the next light in order.
		StartLevel(12);
		Skip(4);
		Repair("light", "lightRepairingButton");
		Assert.True(Shown("lights0") && !Shown("lights1"));
		Play("enter taskSpot myPlayer", "hold lightRepairingButton 6", "wait 5");
		Assert.True(Shown("lights1") && Shown("tick5"));
	}

	[Fact]
	public void TheCompleteAndFailDialoguesExcludeEachOther()
	{
		StartLevel(1);
		// After a fail, completing the tasks shows no complete dialogue and unlocks nothing. After
		// a complete, a fail call leaves the complete dialogue shown.
		Play("wait 720");
		Skip(2);
		Assert.True(Shown("levelFailDialogue") && !Shown("levelCompleteDialogue"));
		Assert.Equal(0, PlayerPrefs.GetInt(MyPlayerPrefs.levelsUnlocked, 0));
		Play("tap restartButton", "wait 4", "tap okButton");
		Skip(2);
		Ui.showLevelFailDialogue();
		Assert.True(Shown("levelCompleteDialogue") && !Shown("levelFailDialogue"));
	}
}

// The start: does the engine's part. It loads MainMenu, then turns each typed line into a tap, a hold, a joystick
// drag, a slider move, a trigger contact, a key, or frames that pass; the stand-in engine prints what changes.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using CnControls;

public static class Program
{
	/// <summary>
	/// Reads commands until standard input ends, when ReadLine returns null; a blank line does not
	/// stop the loop, because Execute simply ignores it.
	/// </summary>
	public static int Main()
	{
		Start();
		string line;
		while ((line = Console.ReadLine()) != null) Execute(line);
		return 0;
	}

	/// <summary>
	/// Loads MainMenu after registering the scenes; the tests call this again with no commands to
	/// restart the game from the main menu.
	/// </summary>
	public static void Start()
	{
		Scenes.Register();
		Engine.Load("MainMenu");
	}

	/// <summary>
	/// The first word picks the action, the last word is tried as a number and the second word is
	/// looked up as a control. Actions that change the game reach one Engine.Frame so their effects
	/// run. The wait and get commands return early because wait already runs frames and get only
	/// reads. A failed check or an unknown line also returns without a frame.
	/// </summary>
	public static void Execute(string line)
	{
		var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) return;
		float number;
		// The number always comes from the last word, so in `stick 0 1` it is the vertical value 1
		// and x is parsed separately. The invariant culture makes `0.5` parse the same on every
		// machine.
		bool numeric = float.TryParse(words[words.Length - 1], NumberStyles.Float, CultureInfo.InvariantCulture, out number);
		// This is null when there is no second word or no such control, which is why tap, hold and
		// slide go through Shown before using it.
		var control = words.Length > 1 ? Scenes.Find(words[1]) : null;
		switch (words[0])
		{
			case "wait" when words.Length == 2 && numeric:
				Wait(number);
				return;
			case "get" when words.Length == 3:
				Get(words[1], words[2]);
				return;
			// Pressing adds the key to both held and pressed, while release removes it only from
			// held.
			case "press" when words.Length == 2 && keys.Contains(words[1]):
				Engine.held.Add(words[1]);
				Engine.pressed.Add(words[1]);
				break;
			case "release" when words.Length == 2 && keys.Contains(words[1]):
				Engine.held.Remove(words[1]);
				break;
			case "stick" when words.Length == 3 && numeric && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float x):
				var joystick = Engine.Find("joyStickHandler");
				if (!Shown("joyStickHandler", joystick)) return;
				var stick = joystick.GetComponent<SimpleJoystick>();
				// Both axes at zero count as letting go, and OnPointerUp resets the stick. Any
				// other pair sets the axes directly and marks the stick as not released; for
				// example, `stick 1 0` turns the mechanic and does not let go.
				if (x == 0 && number == 0) stick.OnPointerUp();
				else { stick.horizontalJoyStick_Movement = x; stick.verticalJoyStick_Movement = number; stick.joystickUp = false; }
				break;
			// If either object is missing or the second has no collider on itself or a descendant,
			// the line falls to unknown. ToList copies the component list, so a handler that
			// changes components does not disturb the loop.
			case var touch when (touch == "enter" || touch == "exit") && words.Length == 3 && Engine.Find(words[1]) is GameObject place
				&& Engine.Find(words[2]) is GameObject who && ColliderOf(who) is Collider collider:
				if (place.activeInHierarchy)
					foreach (var script in place.components.ToList())
						Engine.Call(script, touch == "enter" ? "OnTriggerEnter" : "OnTriggerExit", collider);
				break;
			case "tap" when words.Length == 2:
				if (!Shown(words[1], control?.gameObject)) return;
				// A tap calls down and then up in the same frame. The up handler may be null;
				// control itself is not null here, because Shown passed.
				control.down();
				control.up?.Invoke();
				break;
			case "hold" when words.Length == 3 && numeric:
				if (!Shown(words[1], control?.gameObject)) return;
				control.down();
				Wait(number);
				// The frames run while the control is held. Up is skipped if the control was
				// hidden meanwhile, as happens when a repair finishes during the hold.
				if (control.gameObject.activeInHierarchy) control.up?.Invoke();
				break;
			case "slide" when words.Length == 3 && numeric && control?.slider != null:
				if (!Shown(words[1], control.gameObject)) return;
				// The value is set first so that the down handler reads the new slider value.
				control.slider.value = number;
				control.down();
				break;
			default:
				Console.WriteLine("unknown: " + line);
				return;
		}
		Engine.Frame();
	}

	static readonly string[] keys = { "Jump", "Fly", "Run", "Sprint" };

	static void Wait(float seconds)
	{
		// The frame count is seconds divided by frameTime, rounded to the nearest whole number (a
		// halfway value rounds to even). If frameTime were 0.02, wait 0.5 would run 25 frames.
		for (int i = 0; i < Math.Round(seconds / Engine.frameTime); i++) Engine.Frame();
	}

	// A control can be used only where the scene has it and it shows.
	static bool Shown(string name, GameObject control)
	{
		if (control == null) Console.WriteLine("no " + name + " here");
		else if (!control.activeInHierarchy) Console.WriteLine(name + " is hidden");
		return control != null && control.activeInHierarchy;
	}

	/// <summary>
	/// Searches depth-first: the object's own collider wins, then the first child subtree, in child
	/// order, that holds one. The result is null if none does.
	/// </summary>
	static Collider ColliderOf(GameObject o)
	{
		var collider = o.GetComponent<Collider>();
		for (int i = 0; collider == null && i < o.transform.childCount; i++) collider = ColliderOf(o.transform.GetChild(i).gameObject);
		return collider;
	}

	// Prints a public value of the object or of one of its components, such as `get timerBar fillAmount`.
	static void Get(string name, string member)
	{
		var o = Engine.Find(name);
		if (o != null)
			foreach (object part in new object[] { o }.Concat(o.components))
			{
				// The object comes first, then its components in order. On each part a field is
				// checked before a property. The format rounds numbers to three decimals, so
				// 0.99861 prints as 0.999, and other values print as they are.
				var f = part.GetType().GetField(member);
				var p = part.GetType().GetProperty(member);
				if (f == null && p == null) continue;
				Console.WriteLine(string.Format("{0} {1} = {2:0.###}", name, member, f != null ? f.GetValue(part) : p.GetValue(part)));
				return;
			}
		Console.WriteLine("unknown: get " + name + " " + member);
	}
}

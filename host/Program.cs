// The start: plays the levels in place of the Unity player and turns typed commands, one a line,
// into the user's touches, keys and button presses. See README.md for the commands.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Plays the game without a window, driven by typed commands. Run reads --prefs,
/// --populate-shortcut and --screen pairs, resets the shared statics of Player, Input, Time and
/// Scenes, and loads level 0. It then handles one command a line until quit or end of input, and
/// saves PlayerPrefs once at the end. Each line is echoed and dispatched by Command, and any
/// exception becomes an "error:" line while the loop goes on. Input commands set Input fields or
/// call scene components, then Frames advances the game and clears the input after each frame.
/// </summary>
public static class Program
{
	/// <summary>
	/// Frames run after every input command before the next line is read; wait alone works out its
	/// own count from seconds.
	/// </summary>
	const int framesPerCommand = 30;

	public static int Main(string[] args)
	{
		Run(args, Console.In, Console.Out);
		return 0;
	}

	public static void Run(string[] args, TextReader input, TextWriter output)
	{
		// Invariant culture keeps float.Parse and number printing on '.' decimals whatever the
		// machine locale, so "wait 0.5" and slider values read and print the same everywhere.
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		string prefs = "playerprefs.txt";
		// Statics are reset at the start of every Run, since Run is public and can be called again
		// in the same process with state left from an earlier call.
		Scenes.populateShortcut = false;
		// Options are read as flag-value pairs; an unknown flag skips its value too, and a last
		// flag with no value is ignored because i + 1 must stay in range.
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			if (args[i] == "--prefs") { prefs = args[i + 1]; }
			else if (args[i] == "--populate-shortcut") { Scenes.populateShortcut = args[i + 1] == "on"; }
			else if (args[i] == "--screen")
			{
				// For example "--screen 800x600" sets width 800 and height 600; this parsing runs
				// outside the command loop's try, so a malformed value ends Run with an exception.
				string[] size = args[i + 1].Split('x');
				Screen.width = int.Parse(size[0]);
				Screen.height = int.Parse(size[1]);
			}
		}
		Player.Out = output;
		Player.quitRequested = false;
		Time.frameCount = 0;
		PlayerPrefs.UseFile(prefs);
		Player.buildLevel = Scenes.Build;
		Player.LoadLevel(0);

		string line;
		// Ends when the quit command or the game sets quitRequested, or when input runs out;
		// Frames also checks the flag between frames.
		while (!Player.quitRequested && (line = input.ReadLine()) != null)
		{
			line = line.Trim();
			if (line.Length == 0) { continue; }
			output.WriteLine("> " + line);
			// Both the words and the whole line are passed, since show and type take the rest of
			// the line with its spaces. Methods called by reflection in Press wrap their
			// exceptions in TargetInvocationException, so the inner message is printed to show the
			// game's own error.
			try { Command(line.Split(' ', StringSplitOptions.RemoveEmptyEntries), line, output); }
			catch (Exception e) { output.WriteLine("error: " + (e is TargetInvocationException ? e.InnerException.Message : e.Message)); }
		}
		PlayerPrefs.Save();
	}

	static void Command(string[] words, string line, TextWriter output)
	{
		// words is never empty because blank lines were skipped and the line trimmed. A verb
		// containing a dot, such as "QuizController.SetQuestionLimit 25", is taken as Type.Method
		// followed by arguments.
		string verb = words[0];
		if (verb == "quit") { Player.quitRequested = true; }
		else if (verb == "show") { Show(output, words.Length > 1 ? line.Substring(5).Trim() : null); }
		else if (verb == "wait") { Frames((int)Math.Round(float.Parse(words[1]) / Player.deltaTime)); }
		else if (verb == "tap")
		{
			// A tap is one touch in Began phase plus a mouse press, with no position, so it
			// reaches code that reads either kind of input.
			Input.touches = new Touch[] { new Touch { phase = TouchPhase.Began } };
			Input.mouseDown = true;
			Frames(framesPerCommand);
		}
		else if (verb == "drag")
		{
			// Drag moves only horizontally, by the delta given as the single argument.
			Input.touches = new Touch[] { new Touch { phase = TouchPhase.Moved, deltaPosition = new Vector2(float.Parse(words[1]), 0) } };
			Frames(framesPerCommand);
		}
		else if (verb == "key")
		{
			// Key names match KeyCode members ignoring case; an unknown name throws and is printed
			// as an error.
			Input.keyDown = (KeyCode)Enum.Parse(typeof(KeyCode), words[1], true);
			Frames(framesPerCommand);
		}
		else if (verb == "type")
		{
			TouchScreenKeyboard keyboard = TouchScreenKeyboard.lastOpened;
			if (keyboard == null || !keyboard.active) { output.WriteLine("no keyboard is open"); return; }
			// Everything after "type " goes in with its inner spaces; a bare "type" gives empty
			// text.
			keyboard.text = line.Length > 4 ? line.Substring(5) : string.Empty;
			// The text sits in an active keyboard for one frame before the keyboard is closed, so
			// each of the two states lasts at least one frame.
			Frames(1);
			keyboard.active = false;
			Frames(framesPerCommand);
		}
		else if (verb == "fret") { Fret(int.Parse(words[1]), int.Parse(words[2]), output); }
		else if (verb == "note") { Note(int.Parse(words[1]), output); }
		else if (verb == "set") { Set(words[1], words[2], output); }
		else if (verb.Contains('.')) { Press(verb, words.Skip(1).ToArray(), output); }
		else { output.WriteLine("unknown command: " + verb); }
	}

	// Runs frames; the input of the command counts in the first frame only.
	static void Frames(int count)
	{
		// Stops early if a frame sets quitRequested.
		for (int i = 0; i < count && !Player.quitRequested; i++)
		{
			Player.Frame();
			Input.touches = new Touch[0];
			Input.keyDown = KeyCode.None;
			Input.mouseDown = false;
		}
	}

	// The first component of that type in the scene.
	static T Find<T>() where T : Component
	{
		// Objects are searched in scene order, so the earliest created wins; the result is null if
		// none has a T.
		foreach (GameObject obj in Player.scene)
		{
			T found = obj.GetComponent<T>();
			if (found != null) { return found; }
		}
		return null;
	}

	static void Fret(int s, int f, TextWriter output)
	{
		FretboardController fretboard = Find<FretboardController>();
		// s is the string (0-5) and f the fret (0-24) in the current handedness' button grid;
		// out-of-range values throw and are reported as errors. Hidden buttons are refused, as a
		// player couldn't press them.
		if (fretboard == null || !fretboard.stringButtonsCurrent[s].fretButtons[f].activeInHierarchy) { output.WriteLine("that button is hidden"); return; }
		AudioManager audio = Find<AudioManager>();
		// String and fret are set before PlayNote; fret 0, an open string, also selects that
		// string for tuning.
		audio.SetString(s);
		audio.SetFret(f);
		audio.PlayNote();
		if (f == 0) { fretboard.ChooseStringToTune(s); }
		Frames(framesPerCommand);
	}

	static void Note(int n, TextWriter output)
	{
		FretboardController fretboard = Find<FretboardController>();
		if (fretboard == null || !fretboard.choiceButtons[n].activeInHierarchy) { output.WriteLine("that button is hidden"); return; }
		// Runs, in order, the note toggle, the quiz answer check and the tuning choice for choice
		// button n (0-11).
		fretboard.ToggleNote(n);
		Find<QuizController>().CheckAnswer(n);
		fretboard.ChooseNoteToTune(n);
		Frames(framesPerCommand);
	}

	static void Set(string name, string value, TextWriter output)
	{
		// Matches the exact name among active objects only; the first in scene order wins.
		GameObject obj = Player.scene.Find(o => o.name == name && o.activeInHierarchy);
		if (obj == null) { output.WriteLine("no visible " + name); return; }
		Toggle toggle = obj.GetComponent<Toggle>();
		// Toggles take "on" as on and any other word as off; otherwise the object must have a
		// Slider, whose value is parsed as a float.
		if (toggle != null) { toggle.isOn = value == "on"; }
		else { obj.GetComponent<Slider>().value = float.Parse(value); }
		Frames(framesPerCommand);
	}

	// Presses a button: calls a public method of the scene's component of that type.
	static void Press(string verb, string[] args, TextWriter output)
	{
		string[] parts = verb.Split('.');
		MonoBehaviour target = null;
		foreach (GameObject obj in Player.scene)
		{
			// Only the first MonoBehaviour on each object is checked, and it must match the type's
			// short name and be active.
			MonoBehaviour mb = obj.GetComponent<MonoBehaviour>();
			if (mb != null && mb.GetType().Name == parts[0] && obj.activeInHierarchy) { target = mb; break; }
		}
		if (target == null) { output.WriteLine("no visible " + parts[0]); return; }
		// Overloads are told apart only by argument count; the first method with that count is
		// used.
		MethodInfo method = target.GetType().GetMethods().FirstOrDefault(m => m.Name == parts[1] && m.GetParameters().Length == args.Length);
		if (method == null) { output.WriteLine("no " + verb + " with " + args.Length + " arguments"); return; }
		// Each word is converted to its parameter's type, e.g. "25" to an int for an int
		// parameter.
		object[] values = method.GetParameters().Select((p, i) => Convert.ChangeType(args[i], p.ParameterType, CultureInfo.InvariantCulture)).ToArray();
		method.Invoke(target, values);
		Frames(framesPerCommand);
	}

	// Prints each active object with its text, toggle, slider or sprite and any non-zero
	// position, then the fretboard as six rows of 25 cells; with a word, only lines holding it.
	static void Show(TextWriter output, string word)
	{
		FretboardController fretboard = Find<FretboardController>();
		foreach (GameObject obj in Player.scene)
		{
			// Tagged objects, which Scenes makes the controllers, and fret buttons, "lefty fret"
			// ones included, are left out; the grid below prints the current buttons instead.
			if (!obj.activeInHierarchy || obj.tag != null || obj.name.Contains("fret ")) { continue; }
			string text = obj.name;
			Text label = obj.GetComponent<Text>();
			if (label != null) { text += " \"" + label.text + "\""; }
			Toggle toggle = obj.GetComponent<Toggle>();
			if (toggle != null) { text += toggle.isOn ? " [x]" : " [ ]"; }
			Slider slider = obj.GetComponent<Slider>();
			if (slider != null) { text += " = " + slider.value; }
			Image image = obj.GetComponent<Image>();
			if (image != null && image.sprite != null) { text += " sprite " + image.sprite.name; }
			Vector3 pos = obj.transform.position;
			// A position at the origin is not printed.
			if (pos.x != 0 || pos.y != 0 || pos.z != 0) { text += " at (" + pos.x + ", " + pos.y + ", " + pos.z + ")"; }
			Print(output, word, text);
		}
		if (fretboard == null || fretboard.stringButtonsCurrent == null) { return; }
		for (int s = 0; s < 6; s++)
		{
			GameObject[] row = fretboard.stringButtonsCurrent[s].fretButtons;
			// Each cell is the button's text with spaces as underscores, "_" for empty text and
			// "." for a hidden button.
			Print(output, word, "string " + s + ": " + string.Join(" ", row.Select(b => b.activeInHierarchy ? Cell(b.GetComponent<Text>().text) : ".")));
			Print(output, word, "colour " + s + ": " + string.Join(" ", row.Select(b => b.activeInHierarchy ? b.GetComponent<Button>().colors.normalColor.ToString() : ".")));
		}
	}

	static string Cell(string text) { return text.Length == 0 ? "_" : text.Replace(' ', '_'); }

	static void Print(TextWriter output, string word, string text)
	{
		// Case-sensitive substring filter; a null word prints every line.
		if (word == null || text.Contains(word)) { output.WriteLine(text); }
	}
}

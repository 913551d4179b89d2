// Builds the app's three levels in code, as the editor's inspector would have filled them: level 0
// boots, level 1 is the loading screen, level 2 the main scene. Art and sound are blank
// placeholders named for what they are.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Every builder creates its GameObjects through Obj, whose constructor adds them to Player.scene,
/// so creation order here is the scene order that Program's lookups search.
/// </summary>
static class Scenes
{
	/// <summary>
	/// Note names by pitch class, 0 for C to 11 for B; the sharp and flat spellings line up by
	/// index, e.g. 1 is "C#" and "Db".
	/// </summary>
	static readonly string[] sharpNames = { "C", "C#", "D", "D#", "E", "F", "F#", "G", "G#", "A", "A#", "B" };
	static readonly string[] flatNames = { "C", "Db", "D", "Eb", "E", "F", "Gb", "G", "Ab", "A", "Bb", "B" };
	/// <summary>
	/// Open-string pitch classes of standard tuning, string 0 first: E B G D A E by sharpNames;
	/// string 5 is the one the "Low E Naturals" lesson uses.
	/// </summary>
	static readonly int[] standard = { 4, 11, 7, 2, 9, 4 };
	/// <summary>
	/// Pitch classes of C D E F G A B, the notes without sharps or flats.
	/// </summary>
	static readonly int[] naturals = { 0, 2, 4, 5, 7, 9, 11 };
	// Ticks StatsManager.enablePopulateShortcut in the main scene (host setting --populate-shortcut on).
	public static bool populateShortcut;

	/// <summary>
	/// Any level other than 0 or 1, negative ones included, builds the main scene.
	/// </summary>
	public static void Build(int level)
	{
		if (level == 0) { Boot(); }
		else if (level == 1) { Loading(); }
		else { MainScene(); }
	}

	/// <summary>
	/// The parent is linked before active is set; an object under an inactive parent reports
	/// activeInHierarchy false whatever its own flag.
	/// </summary>
	static GameObject Obj(string name, GameObject parent = null, bool active = true)
	{
		GameObject obj = new GameObject(name);
		if (parent != null) { obj.transform.parent = parent.transform; }
		obj.SetActive(active);
		return obj;
	}

	static GameObject Label(string name, GameObject parent, string text, bool active = true)
	{
		GameObject obj = Obj(name, parent, active);
		// The Text component is what Program.Show prints and what fret cells read.
		obj.AddComponent<Text>().text = text;
		return obj;
	}

	static GameObject Btn(string name, GameObject parent, string text, bool active = true)
	{
		// A button is a label plus a Button, so its caption is its Text.
		GameObject obj = Label(name, parent, text, active);
		obj.AddComponent<Button>();
		return obj;
	}

	static GameObject Tog(string name, GameObject parent, bool on, ToggleGroup group = null)
	{
		GameObject obj = Obj(name, parent);
		Toggle toggle = obj.AddComponent<Toggle>();
		if (group != null) { toggle.group = group; }
		toggle.isOn = on;
		return obj;
	}

	static GameObject Sld(string name, GameObject parent, float min, float max, float value)
	{
		GameObject obj = Obj(name, parent);
		Slider slider = obj.AddComponent<Slider>();
		slider.minValue = min;
		slider.maxValue = max;
		slider.value = value;
		return obj;
	}

	static GameObject ScrollView(string name, GameObject parent)
	{
		GameObject obj = Obj(name, parent);
		// The ScrollRect and its vertical Scrollbar sit on the same object; buttons made with this
		// object as parent become its children.
		obj.AddComponent<ScrollRect>().verticalScrollbar = obj.AddComponent<Scrollbar>();
		return obj;
	}

	static GameObject[] Many(int count, Func<int, GameObject> make)
	{
		GameObject[] objs = new GameObject[count];
		// make gets each index from 0 to count-1 in order, which the callers use in names, e.g.
		// "choiceButtons[3]".
		for (int i = 0; i < count; i++) { objs[i] = make(i); }
		return objs;
	}

	static T Controller<T>(string tag) where T : MonoBehaviour, new()
	{
		GameObject obj = Obj(tag);
		// Name and tag are the same string, so GameObject.FindWithTag(tag) finds the controller
		// and Program.Show skips it as a tagged object.
		obj.tag = tag;
		return obj.AddComponent<T>();
	}

	/// <summary>
	/// The toggle's new value is dropped; the handler is called with no arguments.
	/// </summary>
	static void OnToggle(GameObject obj, Action handler) { obj.GetComponent<Toggle>().onValueChanged += on => handler(); }

	static void Boot()
	{
		// Level 0 holds only a LoadScene set to load level 1 on start.
		LoadScene boot = Obj("boot").AddComponent<LoadScene>();
		boot.loadOnStart = true;
		boot.sceneIndex = 1;
	}

	static void Loading()
	{
		LoadScene loader = Obj("loadScene").AddComponent<LoadScene>();
		loader.sceneIndex = 2;
		loader.waitDuration = 2.0f;
		// The loading label starts inactive while the animation object is active.
		loader.loadingText = Label("loadingText", null, "Loading...", false);
		GameObject animObj = Obj("loadingAnimation");
		animObj.AddComponent<Image>();
		SpriteAnimation anim = animObj.AddComponent<SpriteAnimation>();
		anim.frames = new Sprite[] { new Sprite("blank frame 1"), new Sprite("blank frame 2"), new Sprite("blank frame 3") };
		anim.autoPlay = true;
		anim.frameDelay = 0.2f;
	}

	static void MainScene()
	{
		// Each controller gets its own tagged object, created before any UI, so the controllers
		// come first in scene order.
		MainController main = Controller<MainController>("Main");
		// Main and AudioManager each get an AudioSource, which Component.audio looks up on the
		// same object.
		main.gameObject.AddComponent<AudioSource>();
		FretboardController fretboard = Controller<FretboardController>("Fretboard");
		AudioManager audio = Controller<AudioManager>("AudioManager");
		audio.gameObject.AddComponent<AudioSource>();
		QuizController quiz = Controller<QuizController>("QuizController");
		LessonController lesson = Controller<LessonController>("LessonController");
		StatsManager stats = Controller<StatsManager>("StatsManager");
		TutorialController tutorial = Controller<TutorialController>("TutorialController");

		// Main screen
		main.isFreeVersion = true;
		main.startupClips = new AudioClip[] { new AudioClip("startup clip 1"), new AudioClip("startup clip 2") };
		main.startupParent = Obj("startupParent");
		main.startupParent.AddComponent<Image>().sprite = new Sprite("blank logos");
		main.menuButton = Btn("menuButton", null, "Menu");
		main.optionsButton = Btn("optionsButton", null, "Options");
		// menuParent is created inactive, so newQuizButton under it stays hidden until menuParent
		// is activated, although the button itself is active.
		main.menuParent = Obj("menuParent", null, false);
		quiz.newQuizButton = Btn("newQuizButton", main.menuParent, "New Quiz");
		main.optionsParent = Obj("optionsParent", null, false);
		main.tuningWindow = Obj("tuningWindow", null, false);
		main.overallStatsWindow = Obj("overallStatsWindow", null, false);
		main.upgradeButton = Btn("upgradeButton", null, "Upgrade", false);
		main.upgradeWindow = Obj("upgradeWindow", null, false);
		main.backToQuitDelay = 2.0f;
		main.backToQuitMessage = Label("backToQuitMessage", null, "Press back again to quit", false);
		main.rateItWindow = Obj("rateItWindow", null, false);

		// Options
		fretboard.handednessButton = Btn("handednessButton", main.optionsParent, "Switch To Lefty");
		// Options start with fret markers on, the scroll multiplier at 1 within 0.5-2, and sound
		// on.
		fretboard.fretMarkersToggle = Tog("fretMarkersToggle", main.optionsParent, true);
		fretboard.scrollMultSlider = Sld("scrollMultSlider", main.optionsParent, 0.5f, 2.0f, 1.0f);
		audio.soundToggle = Tog("soundToggle", main.optionsParent, true);

		// Fretboard data
		fretboard.chromaticScale = new FretboardController.Note[12];
		// Colours run from (0.2, 0.5, 0.9) for C to (0.75, 0.5, 0.35) for B in steps of 0.05;
		// clips are named by sharp name, e.g. "C# low".
		for (int i = 0; i < 12; i++)
		{
			string n = sharpNames[i];
			fretboard.chromaticScale[i] = new FretboardController.Note {
				nameSharp = n, nameFlat = flatNames[i], noteColor = new Color(0.2f + i * 0.05f, 0.5f, 0.9f - i * 0.05f),
				clipLow = new AudioClip(n + " low"), clipMid = new AudioClip(n + " mid"), clipHigh = new AudioClip(n + " high"), clipVocal = new AudioClip(n + " vocal") };
		}
		fretboard.strings = new FretboardController.String[6];
		fretboard.stringLabels = new string[6];
		for (int s = 0; s < 6; s++)
		{
			// Strings are named "String 1" to "String 6" for indices 0 to 5, and their note lists
			// start empty.
			fretboard.strings[s] = new FretboardController.String { nameOrder = "String " + (s + 1), rootNoteIndex = standard[s], notes = new List<FretboardController.Note>() };
			fretboard.stringLabels[s] = "String " + (s + 1);
		}
		fretboard.fretLabels = new string[25];
		// There are 25 labels, from "Fret 0" for the open string up to "Fret 24".
		for (int f = 0; f < 25; f++) { fretboard.fretLabels[f] = "Fret " + f; }
		fretboard.freeView = true;
		fretboard.speedAdjustValue = 2.0f;
		fretboard.statsObject = stats.gameObject;
		fretboard.mainObject = main.gameObject;
		fretboard.quizObject = quiz.gameObject;
		fretboard.lessonObject = lesson.gameObject;

		// Fretboard objects, right- and left-handed
		fretboard.fretboardImage = Obj("fretboardImage");
		fretboard.guitarBodyImage = Obj("guitarBodyImage");
		fretboard.fretboardButtonsParent = Obj("fretboardButtonsParent");
		fretboard.fretboardImageLefty = Obj("fretboardImageLefty");
		fretboard.guitarBodyImageLefty = Obj("guitarBodyImageLefty");
		fretboard.fretboardButtonsParentLefty = Obj("fretboardButtonsParentLefty");
		// Builds two 6×25 grids, one per handedness; the button names contain "fret ", so
		// Program.Show lists them only through the grid.
		fretboard.stringButtons = Columns("fret", fretboard.fretboardButtonsParent);
		fretboard.stringButtonsLefty = Columns("lefty fret", fretboard.fretboardButtonsParentLefty);
		fretboard.fretMarkers = Obj("fretMarkers", fretboard.fretboardImage);
		fretboard.fretMarkers.AddComponent<AdjustFretMarkersForScreenRatio>();
		// The left-handed markers start inactive; the right-handed ones are active.
		fretboard.fretMarkersLefty = Obj("fretMarkersLefty", fretboard.fretboardImageLefty, false);
		fretboard.fretMarkersLefty.AddComponent<AdjustFretMarkersForScreenRatio>();
		GameObject choiceParent = Obj("choiceButtons");
		// Twelve choice buttons, each index being the pitch class of its sharp name, which is the
		// n the note command takes.
		fretboard.choiceButtons = Many(12, i => Btn("choiceButtons[" + i + "]", choiceParent, sharpNames[i]));
		fretboard.sharpsButton = Btn("sharpsButton", null, "#");
		fretboard.tuneHelpA = Label("tuneHelpA", null, "Tap the string to tune", false);
		fretboard.tuneHelpB = Label("tuneHelpB", null, "Choose its new note", false);

		// Tuning
		fretboard.tuningPresets = new List<FretboardController.TuningPreset> {
			new FretboardController.TuningPreset { name = "Standard", useSharps = true, roots = standard },
			new FretboardController.TuningPreset { name = "Drop D", useSharps = true, roots = new int[] { 4, 11, 7, 2, 9, 2 } },
			new FretboardController.TuningPreset { name = "Half Step Down", useSharps = false, roots = new int[] { 3, 10, 6, 1, 8, 3 } } };
		// The scroll view is a child of tuningWindow, so its preset buttons are visible only while
		// that window is active.
		fretboard.presetScrollView = ScrollView("tuning.presetScrollView", main.tuningWindow);
		// Eleven buttons, each given its own index through LoadTuningPreset on the next line.
		fretboard.tuningPresetButtons = Many(11, i => Btn("tuningPresetButtons[" + i + "]", fretboard.presetScrollView, string.Empty));
		for (int i = 0; i < 11; i++) { fretboard.tuningPresetButtons[i].AddComponent<LoadTuningPreset>().tuningPresetIndex = i; }
		fretboard.newTuningPresetButton = Btn("newTuningPresetButton", main.tuningWindow, "New Tuning");

		// Sound
		audio.openNotes = new AudioClip[6];
		audio.fretMods = new float[25];
		// Pitch multiplier per fret, one equal-tempered semitone each: fret 0 gives 1, fret 7
		// about 1.498, fret 12 exactly 2, fret 24 gives 4.
		for (int f = 0; f < 25; f++) { audio.fretMods[f] = Mathf.Pow(2.0f, f / 12.0f); }
		audio.missedNotes = new AudioClip[] { new AudioClip("miss clip 1"), new AudioClip("miss clip 2") };

		// The quiz and lesson objects must exist before the handler wiring at the end, which reads
		// quiz.noteCheck, the other quiz toggles and lesson.delaySlider.
		BuildQuiz(quiz, fretboard);
		BuildLesson(lesson, fretboard);

		// Stats
		stats.oaCorrect = Label("oaCorrect", main.overallStatsWindow, string.Empty);
		stats.oaQuestions = Label("oaQuestions", main.overallStatsWindow, string.Empty);
		stats.oaPercent = Label("oaPercent", main.overallStatsWindow, string.Empty);
		stats.oaAverageTime = Label("oaAverageTime", main.overallStatsWindow, string.Empty);
		stats.oaBestTime = Label("oaBestTime", main.overallStatsWindow, string.Empty);
		stats.oaLessonsCompleted = Label("oaLessonsCompleted", main.overallStatsWindow, string.Empty);
		// Read from the static at build time, so --populate-shortcut applies every time the main
		// scene is built.
		stats.enablePopulateShortcut = populateShortcut;
		stats.positionStatsWindow = Obj("positionStatsWindow", null, false);
		stats.positionStatsLabel = Label("positionStatsLabel", stats.positionStatsWindow, string.Empty);

		// Tutorial and tips
		tutorial.beginDelay = 5.0f;
		tutorial.betweenTipsDelay = 20.0f;
		tutorial.showTipDelay = 1.0f;
		tutorial.chromaticScaleWindow = Obj("chromaticScaleWindow", null, false);
		// Names run from "textA" to "textF" via 'A' + i, and all start inactive.
		GameObject[] texts = Many(6, i => Label("text" + (char)('A' + i), tutorial.chromaticScaleWindow, "Chromatic scale text " + (char)('A' + i), false));
		tutorial.textA = texts[0]; tutorial.textB = texts[1]; tutorial.textC = texts[2];
		tutorial.textD = texts[3]; tutorial.textE = texts[4]; tutorial.textF = texts[5];
		tutorial.skipButton = Btn("skipButton", tutorial.chromaticScaleWindow, "Skip", false);
		tutorial.tipWindows = new TutorialController.TipWindow[3];
		for (int t = 0; t < 3; t++)
		{
			// Each tip window starts inactive, hiding its two pages and its Next and Close
			// buttons, which are themselves active. Many calls its lambda at once, so the shared
			// loop variable t still holds this window's number.
			GameObject window = Obj("tipWindows[" + t + "]", null, false);
			tutorial.tipWindows[t] = new TutorialController.TipWindow {
				window = window,
				pages = Many(2, p => Label("tip " + (t + 1) + " page " + (p + 1), window, "Tip " + (t + 1) + ", page " + (p + 1))),
				nextButton = Btn("tip " + (t + 1) + " nextButton", window, "Next"),
				closeButton = Btn("tip " + (t + 1) + " closeButton", window, "Close") };
		}
		tutorial.tipChoiceMenu = Obj("tipChoiceMenu", null, false);

		// Toggles and sliders call their handlers
		OnToggle(audio.soundToggle, audio.UpdateSoundOn);
		OnToggle(fretboard.fretMarkersToggle, fretboard.UpdateFretMarkers);
		// The slider's new value is ignored; SetScrollMult and SetDelay take no argument.
		fretboard.scrollMultSlider.GetComponent<Slider>().onValueChanged += v => fretboard.SetScrollMult();
		// On a delay change, SetDelay runs before UpdatePresetWindow.
		lesson.delaySlider.GetComponent<Slider>().onValueChanged += v => { lesson.SetDelay(); lesson.UpdatePresetWindow(); };
		// Both type toggles share typeGroup; noteCheck passes 0 and positionCheck passes 1.
		OnToggle(quiz.noteCheck, () => quiz.ToggleQuizType(0));
		OnToggle(quiz.positionCheck, () => quiz.ToggleQuizType(1));
		OnToggle(quiz.restrictChoicesToggle, quiz.ToggleUseAllPositions);
		// The two limit toggles set limits of 10 and 25 questions.
		OnToggle(quiz.questionLimitToggles[0], () => quiz.SetQuestionLimit(10));
		OnToggle(quiz.questionLimitToggles[1], () => quiz.SetQuestionLimit(25));
		OnToggle(quiz.timerToggle, quiz.ToggleTimer);
	}

	static FretboardController.ButtonColumn[] Columns(string name, GameObject parent)
	{
		FretboardController.ButtonColumn[] columns = new FretboardController.ButtonColumn[6];
		for (int s = 0; s < 6; s++)
		{
			// Button names are the name, then "s,f", e.g. "fret 2,7" for string 2, fret 7; every
			// cell starts with empty text, which Program.Show prints as "_".
			columns[s] = new FretboardController.ButtonColumn { fretButtons = Many(25, f => Btn(name + " " + s + "," + f, parent, string.Empty)) };
		}
		return columns;
	}

	// Toggles for choosing strings, frets, notes, a scale and a key, named with the owner's prefix.
	static void Choices(string prefix, GameObject setup, GameObject scaleWindow, int frets, out GameObject[] strings, out GameObject[] fretChoices,
		out GameObject[] notes, out GameObject[] scales, out GameObject[] keys)
	{
		// All string, fret and note choices start off; there are 25 fret choices for quizzes and
		// 19 for lessons.
		strings = Many(6, i => Tog(prefix + "stringChoices[" + i + "]", setup, false));
		fretChoices = Many(frets, i => Tog(prefix + "fretChoices[" + i + "]", setup, false));
		notes = Many(12, i => Tog(prefix + "noteChoices[" + i + "]", setup, false));
		// A scale and a key are always chosen, Major and C first, as groups that can't be switched off keep them.
		ToggleGroup scaleGroup = new ToggleGroup();
		ToggleGroup keyGroup = new ToggleGroup();
		// Only index 0 starts on in each group: Major among scales and C among keys.
		scales = Many(2, i => Tog(prefix + "scaleToggles[" + i + "]", scaleWindow, i == 0, scaleGroup));
		keys = Many(12, i => Tog(prefix + "keyToggles[" + i + "]", scaleWindow, i == 0, keyGroup));
	}

	// The positions (string by string) of frets 0 to lastFret whose standard-tuning note is listed.
	static List<int[]> Positions(int[] strings, int lastFret, int[] notes)
	{
		List<int[]> positions = new List<int[]>();
		// Positions come string by string, then fret by fret, always from standard tuning.
		// Example: strings {5}, lastFret 12 and naturals give frets 0, 1, 3, 5, 7, 8, 10 and 12,
		// since (4 + f) % 12 is then 4, 5, 7, 9, 11, 0, 2, 4.
		foreach (int s in strings)
		{
			for (int f = 0; f <= lastFret; f++)
			{
				if (Array.IndexOf(notes, (standard[s] + f) % 12) >= 0) { positions.Add(new int[] { s, f }); }
			}
		}
		return positions;
	}

	static readonly int[] allStrings = { 0, 1, 2, 3, 4, 5 };
	static readonly int[] allNotes = { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11 };

	static QuizController.QuizPreset QuizPreset(string name, List<int[]> positions, int[] notes, bool forceAll = false)
	{
		QuizController.QuizPreset preset = new QuizController.QuizPreset { name = name, forceAllPositions = forceAll };
		// Questions keep the order of the positions; forceAllPositions stays false unless asked
		// for.
		foreach (int[] p in positions) { preset.questionList.Add(new QuizController.RandomQuestion(p[0], p[1])); }
		preset.noteList.AddRange(notes);
		return preset;
	}

	static LessonController.LessonPreset LessonPreset(string name, List<int[]> positions, int[] notes)
	{
		LessonController.LessonPreset preset = new LessonController.LessonPreset { name = name };
		foreach (int[] p in positions) { preset.lessonList.Add(new LessonController.LessonPosition(p[0], p[1])); }
		preset.noteList.AddRange(notes);
		return preset;
	}

	static void BuildQuiz(QuizController quiz, FretboardController fretboard)
	{
		quiz.fretboardControllerObject = fretboard.gameObject;
		quiz.presetWindow = Obj("quiz.presetWindow", null, false);
		ToggleGroup typeGroup = new ToggleGroup();
		// The note quiz starts chosen and the position quiz does not; the two share typeGroup.
		quiz.noteCheck = Tog("quiz.noteCheck", quiz.presetWindow, true, typeGroup);
		quiz.positionCheck = Tog("quiz.positionCheck", quiz.presetWindow, false, typeGroup);
		quiz.restrictChoicesToggle = Tog("quiz.restrictChoicesToggle", quiz.presetWindow, true);
		// Unlike the type, scale and key groups, this one allows switching off, so both limit
		// toggles can start off.
		ToggleGroup limitGroup = new ToggleGroup { allowSwitchOff = true };
		quiz.questionLimitToggles = new GameObject[] { Tog("quiz.questionLimitToggles[0]", quiz.presetWindow, false, limitGroup), Tog("quiz.questionLimitToggles[1]", quiz.presetWindow, false, limitGroup) };
		quiz.timerToggle = Tog("quiz.timerToggle", quiz.presetWindow, true);
		quiz.presetScrollView = ScrollView("quiz.presetScrollView", quiz.presetWindow);
		// Ten preset buttons and the custom button live in the scroll view inside presetWindow.
		quiz.presetButtons = Many(10, i => Btn("quiz.presetButtons[" + i + "]", quiz.presetScrollView, string.Empty));
		quiz.customButton = Btn("quiz.customButton", quiz.presetScrollView, "Custom Quiz");

		quiz.setupParent = Obj("quiz.setupParent", null, false);
		quiz.scaleFilterButton = Btn("quiz.scaleFilterButton", quiz.setupParent, "Filter by Scale");
		quiz.scaleFilterWindow = Obj("quiz.scaleFilterWindow", null, false);
		// Quiz choices use the "quiz." prefix and 25 frets.
		Choices("quiz.", quiz.setupParent, quiz.scaleFilterWindow, 25, out quiz.stringChoices, out quiz.fretChoices, out quiz.noteChoices, out quiz.scaleToggles, out quiz.keyToggles);
		quiz.emptyListWarning = Label("quiz.emptyListWarning", quiz.setupParent, "No positions match these choices", false);
		quiz.emptyListWarningDelay = 2.0f;

		quiz.quizPanelParent = Obj("quiz.quizPanelParent", null, false);
		quiz.quizTitle = Label("quiz.quizTitle", quiz.quizPanelParent, "Quiz");
		quiz.quizTitleLefty = Label("quiz.quizTitleLefty", quiz.quizPanelParent, "Quiz", false);
		quiz.progressLabel = Label("quiz.progressLabel", quiz.quizPanelParent, string.Empty);
		quiz.bigNote = Btn("quiz.bigNote", quiz.quizPanelParent, string.Empty);
		quiz.bigNoteColorNeutral = Color.white;
		quiz.positionDisplay = Obj("quiz.positionDisplay", quiz.quizPanelParent);
		quiz.correct = Label("quiz.correct", quiz.quizPanelParent, "Correct!", false);
		quiz.incorrect = Label("quiz.incorrect", quiz.quizPanelParent, "Incorrect", false);
		quiz.promptText = Label("quiz.promptText", quiz.quizPanelParent, string.Empty);
		quiz.timerObject = Label("quiz.timerObject", quiz.quizPanelParent, string.Empty);
		quiz.timerSObject = Label("quiz.timerSObject", quiz.quizPanelParent, "s");

		quiz.summaryParent = Obj("quiz.summaryParent", null, false);
		quiz.numberCorrectObject = Label("quiz.numberCorrectObject", quiz.summaryParent, string.Empty);
		quiz.numberCorrectPercentObject = Label("quiz.numberCorrectPercentObject", quiz.summaryParent, string.Empty);
		quiz.timerAverageObject = Label("quiz.timerAverageObject", quiz.summaryParent, string.Empty);
		quiz.timerBestObject = Label("quiz.timerBestObject", quiz.summaryParent, string.Empty);

		// Each scale expands to 12 keys, one per root.
		quiz.scaleList = new List<QuizController.MusicScale> { Scale("Major", new int[] { 0, 2, 4, 5, 7, 9, 11 }), Scale("Minor", new int[] { 0, 2, 3, 5, 7, 8, 10 }) };
		// Open Strings asks the 6 open strings with all 12 notes; "Naturals, Frets 0-5" covers 24
		// positions, four per string; the whole-board preset goes to fret 12 and sets
		// forceAllPositions.
		quiz.quizPresets = new List<QuizController.QuizPreset> {
			QuizPreset("Open Strings", Positions(allStrings, 0, allNotes), allNotes),
			QuizPreset("Naturals, Frets 0-5", Positions(allStrings, 5, naturals), naturals),
			QuizPreset("Naturals, Whole Board", Positions(allStrings, 12, naturals), naturals, true) };
		quiz.stringsList = new List<QuizController.String>();
		quiz.questionList = new List<QuizController.RandomQuestion>();
	}

	static QuizController.MusicScale Scale(string name, int[] intervals)
	{
		QuizController.MusicScale scale = new QuizController.MusicScale { name = name };
		for (int root = 0; root < 12; root++)
		{
			// Keys are named by sharp name. Example: Major on root 2 gives "D" with notes 2, 4, 6,
			// 7, 9, 11, 1, wrapping with % 12.
			QuizController.MusicKey key = new QuizController.MusicKey { name = sharpNames[root], rootIndex = root };
			foreach (int step in intervals) { key.notes.Add((root + step) % 12); }
			scale.keyList.Add(key);
		}
		return scale;
	}

	static void BuildLesson(LessonController lesson, FretboardController fretboard)
	{
		lesson.lessonMenu = Obj("lesson.lessonMenu", null, false);
		lesson.presetScrollView = ScrollView("lesson.presetScrollView", lesson.lessonMenu);
		lesson.presetButtons = Many(10, i => Btn("lesson.presetButtons[" + i + "]", lesson.presetScrollView, string.Empty));
		lesson.customButton = Btn("lesson.customButton", lesson.presetScrollView, "Custom Lesson");
		// The delay slider runs from 0 to 4.5 and starts at 3.
		lesson.delaySlider = Sld("lesson.delaySlider", lesson.lessonMenu, 0.0f, 4.5f, 3.0f);
		lesson.delayTypeLabel = Label("lesson.delayTypeLabel", lesson.lessonMenu, string.Empty);

		lesson.customLessonMenu = Obj("lesson.customLessonMenu", null, false);
		lesson.scaleFilterButton = Btn("lesson.scaleFilterButton", lesson.customLessonMenu, "Filter by Scale");
		lesson.scaleFilterWindow = Obj("lesson.scaleFilterWindow", null, false);
		// Lesson choices use the "lesson." prefix and 19 frets.
		Choices("lesson.", lesson.customLessonMenu, lesson.scaleFilterWindow, 19, out lesson.stringChoices, out lesson.fretChoices, out lesson.noteChoices, out lesson.scaleToggles, out lesson.keyToggles);
		lesson.emptyListWarning = Label("lesson.emptyListWarning", lesson.customLessonMenu, "No positions match these choices", false);
		lesson.emptyListWarningDelay = 2.0f;

		// Unlike the quiz panels, the lesson window starts active.
		lesson.lessonWindow = Obj("lesson.lessonWindow");
		lesson.lessonTitle = Label("lesson.lessonTitle", lesson.lessonWindow, "Lesson");
		lesson.lessonTitleLefty = Label("lesson.lessonTitleLefty", lesson.lessonWindow, "Lesson", false);
		lesson.stepNumber = Label("lesson.stepNumber", lesson.lessonWindow, string.Empty);
		lesson.instructionA = Label("lesson.instructionA", lesson.lessonWindow, string.Empty);
		lesson.instructionB = Label("lesson.instructionB", lesson.lessonWindow, string.Empty);
		// These fretboard fields are parented under the lesson window, so they show and hide with
		// it.
		fretboard.lessonStringFretLabel = Label("lessonStringFretLabel", lesson.lessonWindow, string.Empty);
		fretboard.lessonBigNoteSharp = Btn("lessonBigNoteSharp", lesson.lessonWindow, string.Empty);
		fretboard.lessonBigNoteFlat = Btn("lessonBigNoteFlat", lesson.lessonWindow, string.Empty);
		// The complete window is a single label that starts hidden.
		lesson.completeWindow = Label("lesson.completeWindow", null, "Lesson complete", false);

		// Open Strings gives 6 positions with all notes; Low E Naturals gives the eight string-5
		// positions traced in Positions.
		lesson.presetList = new List<LessonController.LessonPreset> {
			LessonPreset("Open Strings", Positions(allStrings, 0, allNotes), allNotes),
			LessonPreset("Low E Naturals", Positions(new int[] { 5 }, 12, naturals), naturals) };
	}
}

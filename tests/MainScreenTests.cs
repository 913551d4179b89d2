/*
 * Checks the main screen through Session command scripts: the startup logos and their clip, the
 * menu and options windows, the Escape-to-quit flow with its rating prompt, and the free
 * fretboard. For the fretboard it covers names, pitches, flats, hidden notes, scrolling, the
 * left-handed board and the fret markers. A setting changed before "quit" is expected back in the
 * next Play on the same session, which is how saving is tested. Strings count from 0 at the high
 * E, as the open-string names printed for strings 0, 1 and 5 show.
 */
using Xunit;

public class MainScreenTests
{
	[Fact]
	public void LogosPlayAStartupClipWhenSoundIsOnAndGoOnATap()
	{
		// Only this test uses new Session() rather than Session.Seen(). After "wait 2.6" the
		// startup clip and logos are printed. After the tap, "show startupParent" prints nothing
		// and the upgrade button reads "Upgrade".
		Session session = new Session();
		string output = session.Run("wait 2.6", "show startupParent", "show upgrade", "tap", "show startupParent", "show upgrade");
		Assert.Contains("play startup clip", output);
		Assert.Contains("startupParent sprite blank logos", output);
		Assert.EndsWith("> show upgrade\nupgradeButton \"Upgrade\"\n", output.Replace("\r", string.Empty));
		Assert.DoesNotContain("> show startupParent\nstartupParent", output.Substring(output.IndexOf("> tap")));
		// With soundToggle off and saved by quit, a fresh run through the logos and a fret press
		// prints no "play" line at all.
		session.Play("MainController.OpenOptions true", "set soundToggle off", "quit");
		Assert.DoesNotContain("play", session.Run("wait 2.6", "tap", "fret 0 3"));
	}

	[Fact]
	public void MenuAndOptionsOpenAndCloseWithTheSavedSettings()
	{
		Session session = Session.Seen();
		string output = session.Play("MainController.OpenMenu true", "show menuParent", "MainController.OpenMenu true", "show menuParent",
			"MainController.OpenOptions true", "show optionsParent", "set fretMarkersToggle off", "set scrollMultSlider 1.5", "quit");
		// OpenMenu true toggles the menu: the second call closes it, so the second "show
		// menuParent" prints nothing before the next command.
		Assert.Contains("> show menuParent\nmenuParent\n> MainController.OpenMenu true\n> show menuParent\n> MainController", output.Replace("\r", string.Empty));
		Assert.Contains("optionsParent", output);
		// The next Play reads the saved options back: markers off, sound still on, scroll speed
		// 1.5. A second OpenOptions true closes the window, so no optionsParent line follows the
		// last show.
		output = session.Play("MainController.OpenOptions true", "show Toggle", "show Slider", "show handed", "MainController.OpenOptions true", "show optionsParent");
		Assert.Contains("fretMarkersToggle [ ]", output);
		Assert.Contains("soundToggle [x]", output);
		Assert.Contains("scrollMultSlider = 1.5", output);
		Assert.Contains("handednessButton \"Switch To Lefty\"", output);
		Assert.Null(Session.Last(output.Substring(output.LastIndexOf("> show optionsParent")), "optionsParent"));
	}

	[Fact]
	public void EscapeTwiceAsksForARatingThenQuitsAndARatedAppQuitsAtOnce()
	{
		Session session = Session.Seen();
		// The first Escape prints a prompt that is gone 2.5 seconds later. Two presses after that
		// open rateItWindow, and declining with OpenRateItWindow false ends the output with
		// "quit".
		string output = session.Play("key Escape", "show backTo", "wait 2.5", "show backTo", "key Escape", "key Escape", "show rateIt", "MainController.OpenRateItWindow false", "show");
		Assert.Contains("backToQuitMessage \"Press back again to quit\"", output);
		Assert.Contains("> wait 2.5\n> show backTo\n> key Escape", output.Replace("\r", string.Empty));
		Assert.Contains("rateItWindow", output);
		Assert.EndsWith("quit\n", output.Replace("\r", string.Empty));
		// URLs come out as "open " lines from Application.OpenURL. After GoToRateApp, ExitApp in
		// the next Play quits at once, without rateItWindow.
		output = session.Play("MainController.GoToRateApp", "MainController.OpenUpgradeWindow true", "show upgradeWindow", "MainController.GoToProAppPage", "quit");
		Assert.Contains("open https://", output);
		Assert.Contains("upgradeWindow", output);
		output = session.Play("MainController.ExitApp", "show rateIt");
		Assert.DoesNotContain("rateItWindow", output);
		Assert.Contains("\nquit", output);
	}

	[Fact]
	public void FreeViewShowsStandardTuningAndPlaysEachFretAtItsPitch()
	{
		// Fret 12 plays the open E clip at pitch 2, one octave up. Fret 1 on string 2, whose open
		// note is G, plays G at 1.059, which is about 2 to the power 1/12, one semitone up.
		string output = Session.Seen().Play("show string", "show colour 0", "fret 0 12", "fret 2 1");
		Assert.Contains("string 0: E F F# G G# A A# B C C# D D# E", output);
		Assert.Contains("string 5: E F F# G", output);
		// Substring(10) drops the ten-character "colour 0: " prefix and leaves one colour per
		// fret. Fret 12 must match the open string's colour, while fret 1 must differ from it.
		string[] colours = Session.Last(output, "colour 0: ").Substring(10).Split(' ');
		Assert.Equal(colours[0], colours[12]);
		Assert.NotEqual(colours[0], colours[1]);
		Assert.Contains("play E high pitch 2", output);
		Assert.Contains("play G mid pitch 1.059", output);
	}

	[Fact]
	public void SharpsSwitchToFlatsEverywhereAndStaySo()
	{
		Session session = Session.Seen();
		// ToggleSharps renames every sharp as a flat on the board, on the sharps button and on the
		// choice buttons. After quit the next Play still shows flats, and toggling once more
		// brings the sharps back.
		string output = session.Play("FretboardController.ToggleSharps", "show string 0", "show sharps", "show choiceButtons[1]", "quit");
		Assert.Contains("string 0: E F Gb G Ab A Bb B", output);
		Assert.Contains("sharpsButton \"b\"", output);
		Assert.Contains("choiceButtons[1] \"Db\"", output);
		output = session.Play("show string 1", "FretboardController.ToggleSharps", "show string 1");
		Assert.Contains("string 1: B C Db D Eb", output);
		Assert.Contains("string 1: B C C# D D#", Session.Last(output, "string 1: "));
	}

	[Fact]
	public void ANoteHidesOnEveryStringAndShowsAgain()
	{
		// Note 4 is E when C counts as 0. So the open E on strings 0 and 5, fret 2 of string 3
		// (open D) and fret 12 of string 0 print as dots, and the second "note 4" brings E back.
		string output = Session.Seen().Play("note 4", "show string", "note 4", "show string 0");
		Assert.Contains("string 0: . F F# G G# A A# B C C# D D# . F", output);
		Assert.Contains("string 3: D D# . F", output);
		Assert.Contains("string 5: . F", output);
		Assert.StartsWith("string 0: E F", Session.Last(output, "string 0: "));
	}

	[Fact]
	public void TheBoardScrollsBetweenItsEndsAtTheSavedSpeed()
	{
		Session session = Session.Seen();
		// At the default speed a drag of -10 moves the board to -200. The next -100 stops at the
		// far end, -1000, and +500 returns it to the start, where no position is printed.
		// ButtonScroll and SpeedAdjust also leave it at the start. With scrollMultSlider at 0.5
		// the same drag gives -100, half as far, and the next Play keeps that speed.
		string output = session.Play("drag -10", "show fretboardImage", "drag -100", "show fretboardImage", "drag 500", "show fretboardImage",
			"FretboardController.ButtonScroll 0", "show fretboardImage", "FretboardController.SpeedAdjust true", "FretboardController.ButtonScroll 1", "show fretboardImage",
			"MainController.OpenOptions true", "set scrollMultSlider 0.5", "MainController.OpenOptions true", "drag -10", "show fretboardImage", "quit");
		Assert.Contains("fretboardImage at (-200, 0, 0)", output);
		Assert.Contains("fretboardImage at (-1000, 0, 0)", output);
		Assert.Contains("> drag 500\n> show fretboardImage\nfretboardImage\n", output.Replace("\r", string.Empty));
		Assert.Contains("> show fretboardImage\nfretboardImage\n> MainController.OpenOptions", output.Replace("\r", string.Empty));
		Assert.Contains("fretboardImage at (-100, 0, 0)", Session.Last(output, "fretboardImage"));
		output = session.Play("drag -10", "show fretboardImage");
		Assert.Contains("fretboardImage at (-100, 0, 0)", output);
	}

	[Fact]
	public void TheLeftHandedBoardShowsTheSameNotesAndMarkersFollowTheirToggle()
	{
		Session session = Session.Seen();
		// The left-handed board must print the same 25-note row for string 0 as the right-handed
		// one, hence two such lines. It scrolls the other way: drag 10 gives +200, and -50 brings
		// it back to the start, printed without a position.
		string output = session.Play("show string 0", "MainController.OpenOptions true", "FretboardController.ToggleLeftyFlip", "show string 0", "show Lefty",
			"drag 10", "show fretboardImageLefty", "drag -50", "show fretboardImageLefty", "quit");
		Assert.Equal(2, output.Split("string 0: E F F# G G# A A# B C C# D D# E F F# G G# A A# B C C# D D# E").Length - 1);
		Assert.Contains("fretMarkersLefty", output);
		Assert.Contains("fretboardImageLefty at (200, 0, 0)", output);
		Assert.Equal("fretboardImageLefty", Session.Last(output, "fretboardImageLefty"));
		// After quit the board stays left-handed, so the button offers "Switch To Righty". With
		// markers off, neither this Play nor the next prints fretMarkersLefty.
		output = session.Play("show handed", "MainController.OpenOptions true", "show handed", "set fretMarkersToggle off", "show fretMarkers", "quit");
		Assert.Contains("handednessButton \"Switch To Righty\"", output);
		Assert.DoesNotContain("fretMarkersLefty", output);
		Assert.DoesNotContain("fretMarkersLefty", session.Play("show fretMarkers"));
	}

	[Fact]
	public void FretMarkersSitLowerOnAWideScreen()
	{
		Session session = Session.Seen();
		Assert.Equal("fretMarkers", Session.Last(session.Play("show fretMarkers"), "fretMarkers"));
		// On the default 800x480 screen the markers print with no position. At 1280x720 they move
		// down to a y of -19.4.
		session.screen = "1280x720";
		Assert.Contains("fretMarkers at (0, -19.4", session.Play("show fretMarkers"));
	}
}

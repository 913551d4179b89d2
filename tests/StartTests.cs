/*
 * Checks start-up through Session: the loading screen's animation and its single startup clip,
 * reaching the main scene, how saved preset and reset values are handled at launch, and reloading
 * after a scene or prefs reset. Each test makes its own Session, so no saved state passes between
 * tests. The last two tests seed or reuse one prefs file across runs.
 */
using System.IO;
using Xunit;

public class StartTests
{
	[Fact]
	public void BootsToTheMainSceneAndPlaysAFret()
	{
		// A 3 s wait and a tap get past the loading screen. fret 5 3 plays string 5 at fret 3, and
		// string 5's open note is E in the standard table.
		string output = new Session().Run("wait 3", "tap", "show", "fret 5 3", "quit");
		Assert.Contains("string 0: E F F# G", output);
		Assert.DoesNotContain("startupParent", output);
		Assert.Contains("play E low pitch 1.189", output);
	}

	[Fact]
	public void TheLoadingScreenAnimatesAndLoadsTheMainSceneOnce()
	{
		string output = new Session().Run("wait 0.25", "show loadingAnimation", "wait 0.2", "show loadingAnimation", "wait 0.2", "show loadingAnimation", "tap",
			"show loadingText", "tap", "show menuButton", "wait 0.5", "show menuButton", "wait 3", "show startupParent");
		Assert.Contains("loadingAnimation sprite blank frame 1", output);
		Assert.Contains("loadingAnimation sprite blank frame 2", output);
		Assert.Contains("loadingAnimation sprite blank frame 3", output);
		Assert.Contains("loadingText \"Loading...\"", output);
		// The tap during loading does not bring the main scene up early: show menuButton prints
		// nothing until 0.5 s later.
		Assert.Contains("> tap\n> show menuButton\n> wait 0.5\n", output.Replace("\r", string.Empty));
		Assert.Contains("menuButton \"Menu\"", output);
		// Splitting on the text and subtracting one counts its occurrences, so the clip played
		// exactly once.
		Assert.Equal(1, output.Split("play startup clip").Length - 1);
		Assert.Contains("startupParent", Session.Last(output, "startupParent"));
	}

	[Fact]
	public void OldPresetSavesAreDroppedAndResetAllClearsEverySavedValue()
	{
		Session session = new Session();
		session.Prefs("{\"ints\":{\"LessonPresetListCount\":1,\"QuizPresetListCount\":1,\"ShowSharps\":0},\"strings\":{\"LessonPreset0\":\"old\",\"QuizPreset0\":\"old\"}}");
		string output = session.Run("wait 2.6", "tap", "LessonController.OpenLessonWindow true", "show lesson.presetButtons", "show sharps", "quit");
		Assert.Contains("lesson.presetButtons[0] \"Open Strings\"", output);
		Assert.Contains("sharpsButton \"b\"", output);
		Assert.DoesNotContain("\"old\"", File.ReadAllText(session.prefs));
		Assert.DoesNotContain("exception", output);
		// Prefs replaces the whole file, so this run starts with only these three keys. Afterwards
		// neither ShowSharps nor LessonsCompleted remains.
		session.Prefs("{\"ints\":{\"ResetAll\":1,\"ShowSharps\":0,\"LessonsCompleted\":5}}");
		session.Run("wait 2.6", "quit");
		Assert.DoesNotContain("ShowSharps", File.ReadAllText(session.prefs));
		Assert.DoesNotContain("LessonsCompleted", File.ReadAllText(session.prefs));
	}

	[Fact]
	public void ResettingReloadsThroughTheLoadingScreenWithOrWithoutTheSavedValues()
	{
		Session session = Session.Seen();
		string output = session.Play("FretboardController.ToggleSharps", "MainController.ResetScene", "show loadScene", "wait 2.5", "show sharps", "tap",
			"MainController.ResetPlayerPrefs", "show loadScene", "wait 2.5", "show sharps", "tap", "wait 6", "show textA");
		Assert.Equal(2, output.Split("\nloadScene").Length - 1);
		Assert.Contains("sharpsButton \"b\"", output);
		Assert.Contains("sharpsButton \"#\"", Session.Last(output, "sharpsButton"));
		Assert.Contains("textA \"Chromatic scale text A\"", output);
	}
}

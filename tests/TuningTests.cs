/*
 * Checks tuning presets on the fretboard: applying one, building and naming a custom tuning,
 * cancelling, and deleting. Each test runs Play twice on one Session.Seen prefs file, so the
 * second run shows what the first saved. Strings run from index 0, the high E, to 5, the low
 * string. Preset labels list the strings from 5 down to 0, so DGDGBC has C on string 0.
 */
using Xunit;

public class TuningTests
{
	[Fact]
	public void APresetRetunesTheBoardAndItsSoundsAndIsSaved()
	{
		Session session = Session.Seen();
		// Preset 1 is Drop D, which moves string 5 from E down to D.
		string output = session.Play("MainController.OpenTuningWindow true", "show tuningPresetButtons", "show string", "LoadTuningPreset.ApplyPreset 1",
			"show tuningWindow", "show string 5", "fret 5 0", "quit");
		Assert.Contains("tuningPresetButtons[0] \"Standard | EADGBE\"", output);
		Assert.Contains("tuningPresetButtons[1] \"Drop D | DADGBE\"", output);
		Assert.Contains("tuningPresetButtons[2] \"Half Step Down | EbAbDbGbBbEb\"", output);
		Assert.Contains("string 1: B . . .", output);
		// Applying a preset closes the tuning window, so this show prints nothing.
		Assert.Contains("> show tuningWindow\n> show string 5", output.Replace("\r", string.Empty));
		Assert.Contains("string 5: D D# E", output);
		Assert.Contains("play D low pitch 1", output);
		// After two OpenTuningWindow true calls the window is expected to be unshown, as the final
		// EndsWith checks.
		output = session.Play("show string 5", "fret 5 0", "fret 4 0", "MainController.OpenTuningWindow true", "MainController.OpenTuningWindow true",
			"show tuningWindow", "show menuButton");
		Assert.Contains("string 5: D D# E", output);
		Assert.Contains("play D low pitch 1", output);
		Assert.Contains("play A low pitch 1", output);
		Assert.EndsWith("> show tuningWindow\n> show menuButton\nmenuButton \"Menu\"\n", output.Replace("\r", string.Empty));
	}

	[Fact]
	public void ACustomTuningIsNamedSavedAndListedThenFreeViewComesBack()
	{
		Session session = Session.Seen();
		// note 2 before any string is picked hits a hidden button. Once fret 5 0 picks string 5,
		// note 2 tunes it to D, and note 7 then tunes string 4 to G. The name prompt offers Custom
		// 4 until Open G is typed.
		string output = session.Play("MainController.OpenTuningWindow true", "FretboardController.StartCustomTuning", "show tuneHelp", "note 2",
			"fret 5 0", "show tuneHelp", "note 2", "show string 5", "fret 4 0", "note 7", "FretboardController.FinishTuning", "type Open G",
			"note 4", "show string 0", "quit");
		Assert.Contains("tuneHelpA", output);
		Assert.Contains("that button is hidden", output);
		Assert.Contains("tuneHelpB", output);
		Assert.Contains("play D low pitch 1", output);
		Assert.Contains("play G low pitch 1", output);
		Assert.Contains("string 5: D . .", output);
		Assert.Contains("keyboard: Enter a name for this tuning... [Custom 4]", output);
		Assert.Contains("string 0: . F F# G", output);
		// Starting from Open G, note 0 sets string 0 to C. The empty type accepts the offered
		// name, which is listed as Custom 5.
		output = session.Play("show string 4", "MainController.OpenTuningWindow true", "show tuningPresetButtons[3]", "FretboardController.StartCustomTuning",
			"fret 0 0", "note 0", "FretboardController.FinishTuning", "type", "MainController.OpenTuningWindow true", "show tuningPresetButtons[4]");
		Assert.Contains("string 4: G G# A", output);
		Assert.Contains("tuningPresetButtons[3] \"Open G | DGDGBE\"", output);
		Assert.Contains("tuningPresetButtons[4] \"Custom 5 | DGDGBC\"", output);
	}

	[Fact]
	public void CancellingPutsTheChosenPresetBack()
	{
		string output = Session.Seen().Play("MainController.OpenTuningWindow true", "FretboardController.StartCustomTuning", "fret 0 0", "note 0",
			"show string 0", "FretboardController.CancelTuning", "show string 0", "note 4", "show string 5");
		// While tuning, string 0 shows C. After CancelTuning it is back to E, and note 4 turns the
		// E cells on string 5 into dots.
		Assert.Contains("string 0: C . .", output);
		Assert.Contains("string 0: E F F#", Session.Last(output, "string 0: "));
		Assert.Contains("string 5: . F F#", output);
	}

	[Fact]
	public void ADeletedPresetLeavesTheListForGood()
	{
		Session session = Session.Seen();
		// Deleting index 1 removes Drop D and moves Half Step Down, the applied tuning, to index
		// 1.
		string output = session.Play("MainController.OpenTuningWindow true", "LoadTuningPreset.ApplyPreset 2", "MainController.OpenTuningWindow true",
			"FretboardController.DeleteTuningPreset 1", "show tuningPresetButtons", "MainController.OpenTuningWindow false", "quit");
		Assert.Contains("tuningPresetButtons[1] \"Half Step Down", output);
		Assert.DoesNotContain("Drop D", output);
		output = session.Play("show string 5", "MainController.OpenTuningWindow true", "show tuningPresetButtons", "FretboardController.StartCustomTuning",
			"FretboardController.CancelTuning", "show string 5");
		Assert.DoesNotContain("Drop D", output);
		// D# is E lowered a half step, so the applied preset survives both the restart and a
		// custom tuning that is started and then cancelled.
		Assert.Contains("string 5: D# E F", Session.Last(output, "string 5: "));
		Assert.DoesNotContain("exception", output);
	}

	[Fact]
	public void DeletingTheChosenPresetFallsBackToStandard()
	{
		Session session = Session.Seen();
		// Here the applied preset itself is deleted. Cancelling the custom tuning then restores E
		// on string 5, and a fresh run keeps it.
		string output = session.Play("MainController.OpenTuningWindow true", "LoadTuningPreset.ApplyPreset 2", "MainController.OpenTuningWindow true",
			"FretboardController.DeleteTuningPreset 2", "FretboardController.StartCustomTuning", "FretboardController.CancelTuning", "show string 5", "note 4",
			"show string 5", "quit");
		Assert.DoesNotContain("error", output);
		Assert.Contains("string 5: E F F#", output);
		Assert.Contains("string 5: . F F#", Session.Last(output, "string 5: "));
		Assert.Contains("string 5: E F F#", session.Play("show string 5"));
	}
}

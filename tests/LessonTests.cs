/*
 * Checks lessons and the quiz taken after a lesson by playing text commands on a Session and
 * searching the text it prints. Echoed commands start with "> ", and a shown object prints its
 * name followed by quoted text, "[x]" or "[ ]" for a toggle, or "= value" for a slider. Several
 * Play calls on one session share saved state, so settings and counts from one Play are checked in
 * the next. Carriage returns are stripped before multi-line matches, so the expected "\n" breaks
 * hold whatever line ending the output uses.
 */
using System.Linq;
using Xunit;

public class LessonTests
{
	[Fact]
	public void ALessonStepsThroughEachNoteByTapAndIsCountedWhenDone()
	{
		Session session = Session.Seen();
		// Setting lesson.delaySlider to 0 switches the label from "Wait 2 seconds" to "Wait for
		// screen tap", so each step here moves on by a tap. The 4 taps before "wait 10" and the 20
		// after it are the number this preset needs to reach lesson.completeWindow; if the steps
		// per note change, this count must change too.
		string output = session.Play("LessonController.OpenLessonWindow true", "show lesson.", "set lesson.delaySlider 0", "show lesson.delayTypeLabel",
			"LessonController.BeginLesson 0", "show", "tap", "show lesson.", "tap", "show lesson.", "tap", "show lesson.", "tap", "show lesson",
			"wait 10", "show lesson.stepNumber", "tap", "tap", "tap", "tap", "tap", "tap", "tap", "tap", "tap", "tap", "tap", "tap", "tap", "tap", "tap", "tap",
			"tap", "tap", "tap", "tap", "show lesson.completeWindow", "LessonController.CloseLessonCompleteWindow", "show string 0", "quit");
		Assert.Contains("lesson.presetButtons[0] \"Open Strings\"", output);
		Assert.Contains("lesson.delayTypeLabel \"Wait 2 seconds\"", output);
		Assert.Contains("lesson.delayTypeLabel \"Wait for screen tap\"", output);
		Assert.Contains("lesson.stepNumber \"1\"\nlesson.instructionA \"Find It\"\nlesson.instructionB \"on your guitar\"\nlessonStringFretLabel \"String 1, Fret 0\"\nlessonBigNoteSharp \"E\"", output.Replace("\r", string.Empty));
		// While the lesson runs, string 0 prints only the E being taught and dots for the other
		// frets.
		Assert.Contains("string 0: E . .", output);
		// The tap into step 2, Say It, plays the vocal E, and the tap into step 3, Play It, plays
		// the high E clip at pitch 1, which is the open-string pitch.
		Assert.Contains("play E vocal pitch 1\n> show lesson.\nlesson.lessonWindow\nlesson.lessonTitle \"Lesson\"\nlesson.stepNumber \"2\"\nlesson.instructionA \"Say It\"\nlesson.instructionB \"out loud\"", output.Replace("\r", string.Empty));
		Assert.Contains("play E high pitch 1\n> show lesson.\nlesson.lessonWindow\nlesson.lessonTitle \"Lesson\"\nlesson.stepNumber \"3\"\nlesson.instructionA \"Play It\"", output.Replace("\r", string.Empty));
		Assert.Contains("lesson.stepNumber \"4\"\nlesson.instructionA \"Say It\"", output.Replace("\r", string.Empty));
		// Later steps go on to the next open string, String 2, whose note is B.
		Assert.Contains("lessonStringFretLabel \"String 2, Fret 0\"\nlessonBigNoteSharp \"B\"", output.Replace("\r", string.Empty));
		Assert.Contains("> wait 10\n> show lesson.stepNumber\nlesson.stepNumber \"1\"", output.Replace("\r", string.Empty));
		Assert.Contains("lesson.completeWindow \"Lesson complete\"", output);
		// The last "string 0: " line, printed after the complete window closes, must show the
		// whole string again from E F F#.
		Assert.Contains("string 0: E F F#", Session.Last(output, "string 0: "));
		// A second Play on the same session sees the lesson counted once in the overall stats,
		// with the tap delay still at 0.
		output = session.Play("MainController.OpenMenu true", "MainController.OpenOverallStatsWindow true", "show oaLessons", "LessonController.OpenLessonWindow true", "show lesson.delay");
		Assert.Contains("oaLessonsCompleted \"1\"", output);
		Assert.Contains("lesson.delaySlider = 0", output);
		Assert.Contains("lesson.delayTypeLabel \"Wait for screen tap\"", output);
	}

	[Fact]
	public void ALessonRunsOnItsDelayAndCanBeRestartedOrFinishedEarly()
	{
		Session session = Session.Seen();
		// At the default two-second delay the first "wait 2" reaches step 2, and by the fourth the
		// lesson is at String 6, Fret 1, the low E string of preset 1.
		string output = session.Play("LessonController.OpenLessonWindow true", "LessonController.BeginLesson 1", "show lesson.stepNumber", "wait 2", "show lesson.stepNumber",
			"wait 2", "wait 2", "wait 2", "show lesson.stepNumber", "show lessonStringFretLabel", "LessonController.FinishLessonEarly", "show lesson.completeWindow",
			"LessonController.RestartLesson", "show lessonStringFretLabel", "LessonController.FinishLessonEarly", "LessonController.CloseLessonCompleteWindow",
			"MainController.OpenMenu true", "MainController.OpenOverallStatsWindow true", "show oaLessons");
		Assert.Contains("lesson.stepNumber \"2\"", output);
		Assert.Contains("play E vocal pitch 1", output);
		Assert.Contains("play E low pitch 1\n", output.Replace("\r", string.Empty));
		Assert.Contains("lessonStringFretLabel \"String 6, Fret 1\"", output);
		Assert.Contains("lesson.completeWindow", output);
		// RestartLesson goes back to the first position, String 6, Fret 0. Both early finishes are
		// counted, giving 2 completed lessons.
		Assert.Contains("lessonStringFretLabel \"String 6, Fret 0\"", Session.Last(output, "lessonStringFretLabel"));
		Assert.Contains("oaLessonsCompleted \"2\"", output);
	}

	[Fact]
	public void CustomLessonsAreSavedReadBackAndDeleted()
	{
		Session session = Session.Seen();
		// The first save keeps strings 1 and 2 at frets 1 and 5, filtered to C major. The name
		// keyboard offers "Custom Lesson 3" because two presets already come before it, and "My
		// Lesson" replaces that name.
		string output = session.Play("LessonController.OpenLessonWindow true", "LessonController.OpenCustomLessonWindow true", "set lesson.stringChoices[0] on",
			"set lesson.stringChoices[1] on", "set lesson.fretChoices[1] on", "set lesson.fretChoices[5] on", "LessonController.OpenScaleFilterWindow true",
			"set lesson.scaleToggles[0] on", "set lesson.keyToggles[0] on", "LessonController.ApplyScaleFilter", "show lesson.scaleFilterButton",
			"LessonController.SaveCustomPreset", "type My Lesson", "LessonController.OpenCustomLessonWindow true", "LessonController.ToggleAllStrings",
			"LessonController.ToggleAllNotes", "LessonController.ToggleAllNotes", "LessonController.SaveCustomPreset", "type", "show lesson.emptyListWarning",
			"wait 2.5", "show lesson.emptyListWarning", "LessonController.ToggleAllNotes", "LessonController.SaveCustomPreset", "type",
			"LessonController.OpenCustomLessonWindow true", "LessonController.CancelCustomLesson", "show lesson.", "quit");
		Assert.Contains("lesson.scaleFilterButton \"C Major\"", output);
		Assert.Contains("keyboard: Enter a lesson name... [Custom Lesson 3]", output);
		// After all notes are toggled off, saving shows lesson.emptyListWarning, which is gone 2.5
		// seconds later. Toggling the notes once more lets the save go through as "Custom Lesson
		// 4" at index 3.
		Assert.Contains("> show lesson.emptyListWarning\nlesson.emptyListWarning", output.Replace("\r", string.Empty));
		Assert.Contains("> wait 2.5\n> show lesson.emptyListWarning\n> LessonController", output.Replace("\r", string.Empty));
		Assert.Contains("lesson.presetButtons[2] \"My Lesson\"", output);
		Assert.Contains("lesson.presetButtons[3] \"Custom Lesson 4\"", output);
		// The ?? turns a missing line into an empty string, so the check still passes when no
		// customLessonMenu line is printed at all after CancelCustomLesson.
		Assert.DoesNotContain("customLessonMenu", Session.Last(output, "lesson.customLessonMenu") ?? string.Empty);
		output = session.Play("LessonController.OpenLessonWindow true", "show lesson.presetButtons", "LessonController.BeginLesson 2", "show lessonStringFretLabel",
			"show Big", "LessonController.FinishLessonEarly", "LessonController.CloseLessonCompleteWindow", "LessonController.OpenLessonWindow true",
			"LessonController.DeletePreset 3", "quit");
		Assert.Contains("lesson.presetButtons[3] \"Custom Lesson 4\"", output);
		// My Lesson, preset 2, starts at String 1, Fret 1, where the note is F, a note that C
		// major keeps.
		Assert.Contains("lessonStringFretLabel \"String 1, Fret 1\"", output);
		Assert.Contains("lessonBigNoteSharp \"F\"", output);
		// DeletePreset 3 in the Play before removes Custom Lesson 4 for good, and My Lesson stays
		// at index 2.
		output = session.Play("LessonController.OpenLessonWindow true", "show lesson.presetButtons");
		Assert.Contains("lesson.presetButtons[2] \"My Lesson\"", output);
		Assert.DoesNotContain("Custom Lesson 4", output);
	}

	[Fact]
	public void AFinishedLessonsQuizAsksExactlyItsPositions()
	{
		// Lesson 0 covers the six open strings, so the quiz taken after it has six questions. Here
		// the callback always answers each one correctly by note.
		string output = Quiz.Play(Session.Seen(), new[] { "LessonController.OpenLessonWindow true", "LessonController.BeginLesson 0", "LessonController.FinishLessonEarly",
			"LessonController.TakeQuiz", "show quiz.progressLabel" }, (screen, q) => Quiz.Note(screen, true), "show quiz.numberCorrectObject");
		Assert.Contains("quiz.progressLabel \"1/6\"", output);
		// Splitting at each "> wait 1" gives six question parts plus the tail. Each question part
		// must show exactly one hidden "?" cell. The first value of that cell is matched against
		// strings 0 to 5 and the second against fret 0, so each open string is asked once.
		string[] parts = output.Split("> wait 1");
		Assert.Equal(7, parts.Length);
		int[][] asked = parts.Take(6).Select(part => Session.Cells(part, "?").Single()).ToArray();
		Assert.Equal(new[] { 0, 1, 2, 3, 4, 5 }, asked.Select(c => c[0]).OrderBy(x => x));
		Assert.All(asked, c => Assert.Equal(0, c[1]));
		Assert.Contains("quiz.numberCorrectObject \"6/6\"", output);
	}

	[Fact]
	public void AQuizTakenAfterALessonKeepsItsQuestionHiddenWhenSharpsSwitch()
	{
		// A custom lesson with string 0, fret 0 and note choice 4 (E, counting C as 0) gives a
		// one-question quiz. After ToggleSharps the open string must still print "?" rather than
		// its name, and answering note 4 scores 1/1.
		string output = Session.Seen().Play("LessonController.OpenLessonWindow true", "LessonController.OpenCustomLessonWindow true", "set lesson.stringChoices[0] on",
			"set lesson.fretChoices[0] on", "set lesson.noteChoices[4] on", "LessonController.SaveCustomPreset", "type One", "LessonController.BeginLesson 2",
			"LessonController.FinishLessonEarly", "LessonController.TakeQuiz", "FretboardController.ToggleSharps", "show string 0", "note 4", "tap", "show quiz.numberCorrectObject");
		Assert.Contains("string 0: ? . .", output);
		Assert.Contains("quiz.numberCorrectObject \"1/1\"", output);
	}
}

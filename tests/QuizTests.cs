/*
 * Checks quizzes through Session scripts and Quiz.Play. Quiz.Play takes setup commands, a callback
 * that answers question q from the printed screen, and commands to run afterwards. Preset 0, "Open
 * Strings", asks six questions, preset 1 has 24 positions, preset 2 covers the board's 150, and
 * preset index 100 starts a random quiz of 50. Options, presets and overall stats are checked
 * across Plays on the same session, with quit saving them between Plays.
 */
using System.Linq;
using Xunit;

public class QuizTests
{
	/// <summary>
	/// Opens the menu and then the new-quiz window, where most of these tests begin.
	/// </summary>
	static readonly string[] presetWindow = { "MainController.OpenMenu true", "QuizController.NewQuiz" };

	[Fact]
	public void ANoteQuizAsksEachPositionAndSumsUpTheAnswersInTheStats()
	{
		Session session = Session.Seen();
		// With restriction off all twelve choice buttons show, C# among them. The callback answers
		// wrongly only when q is 1, so five of six are right: 5/6 is 0.833, shown as 83%. The
		// overall stats must repeat these figures and the times.
		string output = Quiz.Play(session, presetWindow.Concat(new[] { "show quiz.", "set quiz.restrictChoicesToggle off", "QuizController.ChoosePreset 0",
			"show quiz.", "show choiceButtons" }).ToArray(),
			(screen, q) => Quiz.Note(screen, q != 1), "show quiz.", "QuizController.CloseSummaryReset", "MainController.OpenOverallStatsWindow true", "show oa");
		Assert.Contains("quiz.presetButtons[0] \"Open Strings\"", output);
		Assert.Contains("quiz.progressLabel \"1/6\"", output);
		Assert.Contains("quiz.promptText \"Which note is this?\"", output);
		Assert.Contains("quiz.timerObject", output);
		Assert.Contains("choiceButtons[1] \"C#\"", output);
		Assert.Contains("quiz.incorrect \"Incorrect\"", output);
		Assert.Contains("play miss clip", output);
		Assert.Contains("quiz.promptText \"Tap to continue\"", output);
		Assert.Contains("quiz.numberCorrectObject \"5/6\"", output);
		Assert.Contains("quiz.numberCorrectPercentObject \"(83%)\"", output);
		Assert.Contains("quiz.timerAverageObject \"1.25\"", output);
		Assert.Contains("quiz.timerBestObject \"1.20\"", output);
		Assert.Contains("oaCorrect \"5\"", output);
		Assert.Contains("oaQuestions \"6\"", output);
		Assert.Contains("oaPercent \"83%\"", output);
		Assert.Contains("oaAverageTime \"1.25\"", output);
		Assert.Contains("oaBestTime \"1.20\"", output);
	}

	[Fact]
	public void QuizOptionsAreSavedAndTheLimitAndRestrictionApply()
	{
		Session session = Session.Seen();
		// The first Play only sets options and quits, and the second Play's first "show quiz."
		// reads them back. Limit toggle 0 then gives preset 1 ten questions, and timer off hides
		// quiz.timerObject. Turning restriction on hides choiceButtons[1], so "note 1" is refused
		// with "that button is hidden".
		session.Play(presetWindow.Concat(new[] { "set quiz.questionLimitToggles[0] on", "set quiz.timerToggle off", "set quiz.positionCheck on",
			"set quiz.restrictChoicesToggle off", "quit" }).ToArray());
		string output = session.Play(presetWindow.Concat(new[] { "show quiz.", "set quiz.noteCheck on", "set quiz.restrictChoicesToggle on", "QuizController.ChoosePreset 1", "show quiz.",
			"show choiceButtons", "note 1" }).ToArray());
		Assert.Contains("quiz.positionCheck [x]", output);
		Assert.Contains("quiz.questionLimitToggles[0] [x]", output);
		Assert.Contains("quiz.timerToggle [ ]", output);
		Assert.Contains("quiz.restrictChoicesToggle [ ]", output);
		Assert.Contains("quiz.progressLabel \"1/10\"", output);
		Assert.DoesNotContain("quiz.timerObject", output);
		Assert.DoesNotContain("choiceButtons[1]", output);
		Assert.Contains("that button is hidden", output);
		// Turning limit toggle 1 on switches toggle 0 off, as toggles in one group do. With it,
		// preset 1 shows 1/24 in the next Play.
		output = session.Play(presetWindow.Concat(new[] { "show quiz.", "set quiz.questionLimitToggles[1] on", "show quiz.questionLimit", "quit" }).ToArray());
		Assert.Contains("quiz.noteCheck [x]", output);
		Assert.Contains("quiz.timerToggle [ ]", output);
		Assert.Contains("quiz.restrictChoicesToggle [x]", output);
		Assert.Contains("quiz.questionLimitToggles[0] [ ]", Session.Last(output, "quiz.questionLimitToggles[0]"));
		Assert.Contains("quiz.progressLabel \"1/24\"", session.Play(presetWindow.Concat(new[] { "QuizController.ChoosePreset 1", "show progress" }).ToArray()));
	}

	[Fact]
	public void ARandomQuizAfterAPresetQuizHasFiftyQuestionsAndLeavesThePreset()
	{
		// Finishing before any answer gives 0/0. Preset 100 then gives a 50-question quiz, and
		// preset 0 afterwards is back to 6 questions, so the random count does not carry over.
		string output = Session.Seen().Play(presetWindow.Concat(new[] { "QuizController.ChoosePreset 0", "QuizController.FinishQuizEarly", "show quiz.number",
			"QuizController.CloseSummaryReset", "MainController.OpenMenu true", "QuizController.NewQuiz", "QuizController.ChoosePreset 100", "show progress",
			"QuizController.FinishQuizEarly", "QuizController.CloseSummaryReset", "MainController.OpenMenu true", "QuizController.NewQuiz",
			"QuizController.ChoosePreset 0", "show progress" }).ToArray());
		Assert.Contains("quiz.numberCorrectObject \"0/0\"", output);
		Assert.Contains("quiz.progressLabel \"1/50\"", output);
		Assert.Contains("quiz.progressLabel \"1/6\"", Session.Last(output, "quiz.progressLabel"));
	}

	[Fact]
	public void APositionQuizShowsWhereAWrongAnswerWas()
	{
		Session session = Session.Seen();
		// With position check on, preset 1 hides all 24 positions as "?" before the first answer.
		// Answering the first question (q 0) wrongly must show the asked note on the board before
		// the next tap, giving 9/10, or 90%.
		string output = Quiz.Play(session, presetWindow.Concat(new[] { "set quiz.positionCheck on", "set quiz.questionLimitToggles[0] on", "QuizController.ChoosePreset 1",
			"show quiz.", "show string" }).ToArray(),
			(screen, q) => Quiz.Position(screen, q != 0), "show quiz.", "QuizController.CloseSummaryReset", "MainController.OpenOverallStatsWindow true", "show oa");
		Assert.Contains("quiz.promptText \"Find this note:\"", output);
		Assert.Equal(24, Session.Cells(output.Substring(0, output.IndexOf("> wait 1")), "?").Count);
		string wrong = output.Substring(output.IndexOf("quiz.incorrect"));
		// Takes the text between the first pair of quotes on the last quiz.bigNote line before the
		// wrong answer, which is the note that was asked.
		string asked = Session.Last(output.Substring(0, output.IndexOf("quiz.incorrect")), "quiz.bigNote").Split('"')[1];
		Assert.NotEmpty(Session.Cells(wrong.Substring(0, wrong.IndexOf("> tap")), asked));
		Assert.Contains("quiz.numberCorrectObject \"9/10\"", output);
		Assert.Contains("quiz.numberCorrectPercentObject \"(90%)\"", output);
		Assert.Contains("oaCorrect \"9\"", output);
		Assert.Contains("oaQuestions \"10\"", output);
	}

	[Fact]
	public void AWholeBoardPresetAsksOverEveryPosition()
	{
		string output = Session.Seen().Play(presetWindow.Concat(new[] { "QuizController.ChoosePreset 2", "show quiz.promptText", "show string" }).ToArray());
		Assert.Contains("quiz.promptText \"Find this note:\"", output);
		// 150 is 6 strings times 25 positions, frets 0 to 24, the same 25 notes that a full string
		// row prints.
		Assert.Equal(150, Session.Cells(output, "?").Count);
	}

	[Fact]
	public void CustomQuizzesKeepTheirOwnPositionsAndComeBackAfterARestart()
	{
		Session session = Session.Seen();
		// Low E keeps string 5 at frets 1 and 3, the notes F and G. Scale toggle 1 with key 9 (A,
		// counting C as 0) is A Minor, which drops C# from the note choices. The second custom
		// quiz keeps only fret 1; clearing its notes logs that no positions are left, and the
		// warning shows until 2.5 seconds pass. Its final save is named "Custom Quiz 5", since
		// four presets come before it.
		string output = session.Play(presetWindow.Concat(new[] { "QuizController.NewCustomQuiz", "set quiz.stringChoices[5] on", "set quiz.fretChoices[1] on",
			"set quiz.fretChoices[3] on", "QuizController.OpenScaleFilterWindow true", "set quiz.scaleToggles[1] on", "set quiz.keyToggles[9] on",
			"QuizController.ApplyScaleFilter", "show quiz.scaleFilterButton", "show quiz.noteChoices[1]", "QuizController.SaveCustomPreset", "type Low E",
			"QuizController.NewCustomQuiz", "set quiz.fretChoices[3] off", "QuizController.ToggleAllNotes", "QuizController.ToggleAllNotes", "QuizController.SaveCustomPreset", "type",
			"show quiz.emptyListWarning", "wait 2.5", "show quiz.emptyListWarning", "QuizController.ToggleAllNotes", "QuizController.SaveCustomPreset", "type",
			"show quiz.presetButtons", "quit" }).ToArray());
		Assert.Contains("quiz.scaleFilterButton \"A Minor\"", output);
		Assert.Contains("quiz.noteChoices[1] [ ]", output);
		Assert.Contains("log: no final positions after note filter", output);
		Assert.Contains("> show quiz.emptyListWarning\nquiz.emptyListWarning", output.Replace("\r", string.Empty));
		Assert.Contains("> wait 2.5\n> show quiz.emptyListWarning\n> QuizController", output.Replace("\r", string.Empty));
		Assert.Contains("quiz.presetButtons[3] \"Low E\"", output);
		Assert.Contains("quiz.presetButtons[4] \"Custom Quiz 5\"", output);
		// Low E asks its 2 positions and Custom Quiz 5 its 1, printed as ". ? ." on string 5.
		// ReturnToPresetWindow goes back from the custom window, and DeletePreset 3 removes Low E.
		output = session.Play(presetWindow.Concat(new[] { "QuizController.ChoosePreset 3", "show progress", "QuizController.FinishQuizEarly", "QuizController.CloseSummaryReset",
			"MainController.OpenMenu true", "QuizController.NewQuiz", "QuizController.ChoosePreset 4", "show progress", "show string 5", "QuizController.CancelQuiz",
			"MainController.OpenMenu true", "QuizController.NewQuiz", "QuizController.NewCustomQuiz", "QuizController.ReturnToPresetWindow", "show quiz.presetWindow",
			"QuizController.DeletePreset 3", "quit" }).ToArray());
		Assert.Contains("> show quiz.presetWindow\nquiz.presetWindow", output.Replace("\r", string.Empty));
		Assert.Contains("quiz.progressLabel \"1/2\"", output);
		Assert.Contains("quiz.progressLabel \"1/1\"", output);
		Assert.Contains("string 5: . ? .", output);
		// With Low E gone, Custom Quiz 5 sits at index 3. Deleting index 0 twice removes Open
		// Strings and the preset after it, leaving one built-in preset ahead of Custom Quiz 5, at
		// index 1.
		output = session.Play(presetWindow.Concat(new[] { "show quiz.presetButtons", "QuizController.DeletePreset 0", "QuizController.DeletePreset 0", "quit" }).ToArray());
		Assert.Contains("quiz.presetButtons[3] \"Custom Quiz 5\"", output);
		Assert.DoesNotContain("Low E", output);
		output = session.Play(presetWindow.Concat(new[] { "show quiz.presetButtons" }).ToArray());
		Assert.Contains("quiz.presetButtons[1] \"Custom Quiz 5\"", output);
		Assert.DoesNotContain("Open Strings", output);
	}

	[Fact]
	public void AnEndedPositionQuizLeavesTheBoardScrollingOnce()
	{
		// A drag of -10 after the ended position quiz, and again after a cancelled one, must move
		// the board to -200 as in free view, so "at (-200" appears exactly twice. The drag 10 in
		// between brings it back to the start.
		string output = Quiz.Play(Session.Seen(), presetWindow.Concat(new[] { "set quiz.positionCheck on", "QuizController.ChoosePreset 0" }).ToArray(),
			(screen, q) => Quiz.Position(screen, true), "QuizController.CloseSummaryReset", "drag -10", "show fretboardImage", "drag 10", "MainController.OpenMenu true",
			"QuizController.NewQuiz", "QuizController.ChoosePreset 0", "QuizController.CancelQuiz", "drag -10", "show fretboardImage");
		Assert.Equal(2, output.Split("fretboardImage at (-200, 0, 0)").Length - 1);
	}

	[Fact]
	public void APresetPlayedAgainKeepsNoAnswersOfTheTimeBefore()
	{
		// The first round answers all ten questions correctly and has a best time of 1.20. The
		// second round of the same preset ends before any answer and must show "-.--", so no times
		// carry over between rounds.
		string output = Quiz.Play(Session.Seen(), presetWindow.Concat(new[] { "set quiz.questionLimitToggles[0] on", "QuizController.ChoosePreset 1" }).ToArray(),
			(screen, q) => Quiz.Note(screen, true), "show quiz.timerBest", "QuizController.CloseSummaryReset", "MainController.OpenMenu true", "QuizController.NewQuiz",
			"QuizController.ChoosePreset 1", "QuizController.FinishQuizEarly", "show quiz.timerBest");
		Assert.Contains("quiz.timerBestObject \"1.20\"", output);
		Assert.Contains("quiz.timerBestObject \"-.--\"", Session.Last(output, "quiz.timerBestObject"));
	}

	[Fact]
	public void ARandomQuizAsksOverTheWholeBoard()
	{
		// Runs five random quizzes with position check on. Across them, one row must show "?" on
		// string 5 and one must end in "?" on its last fret, so the random picks reach the board's
		// edges.
		string[] round = { "MainController.OpenMenu true", "QuizController.NewQuiz", "QuizController.ChoosePreset 100", "show string", "QuizController.CancelQuiz" };
		string output = Session.Seen().Play(new[] { "MainController.OpenMenu true", "QuizController.NewQuiz", "set quiz.positionCheck on", "QuizController.CancelQuiz" }
			.Concat(Enumerable.Repeat(round, 5).SelectMany(r => r)).ToArray());
		string[] rows = output.Split('\n').Where(l => l.StartsWith("string ")).ToArray();
		Assert.Contains(rows, l => l.StartsWith("string 5: ") && l.Contains('?'));
		Assert.Contains(rows, l => l.EndsWith(" ?"));
	}

	[Fact]
	public void TheScaleFilterStartsOnCMajor()
	{
		// Applying the filter without choosing anything gives C Major. Its note choices are 0, 2,
		// 4, 5, 7, 9 and 11, which are C D E F G A B when C counts as 0.
		string output = Session.Seen().Play(presetWindow.Concat(new[] { "QuizController.NewCustomQuiz", "QuizController.OpenScaleFilterWindow true",
			"QuizController.ApplyScaleFilter", "show quiz.scaleFilterButton", "show quiz.noteChoices" }).ToArray());
		Assert.Contains("quiz.scaleFilterButton \"C Major\"", output);
		Assert.Equal(new[] { 0, 2, 4, 5, 7, 9, 11 }, Enumerable.Range(0, 12).Where(n => output.Contains("quiz.noteChoices[" + n + "] [x]")));
	}
}

/*
 * Checks the overall stats window and the position stats board. Quizzes are played through
 * Quiz.Play on one prefs file, and then toStats opens the window and prints its fields. One test
 * writes a serialized PositionStats record into that file before launch.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using Xunit;

public class StatsTests
{
	static readonly string[] toStats = { "MainController.OpenMenu true", "MainController.OpenOverallStatsWindow true", "show oa" };

	[Fact]
	public void OverallStatsAddUpQuizzesAndOutliveARestart()
	{
		Session session = Session.Seen();
		string output = session.Play(toStats);
		Assert.Contains("oaCorrect \"0\"", output);
		Assert.Contains("oaPercent \"N/A\"", output);
		Assert.Contains("oaAverageTime \"-.--\"", output);
		Assert.Contains("oaBestTime \"-.--\"", output);
		string[] quiz = { "MainController.OpenMenu true", "QuizController.NewQuiz", "set quiz.restrictChoicesToggle off", "QuizController.ChoosePreset 0" };
		// Two six-question quizzes are played. The first misses only question 0, and the second
		// misses questions 0 to 2. That gives 5 + 3 = 8 of 12 correct, shown as 67%.
		Quiz.Play(session, quiz, (screen, q) => Quiz.Note(screen, q != 0), "quit");
		Quiz.Play(session, quiz, (screen, q) => Quiz.Note(screen, q > 2), "quit");
		output = session.Play(toStats);
		Assert.Contains("oaCorrect \"8\"", output);
		Assert.Contains("oaQuestions \"12\"", output);
		Assert.Contains("oaPercent \"67%\"", output);
		Assert.Contains("oaAverageTime \"1.25\"", output);
		Assert.Contains("oaBestTime \"1.20\"", output);
		Assert.Contains("oaLessonsCompleted \"0\"", output);
	}

	[Fact]
	public void PositionStatsColourTheBoardAndSwitchToAverageTimes()
	{
		// Each record gives questions, correct answers and total time. 1 of 3 shows 33% and 12 s,
		// 3 of 4 shows 75% and 4 s, and 2 of 2 shows 100% and 1.5 s.
		object[] asked = { Position(3, 1, 36), Position(4, 3, 16), Position(2, 2, 3) };
		// There are six strings of 25 frets each. Only string 0, frets 0 to 2, hold data, and
		// cells with zero questions print as _.
		var strings = Enumerable.Range(0, 6).Select(s => new { frets = Enumerable.Range(0, 25).Select(f => s == 0 && f < 3 ? asked[f] : Position(0, 0, 0)).ToArray() });
		Dictionary<string, string> saved = new Dictionary<string, string> { { "PositionStats", JsonSerializer.Serialize(new { name = "Position Stats", strings }) } };
		Session session = Session.Seen();
		// The seeded file ends in }}. Trimming both braces and adding one back closes ints, so the
		// strings object sits beside it, holding the record as a JSON string.
		session.Prefs(File.ReadAllText(session.prefs).TrimEnd('}') + "},\"strings\":" + JsonSerializer.Serialize(saved) + "}");
		string output = session.Play(toStats.Concat(new[] { "MainController.HideOverallStasWindow", "StatsManager.ShowPositionStatsControls", "show positionStats",
			"show string 0", "show colour 0", "StatsManager.AdvancePositionStatsType", "show positionStatsLabel", "show string 0", "show colour 0",
			"StatsManager.ClosePositionStats", "StatsManager.HidePositionStatsControls", "show positionStats", "show string 0" }).ToArray());
		Assert.Contains("positionStatsLabel \"Percent Correct\"", output);
		Assert.Contains("string 0: 33% 75% 100% _ _", output);
		Assert.Contains("colour 0: red yellow green white", output);
		Assert.Contains("positionStatsLabel \"Average Answer Time\"", output);
		Assert.Contains("string 0: 12_s 4_s 1.5_s _ _", output);
		Assert.Contains("colour 0: red yellow green white", Session.Last(output, "colour 0: "));
		Assert.Contains("string 0: E F F#", Session.Last(output, "string 0: "));
		// After the controls are hidden, show positionStats prints nothing.
		Assert.Contains("> StatsManager.HidePositionStatsControls\n> show positionStats\n> show", output.Replace("\r", string.Empty));
	}

	static object Position(int questions, int correct, float totalTime)
	{
		return new { questions, correct, totalTime, bestTime = 99.9f };
	}

	[Fact]
	public void TheShortcutFillsRandomStatsOnlyWhenTheSceneEnablesIt()
	{
		Session session = Session.Seen();
		// Without --populate-shortcut on, key S leaves the saved question count at zero.
		Assert.Contains("oaQuestions \"0\"", session.Play(new[] { "key S" }.Concat(toStats).ToArray()));
		session.settings = new[] { "--populate-shortcut", "on" };
		string output = session.Play(new[] { "key S" }.Concat(toStats).ToArray());
		Assert.DoesNotContain("oaQuestions \"0\"", output);
		Assert.DoesNotContain("oaLessonsCompleted \"0\"", output);
	}
}

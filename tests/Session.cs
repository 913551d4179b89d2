using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Drives the host as a user would: the same scenes, the same typed commands, a prefs file of its own.
public class Session
{
	public static readonly int[] standard = { 4, 11, 7, 2, 9, 4 };
	public readonly string prefs = Path.Combine(Path.GetTempPath(), "prefs-" + Path.GetRandomFileName() + ".txt");
	public string screen = "800x480";
	public string[] settings = new string[0];

	// A session whose walkthrough and tips were already seen, so they don't cover the board.
	public static Session Seen()
	{
		Session session = new Session();
		session.Prefs("{\"ints\":{\"TutorialState\":10,\"TipViewed0\":1,\"TipViewed1\":1,\"TipViewed2\":1}}");
		return session;
	}

	public void Prefs(string json) { File.WriteAllText(prefs, json); }

	public string Run(params string[] commands)
	{
		Queue<string> queue = new Queue<string>(commands);
		return Run(output => queue.Count > 0 ? queue.Dequeue() : null);
	}

	// Runs from the main scene after the logos.
	public string Play(params string[] commands) { return Run(new[] { "wait 2.6", "tap" }.Concat(commands).ToArray()); }

	// Each command is chosen from what the host has printed so far; null ends the run.
	public string Run(Func<string, string> next)
	{
		StringWriter output = new StringWriter();
		Program.Run(new[] { "--prefs", prefs, "--screen", screen }.Concat(settings).ToArray(), new Feed(() => next(output.ToString())), output);
		return output.ToString();
	}

	class Feed : TextReader
	{
		readonly Func<string> next;
		public Feed(Func<string> next) { this.next = next; }
		public override string ReadLine() { return next(); }
	}

	// The last printed line that starts with the given text.
	public static string Last(string output, string start)
	{
		return output.Split('\n').Select(l => l.TrimEnd('\r')).LastOrDefault(l => l.StartsWith(start));
	}

	// The cells of the last printed fretboard that show the given text, as (string, fret).
	public static List<int[]> Cells(string output, string text)
	{
		List<int[]> cells = new List<int[]>();
		for (int s = 0; s < 6; s++)
		{
			string[] row = Last(output, "string " + s + ": ").Substring(10).Split(' ');
			for (int f = 0; f < row.Length; f++) { if (row[f] == text) { cells.Add(new[] { s, f }); } }
		}
		return cells;
	}

	public static int NoteAt(int s, int f) { return (standard[s] + f) % 12; }
}

public static class Quiz
{
	public static readonly string[] sharps = { "C", "C#", "D", "D#", "E", "F", "F#", "G", "G#", "A", "A#", "B" };

	// Runs the commands before, then answers each question the board shows (after waiting a
	// second) with answer(screen, question number), taps on, and at the end runs the commands after.
	public static string Play(Session session, string[] before, Func<string, int, string> answer, params string[] after)
	{
		Queue<string> queue = new Queue<string>(new[] { "wait 2.6", "tap" }.Concat(before).Append("show"));
		int question = 0;
		bool done = false;
		return session.Run(output =>
		{
			if (queue.Count == 0 && !done)
			{
				if (Session.Cells(output, "?").Count == 0) { done = true; foreach (string c in after) { queue.Enqueue(c); } }
				else { queue.Enqueue("wait 1"); queue.Enqueue(answer(output, question++)); queue.Enqueue("show"); queue.Enqueue("tap"); queue.Enqueue("show"); }
			}
			return queue.Count > 0 ? queue.Dequeue() : null;
		});
	}

	// The note of the "?" on the board, or the next one up for a wrong answer.
	public static string Note(string screen, bool right)
	{
		int[] cell = Session.Cells(screen, "?")[0];
		return "note " + (Session.NoteAt(cell[0], cell[1]) + (right ? 0 : 1)) % 12;
	}

	// A "?" on the board that holds the asked note, or one that doesn't for a wrong answer.
	public static string Position(string screen, bool right)
	{
		string asked = Session.Last(screen, "quiz.bigNote \"").Split('"')[1];
		int[] cell = Session.Cells(screen, "?").First(c => (sharps[Session.NoteAt(c[0], c[1])] == asked) == right);
		return "fret " + cell[0] + " " + cell[1];
	}
}

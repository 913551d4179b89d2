using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Drives the host as a user would: the same scenes, the same typed commands, a prefs file of its own.
public class Session
{
	public readonly string prefs = Path.Combine(Path.GetTempPath(), "prefs-" + Path.GetRandomFileName() + ".txt");

	// Boots to the main scene and leaves the logos; with the tutorial already done when asked.
	public static Session Main(bool tutorialDone = true)
	{
		Session session = new Session();
		if (tutorialDone) { File.WriteAllText(session.prefs, "{\"ints\":{\"TutorialState\":10,\"CurrentTipIndex\":0,\"TipViewed0\":1,\"TipViewed1\":1,\"TipViewed2\":1}}"); }
		return session;
	}

	public string Run(params string[] commands)
	{
		StringWriter output = new StringWriter();
		Program.Run(new string[] { "--prefs", prefs }, new StringReader(string.Join("\n", commands)), output);
		return output.ToString();
	}

	// Runs from the main scene after the logos.
	public string Play(params string[] commands)
	{
		string[] all = new string[commands.Length + 2];
		all[0] = "wait 2.6";
		all[1] = "tap";
		commands.CopyTo(all, 2);
		return Run(all);
	}

	public static T Find<T>() where T : Component
	{
		return Player.scene.Find(o => o.GetComponent<T>() != null).GetComponent<T>();
	}
}

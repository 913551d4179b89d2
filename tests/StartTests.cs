using Xunit;

public class StartTests
{
	[Fact]
	public void BootsToTheMainSceneAndPlaysAFret()
	{
		string output = new Session().Run("wait 3", "tap", "show", "fret 5 3", "quit");
		Assert.Contains("string 0: E F F# G", output);
		Assert.DoesNotContain("startupParent", output);
		Assert.Contains("play E low pitch 1.189", output);
	}
}

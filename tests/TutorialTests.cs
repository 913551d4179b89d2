/*
 * Checks the first-run walkthrough and the timed tips. The first test starts with no prefs file,
 * so the walkthrough runs. The second seeds TutorialState 10, so only tips appear. Many checks
 * match a command echo followed directly by the next echo, which proves that a show printed
 * nothing.
 */
using Xunit;

public class TutorialTests
{
	[Fact]
	public void TheWalkthroughOpensInFreeViewStepsThroughItsTextsAndIsSavedAsDone()
	{
		Session session = new Session();
		// No walkthrough window appears before the tap, or in the 6 s after the first OpenMenu. It
		// is printed after a second OpenMenu and 5.5 s more. Then come six advances: text B shows
		// after one, text F without a skip button after five, and the sixth closes the window.
		string output = session.Run("wait 8", "show chromaticScaleWindow", "tap", "MainController.OpenMenu true", "wait 6", "show chromaticScaleWindow",
			"MainController.OpenMenu true", "wait 5.5", "show chromaticScaleWindow", "show text", "show skipButton", "TutorialController.AdvanceTutorialState",
			"show text", "TutorialController.AdvanceTutorialState", "TutorialController.AdvanceTutorialState", "TutorialController.AdvanceTutorialState",
			"TutorialController.AdvanceTutorialState", "show text", "show skipButton", "TutorialController.AdvanceTutorialState", "show chromatic",
			"show menuButton", "note 4", "show string 0", "quit");
		Assert.Contains("> MainController.OpenMenu true\n> wait 6\n> show chromaticScaleWindow\n> MainController", output.Replace("\r", string.Empty));
		Assert.DoesNotContain("> wait 8\n> show chromaticScaleWindow\nchromatic", output.Replace("\r", string.Empty));
		Assert.Contains("chromaticScaleWindow\n> show text\ntextA \"Chromatic scale text A\"", output.Replace("\r", string.Empty));
		Assert.Contains("skipButton \"Skip\"", output);
		Assert.Contains("textB \"Chromatic scale text B\"", output);
		Assert.Contains("textF \"Chromatic scale text F\"\n> show skipButton\n> Tutorial", output.Replace("\r", string.Empty));
		Assert.Contains("> show chromatic\n> show menuButton\nmenuButton", output.Replace("\r", string.Empty));
		Assert.Contains("string 0: . F", output);
		// The walkthrough is saved as done, so waiting prints no window. ChromaticScaleOnDemand
		// closes the tip choice menu and shows text A again.
		output = session.Play("wait 6", "show chromaticScaleWindow", "TutorialController.OpenTipChoiceMenu true", "show tipChoiceMenu",
			"TutorialController.ChromaticScaleOnDemand", "show tipChoiceMenu", "show textA");
		Assert.Contains("> wait 6\n> show chromaticScaleWindow\n> Tutorial", output.Replace("\r", string.Empty));
		Assert.Contains("tipChoiceMenu\n> TutorialController.ChromaticScaleOnDemand\n> show tipChoiceMenu\n> show textA\ntextA", output.Replace("\r", string.Empty));
	}

	[Fact]
	public void EachTipShowsOnceInOrderPageByPage()
	{
		Session session = new Session();
		session.Prefs("{\"ints\":{\"TutorialState\":10}}");
		// After 20 s tip 1 opens with a next button, and its page 2 has a close button. After it
		// is closed, tip 2 appears 22 s later.
		string output = session.Play("wait 20", "show tip", "TutorialController.AdvanceTipPage", "show tip", "TutorialController.CloseTip", "show tip",
			"show menuButton", "wait 22", "show tip", "TutorialController.CloseTip", "quit");
		Assert.Contains("tip 1 page 1 \"Tip 1, page 1\"\ntip 1 nextButton", output.Replace("\r", string.Empty));
		Assert.Contains("tip 1 page 2 \"Tip 1, page 2\"\ntip 1 closeButton", output.Replace("\r", string.Empty));
		Assert.Contains("> TutorialController.CloseTip\n> show tip\n> show menuButton\nmenuButton", output.Replace("\r", string.Empty));
		Assert.Contains("tip 2 page 1", output);
		// On restart tip 3 comes next. With all three viewed, the following 22 s show nothing, and
		// StartTip 0 reopens tip 1. ShowTipIfNotViewed 1 leaves only the tip choice menu printed.
		output = session.Play("wait 22", "show tip", "TutorialController.CloseTip", "wait 22", "show tip", "TutorialController.StartTip 0", "show tip",
			"TutorialController.CloseTip", "TutorialController.OpenTipChoiceMenu true", "TutorialController.ShowTipIfNotViewed 1", "show tip");
		Assert.Contains("tip 3 page 1", output);
		Assert.Contains("> wait 22\n> show tip\n> TutorialController.StartTip 0", output.Replace("\r", string.Empty));
		Assert.Contains("tip 1 page 1", output);
		Assert.EndsWith("> show tip\ntipChoiceMenu\n", output.Replace("\r", string.Empty));
		// Tips opened out of order are still marked viewed, so the timer then shows tip 1.
		session = new Session();
		session.Prefs("{\"ints\":{\"TutorialState\":10}}");
		output = session.Play("TutorialController.StartTip 2", "TutorialController.CloseTip", "TutorialController.StartTip 1", "TutorialController.CloseTip",
			"wait 22", "show tip");
		Assert.Contains("> show tip\ntipWindows[0]\ntip 1 page 1", output.Replace("\r", string.Empty));
	}
}

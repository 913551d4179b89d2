using UnityEngine;

public class TutorialController : MonoBehaviour {
	
	FretboardController fretboardScript;
	MainController mainScript;

	int tutorialState;
	public float beginDelay;
	float lastStateChangeTime;

	public GameObject chromaticScaleWindow;
	public GameObject textA, textB, textC, textD, textE, textF;
	public GameObject skipButton;


	[System.Serializable]
	public class TipWindow {
		public GameObject window;
		public GameObject[] pages;
		public GameObject nextButton;
		public GameObject closeButton;
		public bool viewed;
	}
	public TipWindow[] tipWindows;

	public int currentTipIndex;
	public float betweenTipsDelay;
	float lastTipTime;
	public bool tryToShowTip;
	public float showTipDelay;
	public float showTipDelayStart;

	int currentPage;

	bool allTipsViewed;

	public GameObject tipChoiceMenu;

	public void Start () {
		fretboardScript = GameObject.FindWithTag("Fretboard").GetComponent<FretboardController>();
		mainScript = GameObject.FindWithTag("Main").GetComponent<MainController>();

		// Check for PlayerPrefs for tutorial state
		tutorialState = PlayerPrefs.GetInt("TutorialState", 0);
		// Remember the last time we changed state
		lastStateChangeTime = Time.time;

		// For tips, get the tip that the player is on
		currentTipIndex = PlayerPrefs.GetInt("CurrentTipIndex", 0);
		lastTipTime = Time.time;

		// Search through each tip - if we've already seen it, mark it as viewed
		int tipsViewed = 0;
		for (int i = 0; i < tipWindows.Length; i++) {
			int tipViewed = PlayerPrefs.GetInt("TipViewed" + i, 0);
			if (tipViewed == 0) { tipWindows[i].viewed = false; }
			else { tipWindows[i].viewed = true; tipsViewed += 1; }
		}
		if (tipsViewed >= tipWindows.Length) { allTipsViewed = true; }
	}

	public void Update () {
		// Tutorial Start
		if (tutorialState == 0 && Time.time >= lastStateChangeTime + beginDelay) {
			// We don't want the tutorial starting while the question page is up or main menu is up!
			if (fretboardScript.freeView && mainScript.state != 0) { tutorialState = 1; }
			else { lastStateChangeTime = Time.time; }
		}
		// States 1 to 6 reapply their settings every frame until AdvanceTutorialState moves on,
		// each step hiding the previous text.
		if (tutorialState == 1) {
			// Disable a bunch of things
			OpenChromaticScaleWindow(true);

			// Turn on name only
			textA.SetActive(true);

			mainScript.ShowMainButtons(false);
			fretboardScript.HideChoiceButtons();

			// Wait a bit too long! (Don't allow free look at first)
			fretboardScript.freeView = false;
		}
		if (tutorialState == 2) { textA.SetActive(false); textB.SetActive(true); }
		if (tutorialState == 3) { textB.SetActive(false); textC.SetActive(true); }
		if (tutorialState == 4) { textC.SetActive(false); textD.SetActive(true); }
		if (tutorialState == 5) { textD.SetActive(false); textE.SetActive(true); }
		if (tutorialState == 6) { textE.SetActive(false); textF.SetActive(true); skipButton.SetActive(false); }
		// Reaching state 7 ends the walkthrough and saves state 10, so a later launch goes
		// straight to tips.
		if (tutorialState == 7) { OpenChromaticScaleWindow(false); MarkChromaticAsDone(); }

		// Tips
		if (tutorialState == 10) {
			if (tryToShowTip) {
				if (Time.time >= showTipDelayStart + showTipDelay) {
					// Again, make sure there are no menus up
					if (fretboardScript.freeView && mainScript.state != 0) { ShowNextTipNotViewed(); tutorialState = 11; tryToShowTip = false; }
					else { showTipDelayStart = Time.time; }
				}
			} else if (Time.time >= lastTipTime + betweenTipsDelay) {
				tryToShowTip = true;
				showTipDelayStart = Time.time;
			}
		}
		// State 11 means a tip is open; nothing runs until CloseTip sets state 10 again.
		if (tutorialState == 11) { return; }
	}

	public void OpenChromaticScaleWindow(bool shouldOpen) {
		if (shouldOpen) {
			chromaticScaleWindow.SetActive(true);
			skipButton.SetActive(true);
		} else {
			chromaticScaleWindow.SetActive(false);

			// Make sure all text is off
			textA.SetActive(false);
			textB.SetActive(false);
			textC.SetActive(false);
			textD.SetActive(false);
			textE.SetActive(false);
			textF.SetActive(false);

			mainScript.ShowMainButtons(true);
			fretboardScript.ShowChoiceButtons();
			fretboardScript.ActivateFreeview();
		}
	}

	public void ChromaticScaleOnDemand() {
		// Replays the walkthrough; finishing it saves state 10 again.
		tutorialState = 1;
		OpenTipChoiceMenu(false);
	}

	public void AdvanceTutorialState() { tutorialState += 1; }

	public void MarkChromaticAsDone() {
		tutorialState = 10;
		lastTipTime = Time.time;
		// Save the state - no need to see it again
		PlayerPrefs.SetInt("TutorialState", tutorialState);
	}

	public void OpenTipChoiceMenu(bool shouldOpen) {
		if (shouldOpen) { tipChoiceMenu.SetActive(true); } else { tipChoiceMenu.SetActive(false); }
	}

	public bool ShowTipIfNotViewed(int thisTipIndex) {
		if (!tipWindows[thisTipIndex].viewed) { StartTip(thisTipIndex); return true; }
		return false;
	}

	public void ShowNextTipNotViewed() {

		if (allTipsViewed) { return; }

		if (!tipWindows[currentTipIndex].viewed) { StartTip(currentTipIndex); }
		else {
			currentTipIndex += 1;
			// Wrapping past the last tip goes on from the first; tips stop once every tip was seen.
			if (currentTipIndex >= tipWindows.Length) { currentTipIndex = 0; allTipsViewed = System.Array.TrueForAll(tipWindows, tip => tip.viewed); if (allTipsViewed) { tutorialState = 10; return; } }
			ShowNextTipNotViewed();
		}
	}

	public void StartTip(int thisTipIndex) {
		OpenTipWindow(true, thisTipIndex);
		OpenTipChoiceMenu(false);
		currentTipIndex = thisTipIndex;
		// Marked viewed as soon as it opens, so closing early still counts it.
		PlayerPrefs.SetInt("TipViewed" + currentTipIndex, 1);
		// Hide the menu buttons
		mainScript.ShowMainButtons(false);
	}

	public void CloseTip() {
		OpenTipWindow(false, currentTipIndex);
		// The next tip follows the one just shown, even if it was opened directly by index.
		currentTipIndex += 1;
		if (currentTipIndex >= tipWindows.Length) { currentTipIndex = 0; allTipsViewed = System.Array.TrueForAll(tipWindows, tip => tip.viewed); }
		// Save the index of the next tip
		PlayerPrefs.SetInt("CurrentTipIndex", currentTipIndex);
		lastTipTime = Time.time;
		currentPage = 0;
		tutorialState = 10;
		// Show the menu buttons
		mainScript.ShowMainButtons(true);
	}

	public void OpenTipWindow(bool shouldOpen, int thisTipIndex) {
		if (shouldOpen) {
			tipWindows[thisTipIndex].window.SetActive(true);
			tipWindows[thisTipIndex].nextButton.SetActive(true);
			// Mark all child pages to hide
			for (int i = 0; i < tipWindows[thisTipIndex].pages.Length; i++) {
				tipWindows[thisTipIndex].pages[i].SetActive(false);
			}
			// Make the current page show
			tipWindows[thisTipIndex].pages[currentPage].SetActive(true);
			tipWindows[thisTipIndex].viewed = true;
		} else {
			tipWindows[thisTipIndex].window.SetActive(false);
			mainScript.ShowMainButtons(true);
			fretboardScript.ShowChoiceButtons();
			fretboardScript.ActivateFreeview();
		}
	}

	public void AdvanceTipPage() {
		// Make sure we're not at the end
		currentPage += 1;
		// Hides Next on reaching the last page; pressing past it would index beyond the pages.
		if (currentPage >= tipWindows[currentTipIndex].pages.Length - 1) { tipWindows[currentTipIndex].nextButton.SetActive(false); }

		// Make sure everything is hidden except the current page
		for (int i = 0; i < tipWindows[currentTipIndex].pages.Length; i++) {
			if (i == currentPage) { tipWindows[currentTipIndex].pages[i].SetActive(true); }
			else { tipWindows[currentTipIndex].pages[i].SetActive(false); }
		}
	}
}

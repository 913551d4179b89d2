/*
 * Keeps lifetime quiz statistics: overall totals, plus per-position counts on a grid of 6 strings
 * by 25 frets. It stores them as JSON in PlayerPrefs and shows them in an overall stats window and
 * as coloured labels on the fretboard. Callers report results through the two Update…Stats
 * methods, which only add to the counts and raise a dirty flag. Update then saves once in that
 * frame. Start needs an object tagged "Fretboard" with a FretboardController, and builds the
 * default grid before LoadStats can replace it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StatsManager : MonoBehaviour {

	/// <summary>
	/// Read from the "LessonsCompleted" key; this class only reads that key and never writes it.
	/// </summary>
	public int lessonsCompleted;

	[System.Serializable]
	public class TotalStats {
		public int questions;
		public int correct;
		public float totalTime;
		public float bestTime;

		public TotalStats() {
			questions = 0;
			correct = 0;
			totalTime = 0.0f;
			// 99.9 is a sentinel for "no best time yet". Any recorded time below it replaces it,
			// and the overall window checks for exactly 99.9f to show "-.--".
			bestTime = 99.9f;
		}
	}
	public TotalStats totalStats;

	[System.Serializable]
	public class PositionStats {
		public int questions;
		public int correct;
		public float totalTime;
		public float bestTime;

		public PositionStats() {
			questions = 0;
			correct = 0;
			totalTime = 0.0f;
			bestTime = 99.9f;
		}
	}

	[System.Serializable]
	public class StringStats {
		public List<PositionStats> frets;

		public StringStats() {
			frets = new List<PositionStats>();
			// 25 entries cover frets 0 through 24, the second index used by UpdatePositionStats
			// and ShowPositionStats.
			for (int i = 0; i < 25; i++) { frets.Add(new PositionStats()); }
		}
	}

	[System.Serializable]
	public class FretboardStats {
		public string name;
		public List<StringStats> strings;

		public FretboardStats() {
			name = "Position Stats";
			strings = new List<StringStats>();
			// Six strings, so positions are addressed as strings[0..5].frets[0..24].
			for (int i = 0; i < 6; i++) { strings.Add(new StringStats()); }
		}
	}

	public FretboardStats fretboardStatsHolder;

	/// <summary>
	/// Dirty flag set by the update methods and cleared by Update just before it saves.
	/// </summary>
	bool statsChanged;

	FretboardController fretboardScript;

	public GameObject oaCorrect, oaQuestions, oaPercent, oaAverageTime, oaBestTime, oaLessonsCompleted;
	public GameObject positionStatsWindow;

	public bool positionStatsOn;
	public int positionStatsType;
	public GameObject positionStatsLabel;

	public bool enablePopulateShortcut;

	// Use this for initialization
	void Start () {

		fretboardScript = GameObject.FindWithTag("Fretboard").GetComponent<FretboardController>();

		// Defaults are built first, so a missing or unreadable saved value still leaves a full
		// grid of zero counts.
		fretboardStatsHolder = new FretboardStats();
		LoadStats();
	}
	
	// Update is called once per frame
	void Update () {

		// Debug to populate random data for stats //
		if (enablePopulateShortcut) {
			if (Input.GetKeyDown(KeyCode.S)) {

				// Put questions, correct, averages for better logic //
				int tTotalQuestions, tTotalCorrect;
				float tTotalTime;

				tTotalQuestions = Random.Range(30, 150);
				// The integer Random.Range excludes its upper bound, so correct falls in
				// questions−30 to questions−1; for 100 questions that is 70 to 99.
				tTotalCorrect = Random.Range(tTotalQuestions - 30, tTotalQuestions);
				// The per-question average comes out between 0.8 and 6.9 seconds, multiplied by
				// the question count.
				tTotalTime = Random.Range(8, 70) * 0.1f * tTotalQuestions;

				float tTotalBest;
				tTotalBest = Random.Range(4, 20) * 0.1f;

				// Each string & position
				for (int i = 0; i < fretboardStatsHolder.strings.Count; i++) {
					for (int j = 0; j < fretboardStatsHolder.strings[i].frets.Count; j++) {
						int tPQuestions, tPCorrect;
						float tPTotalTime;

						tPQuestions = Random.Range(0, 20);
						// The chance grows with the fret. For frets 0 to 5 the clamp gives 0, and
						// a roll above 100 never happens. At fret 10 the threshold is 80, so rolls
						// 81 to 99 (19%) remove some questions.
						if (Random.Range(0, 100) > (100 - Mathf.Clamp((j - 5) * 4, 0, 99))) {
							tPQuestions -= Random.Range(1, 4 + (j / 4));
							if (tPQuestions < 0) { tPQuestions = 0; }
						}
						tPCorrect = Random.Range(0, tPQuestions);
						// The boost chance is 65−2×fret percent: 65% at fret 0, 17% at fret 24.
						if (Random.Range(0, 100) < (65 - (j * 2))) { tPCorrect += Mathf.RoundToInt(Random.Range(tPQuestions * 0.3f, tPQuestions * 0.5f)); if (tPCorrect > tPQuestions) { tPCorrect = tPQuestions; } }
						if (j == 0) { tPCorrect += tPQuestions / 2; if (tPCorrect > tPQuestions) { tPCorrect = tPQuestions; } }
						if (tPQuestions == 0) { tPCorrect = 0; }

						tPTotalTime = Random.Range(8, 100) * 0.1f * tPQuestions;

						fretboardStatsHolder.strings[i].frets[j].questions = tPQuestions;
						fretboardStatsHolder.strings[i].frets[j].correct = tPCorrect;
						fretboardStatsHolder.strings[i].frets[j].totalTime = tPTotalTime;
					}
				}

				totalStats.questions = tTotalQuestions;
				totalStats.correct = tTotalCorrect;
				totalStats.totalTime = tTotalTime;
				totalStats.bestTime = tTotalBest;

				// statsChanged is not set here, so the random data is saved only if a later real
				// update raises the flag.
				lessonsCompleted = Random.Range(4, 20);
			}
		}
		
		// Wait until the end of a frame to save stats //
		// ... only save if they've changed
		if (statsChanged) { statsChanged = false; SaveStats(); }
	}

	/// <summary>
	/// Counts and time add up across sessions, while bestTime keeps only the minimum ever reported.
	/// </summary>
	public void UpdateTotalStats(int thisQuestions, int thisCorrect, float thisTotalTime, float thisBestTime) {
		totalStats.questions += thisQuestions;
		totalStats.correct += thisCorrect;
		totalStats.totalTime += thisTotalTime;
		if (thisBestTime < totalStats.bestTime) { totalStats.bestTime = thisBestTime; }
		statsChanged = true;
	}

	// Update the stats of a position //
	public void UpdatePositionStats(int thisString, int thisFret, int thisQuestions, int thisCorrect, float thisTotalTime, float thisBestTime) {
		// thisString must be 0 to 5 and thisFret 0 to 24, or the list indexer throws.
		fretboardStatsHolder.strings[thisString].frets[thisFret].questions += thisQuestions;
		fretboardStatsHolder.strings[thisString].frets[thisFret].totalTime += thisTotalTime;
		// Only update correct if it was correct in this case
		if (thisCorrect == 1) { fretboardStatsHolder.strings[thisString].frets[thisFret].correct += thisCorrect; }
		// Update best time if it's better than the old record
		if (thisBestTime < fretboardStatsHolder.strings[thisString].frets[thisFret].bestTime) { fretboardStatsHolder.strings[thisString].frets[thisFret].bestTime = thisBestTime; }

		// Several updates in one frame still produce a single save in Update.
		statsChanged = true;
	}

	// Save stats to PlayerPrefs
	public void SaveStats() {

		// JsonUtility writes the nested [Serializable] classes as one object, and PlayerPrefs.Save
		// flushes both keys to storage.
		PlayerPrefs.SetString("PositionStats", JsonUtility.ToJson(fretboardStatsHolder));

		PlayerPrefs.SetString("TotalStats", JsonUtility.ToJson(totalStats));

		PlayerPrefs.Save();
	}

	// Load stats from PlayerPrefs
	public void LoadStats() {

		lessonsCompleted = PlayerPrefs.GetInt("LessonsCompleted", 0);

		// Position stats
		string tPositionStats = PlayerPrefs.GetString("PositionStats", string.Empty);
		// An empty or absent key keeps the defaults built in Start.
		if (!string.IsNullOrEmpty(tPositionStats)) {
			// Unreadable data keeps the defaults
			try { fretboardStatsHolder = JsonUtility.FromJson<FretboardStats>(tPositionStats); }
			catch (System.ArgumentException) { }
		}

		// Total stats
		totalStats = new TotalStats();
		// The reset comes first, so a missing key yields zero counts and the 99.9 sentinel, not
		// the values set in the inspector.
		string tTotalStats = PlayerPrefs.GetString("TotalStats", string.Empty);
		if (!string.IsNullOrEmpty(tTotalStats)) {
			try { totalStats = JsonUtility.FromJson<TotalStats>(tTotalStats); }
			catch (System.ArgumentException) { }
		}
	}

	public void UpdateOverallStatsWindow() {

		// Total correct
		Text theText = oaCorrect.GetComponent<Text>();
		theText.text = "" + totalStats.correct;

		// Total questions
		theText = oaQuestions.GetComponent<Text>();
		theText.text = "" + totalStats.questions;

		// Total percent
		theText = oaPercent.GetComponent<Text>();
		if (totalStats.questions != 0) {
			// The two ×100 factors cancel, leaving correct/questions×100; 45 of 60 gives 75%.
			float thisPercent = ((totalStats.correct * 100.0f) / (totalStats.questions * 100.0f)) * 100.0f;
			thisPercent = (Mathf.RoundToInt(thisPercent));
			theText.text = "" + thisPercent + "%";
		} else {
			theText.text = "N/A";
		}

		// Average time
		theText = oaAverageTime.GetComponent<Text>();
		if (totalStats.questions != 0) {
			float thisAverageTime = (totalStats.totalTime / totalStats.questions);
			float thisPowerTime = Mathf.Pow(10, 2);
			// Rounds to two decimals. The next lines pad the text to two digits: 2.5 becomes
			// "2.50" and 3 becomes "3.00".
			thisAverageTime = (Mathf.Round(thisAverageTime * thisPowerTime)) / thisPowerTime;
			string tempTime = "" + thisAverageTime;
			if (tempTime.LastIndexOf(".") == -1) { tempTime += ".00"; }
			if ((tempTime.Length - tempTime.LastIndexOf(".")) == 2) { tempTime += "0"; }
			theText.text = tempTime;
		} else {
			theText.text = "-.--";
		}

		// Best time
		theText = oaBestTime.GetComponent<Text>();
		// Exact comparison with the sentinel set by TotalStats.
		if (totalStats.bestTime != 99.9f) {
			float thisBestTime = totalStats.bestTime;
			float thisPowerTime = Mathf.Pow(10, 2);
			thisBestTime = (Mathf.Round(thisBestTime * thisPowerTime)) / thisPowerTime;
			string tempTime = "" + thisBestTime;
			if (tempTime.LastIndexOf(".") == -1) { tempTime += ".00"; }
			if ((tempTime.Length - tempTime.LastIndexOf(".")) == 2) { tempTime += "0"; }
			theText.text = tempTime;
		} else {
			theText.text = "-.--";
		}

		// Lessons Done
		theText = oaLessonsCompleted.GetComponent<Text>();
		// With the populate shortcut on, the random lessonsCompleted is kept instead of being
		// overwritten from PlayerPrefs.
		if (!enablePopulateShortcut) { lessonsCompleted = PlayerPrefs.GetInt("LessonsCompleted", 0); }
		theText.text = "" + lessonsCompleted;

		ShowPositionStats();
	}

	// Update the colors on the fretboards based on their position stats //
	public void ShowPositionStats() {

		// Buttons are shown before labels are written, because every position gets text and a
		// colour below.
		fretboardScript.ShowAllButtons();

		// Scan each position and assign statistics
		for (int i = 0; i < fretboardStatsHolder.strings.Count; i++) {
			for (int j = 0; j < fretboardStatsHolder.strings[i].frets.Count; j++) {

				if (positionStatsType == 0) {
					Text theText = positionStatsLabel.GetComponent<Text>();
					theText.text = "Percent Correct";

					int thisQuestions = fretboardStatsHolder.strings[i].frets[j].questions;
					int thisCorrect = fretboardStatsHolder.strings[i].frets[j].correct;
					// With zero questions this is 0/0. The result is never shown, because the text
					// is blanked and the colour forced to white below.
					float tPercent = ((thisCorrect * 1.0f) / thisQuestions) * 100.0f;
					int thisPercentInt = Mathf.RoundToInt(tPercent);

					// If this is the first time, don't show a percent
					string thisText = "" + thisPercentInt + "%";
					if (thisQuestions < 1) { thisText = ""; }

					Color thisColor;
					// Red under 50%, yellow 50 to 79%, green from 80%; 7 of 10 correct gives 70,
					// yellow.
					if (thisPercentInt < 50) { thisColor = Color.red; }
					else if (thisPercentInt < 80) { thisColor = Color.yellow; }
					else { thisColor = Color.green; }
					if (thisQuestions < 1) { thisColor = Color.white; }

					fretboardScript.ShowPositionPercent(i, j, thisText, thisColor);
				}

				if (positionStatsType == 1) {
					Text theText = positionStatsLabel.GetComponent<Text>();
					theText.text = "Average Answer Time";

					int thisQuestions = fretboardStatsHolder.strings[i].frets[j].questions;
					float thisTotalTime = fretboardStatsHolder.strings[i].frets[j].totalTime;

					// Zero questions again divides by zero; the blank text and white colour below
					// cover that case.
					float thisAvgTime = thisTotalTime / thisQuestions;
					string thisTime;
					if (thisQuestions < 1) {
						thisTime = "";
					} else {
						thisTime = "" + thisAvgTime;
						int thisIndex = thisTime.IndexOf(".");
						// Truncates to one decimal, 3.456 shows "3.4 s"; a whole-number average
						// has no "." and shows whole, 12 as "12 s".
						if (thisIndex >= 0) { thisTime = thisTime.Substring(0, thisIndex + 2); }
						thisTime += " s";
					}

					Color thisColor;
					// Faster averages rate better: green under 3 s, yellow under 6 s, red
					// otherwise.
					if (thisAvgTime < 3) { thisColor = Color.green; }
					else if (thisAvgTime < 6) { thisColor = Color.yellow; }
					else { thisColor = Color.red; }
					if (thisQuestions < 1) { thisColor = Color.white; }

					fretboardScript.ShowPositionPercent(i, j, thisTime, thisColor);
				}
			}
		}

	}

	public void ShowPositionStatsControls() {
		fretboardScript.allowScroll = true;
		// Scrolling the fretboard is allowed only while the controls window is open.
		positionStatsWindow.SetActive(true);
	}

	public void HidePositionStatsControls() {
		fretboardScript.allowScroll = false;
		positionStatsWindow.SetActive(false);
		// Unlike ClosePositionStats, this also clears positionStatsOn.
		positionStatsOn = false;
	}

	/// <summary>
	/// Toggles between mode 0 (percent) and mode 1 (average time), then redraws every position.
	/// </summary>
	public void AdvancePositionStatsType() { positionStatsType += 1; if (positionStatsType > 1) {positionStatsType = 0;} ShowPositionStats(); }

	public void ClosePositionStats() {
		fretboardScript.ShowChoiceButtons();
		fretboardScript.ShowAllButtons();
		fretboardScript.allowScroll = false;
		// Closing restores the choice buttons and free view, but leaves positionStatsOn as it was.
		fretboardScript.freeView = true;
		positionStatsWindow.SetActive(false);
	}
}

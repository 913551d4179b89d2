using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

/// <summary>
/// Drives custom lessons as a state machine on lessonState: 0 idle, 10 set up the window, 11 to 18
/// run the find, say, play and say-again steps for one note, 19 moves to the next note, 20
/// finishes, 21 waits on the complete screen.
/// </summary>
public class LessonController : MonoBehaviour {
	
	public bool resetLessonPresets;
	FretboardController fretboardScript;
	AudioManager audioScript;
	QuizController quizScript;
	//For custom lessons keyboard input
	TouchScreenKeyboard keyboard;
	bool waitingForKeyboard;

	public List<LessonPreset> presetList;
	int currentPresetIndex;
	int currentLessonIndex;
	int lessonState;
	bool autoAdvance;
	float advanceDelay;
	float lastAdvanceTime;
	public GameObject lessonMenu;
	public GameObject[] presetButtons;
	public GameObject delaySlider;
	bool sliderInit;
	public GameObject delayTypeLabel;

	public GameObject customButton;
	public GameObject customLessonMenu;
	public GameObject presetScrollView;
	bool setPresetScrollPos;
	public GameObject[] stringChoices;
	public GameObject[] fretChoices;
	public GameObject[] noteChoices;
	public GameObject scaleFilterButton;
	public GameObject scaleFilterWindow;
	public GameObject[] scaleToggles;
	public GameObject[] keyToggles;
	public GameObject emptyListWarning;
	bool showEmptyListWarning;
	float emptyListWarningTime;
	public float emptyListWarningDelay;

	public GameObject lessonWindow;
	public GameObject lessonTitle;
	public GameObject lessonTitleLefty;
	public GameObject stepNumber;
	public GameObject instructionA;
	public GameObject instructionB;

	public GameObject completeWindow;
	
	void Start() 
	{
		fretboardScript = GameObject.FindWithTag("Fretboard").GetComponent<FretboardController>();
		audioScript = GameObject.FindWithTag("AudioManager").GetComponent<AudioManager>();
		quizScript = GameObject.FindWithTag("QuizController").GetComponent<QuizController>();
		
		lessonWindow.SetActive(false);

		//Lesson Preset Update
		PlayerPrefs.SetInt("LessonPresetClassUpdateC", 1);
		
		// A count of 0 leaves the inspector-assigned presetList in place.
		if(PlayerPrefs.GetInt("LessonPresetListCount", 0) != 0)
		{
			LoadLessonPresets();
		}
	}
	
	void Update()
	{
		//Just for the custom lesson setup, check the keyboard for input if it's up
		if(waitingForKeyboard)
		{
			//If keyboard close, set text
			if(!keyboard.active)
			{
				// Runs when the keyboard closes for any reason, so the preset is built from
				// whatever text was typed.
				FinishSavingCustomPreset();
				waitingForKeyboard = false;
			}
			//If typing, cut off at 25 characters
			else
			{
				// Lesson names are held to 25 characters while typing.
				if(keyboard.text.Length > 25)
				{
					keyboard.text = keyboard.text.Substring(0, 25);
				}
			}
		}
		
		//The empty list warning disappears after a set amount of time
		if(lessonState == 0 && showEmptyListWarning && Time.time >= emptyListWarningTime + emptyListWarningDelay)
		{
			emptyListWarning.SetActive(false);
		}
		
		//Initailize the lesson window
		if(lessonState == 10)
		{
			// Runs for one frame only; state 11 is set at once so setup is not repeated.
			fretboardScript.SetUpForLesson();
			lessonWindow.SetActive(true);
			
			if(fretboardScript.leftyFlip)
			{
				lessonTitle.SetActive(false);
				lessonTitleLefty.SetActive(true);
			}
			else
			{
				lessonTitle.SetActive(true);
				lessonTitleLefty.SetActive(false);
			}
			
			// Restarting from state 10 always begins at the first note of the preset.
			currentLessonIndex = 0;
			lessonState = 11;
		}
		//Set up vis
		else if(lessonState == 11)
		{
			if(fretboardScript.leftyFlip)
			{
				lessonTitleLefty.SetActive(true);
			}
			else
			{
				lessonTitle.SetActive(true);
			}
			fretboardScript.HideAllButtons();
			// Throws if the preset has no positions; FinishSavingCustomPreset never saves an empty
			// one.
			fretboardScript.DisplayLessonNote(presetList[currentPresetIndex].lessonList[currentLessonIndex].stringIndex, presetList[currentPresetIndex].lessonList[currentLessonIndex].fretIndex);
			
			//text
			Text stepText = stepNumber.GetComponent<Text>();
			stepText.text = "1";
			stepText = instructionA.GetComponent<Text>();
			stepText.text = "Find It";
			stepText = instructionB.GetComponent<Text>();
			stepText.text = "on your guitar";
			
			lastAdvanceTime = Time.time;
			lessonState = 12;
		}
		//Wait for touch
		else if(lessonState == 12)
		{
			// While the fretboard is auto-scrolling, the timer is held back and taps are ignored,
			// so the step cannot be skipped mid-scroll.
			if(fretboardScript.autoScroll)
			{
				lastAdvanceTime = Time.time;
			}
			else
			{
				if(Input.touchCount > 0 && Input.touches[0].phase == TouchPhase.Began)
				{
					lessonState ++;
				}	
				else if(autoAdvance && Time.time >= lastAdvanceTime + advanceDelay)
				{
					lessonState ++;
				}
			}
		}
		//Play note vocal
		else if(lessonState == 13)
		{
			fretboardScript.PlayLessonVocal();
			
			//text
			Text stepText = stepNumber.GetComponent<Text>();
			stepText.text = "2";
			stepText = instructionA.GetComponent<Text>();
			stepText.text = "Say It";
			stepText = instructionB.GetComponent<Text>();
			stepText.text = "out loud";
			
			lastAdvanceTime = Time.time;
			lessonState = 14;
		}
		//Wait for touch
		else if(lessonState == 14)
		{
			if(Input.touchCount > 0 && Input.touches[0].phase == TouchPhase.Began)
			{
				lessonState ++;
			}
			else if(autoAdvance && Time.time >= lastAdvanceTime + advanceDelay)
			{
				lessonState ++;
			}
		}
		//Play the note
		else if(lessonState == 15)
		{
			//text
			Text stepText = stepNumber.GetComponent<Text>();
			stepText.text = "3";
			stepText = instructionA.GetComponent<Text>();
			stepText.text = "Play It";
			stepText = instructionB.GetComponent<Text>();
			stepText.text = "on your guitar";
			
			audioScript.PlayNote(presetList[currentPresetIndex].lessonList[currentLessonIndex].stringIndex, presetList[currentPresetIndex].lessonList[currentLessonIndex].fretIndex);
			
			lastAdvanceTime = Time.time;
			lessonState = 16;
		}
		//Wait for touch
		else if(lessonState == 16)
		{
			if(Input.touchCount > 0 && Input.touches[0].phase == TouchPhase.Began)
			{
				lessonState ++;
			}
			else if(autoAdvance && Time.time >= lastAdvanceTime + advanceDelay)
			{
				lessonState ++;
			}
		}
		//Play note vocal
		else if(lessonState == 17)
		{
			fretboardScript.PlayLessonVocal();
			
			//text
			Text stepText = stepNumber.GetComponent<Text>();
			stepText.text = "4";
			stepText = instructionA.GetComponent<Text>();
			stepText.text = "Say It";
			stepText = instructionB.GetComponent<Text>();
			stepText.text = "out loud";
			
			lastAdvanceTime = Time.time;
			lessonState = 18;
		}
		//Wait for touch
		else if(lessonState == 18)
		{
			if(Input.touchCount > 0 && Input.touches[0].phase == TouchPhase.Began)
			{
				lessonState = 19;
			}
			else if(autoAdvance && Time.time >= lastAdvanceTime + advanceDelay)
			{
				lessonState ++;
			}
		}
		//Check if it's the last note
		else if(lessonState == 19)
		{
			// Advances to the next position; past the last one the lesson completes, otherwise it
			// loops back to state 11 for the next note.
			currentLessonIndex ++;
			
			if(currentLessonIndex >= presetList[currentPresetIndex].lessonList.Count)
			{
				lessonState = 20;
			}
			else
			{
				lessonState = 11;
			}
		}
		//Finish up
		else if(lessonState == 20)
		{
			fretboardScript.HideAllButtons();
			fretboardScript.sharpsButton.SetActive(false);
			lessonWindow.SetActive(false);
			completeWindow.SetActive(true);
			// Counts early finishes from FinishLessonEarly as completed lessons too.
			int lessonsCompleted = PlayerPrefs.GetInt("LessonsCompleted", 0);
			lessonsCompleted ++;
			PlayerPrefs.SetInt("LessonsCompleted", lessonsCompleted);
			PlayerPrefs.Save();
			lessonState = 21;
		}
		else if(lessonState == 21)
		{
			//wait for completion complete screen press
		}
	}
	
	public void SetDelay()
	{
		Slider delayValue = delaySlider.GetComponent<Slider>();
		
		// Slider values below 0.5 mean wait for a tap; above that the delay runs inverse, e.g. a
		// value of 3 gives 2 seconds, 4.5 gives 0.5.
		if(delayValue.value < 0.5f)
		{
			autoAdvance = false;
		}
		else
		{
			autoAdvance = true;
			advanceDelay = 5.0f - delayValue.value;
		}
		
		//Save the delay value
		PlayerPrefs.SetFloat("DelaySliderValue", delayValue.value);
	}
	
	public void OpenLessonWindow(bool shouldOpen)
	{
		if(shouldOpen)
		{
			fretboardScript.freeView = false;
			lessonMenu.SetActive(true);
			UpdatePresetWindow();
			
			// One button per preset, so when every button is in use the custom lesson button is
			// hidden.
			if(presetList.Count >= presetButtons.Length)
			{
				customButton.SetActive(false);
			}
			else
			{
				customButton.SetActive(true);
			}
		}
		else
		{
			lessonMenu.SetActive(false);
		}
	}
	
	public void OpenCustomLessonWindow(bool shouldOpen)
	{
		if(shouldOpen)
		{
			customLessonMenu.SetActive(true);
		}
		else
		{
			customLessonMenu.SetActive(false);
		}
	}
	
	public void UpdatePresetWindow()
	{
		//Set buttons based on saved presets
		for(int i = 0; i < presetButtons.Length; i++)
		{
			//If there's a preset, show it
			if(i < presetList.Count)
			{
				presetButtons[i].SetActive(true);
				Text buttonText = presetButtons[i].GetComponentInChildren<Text>();
				buttonText.text = presetList[i].name;
			}
			//Hide extra buttons
			else
			{
				presetButtons[i].SetActive(false);
			}
		}
		
		//show or hide custom lesson button
		if(presetList.Count >= presetButtons.Length)
		{
			customButton.SetActive(false);
		}
		else
		{
			customButton.SetActive(true);
		}
		
		//Reset scroll position fixes scroll snap issues on the layout group.
		//If the canvas isn't updated and it sits for a moment, all kinds of weird things happen.
		//This is a safe place to do it since the vert bar isn't processed as much. This only has to
		//be done the once.
		if(!setPresetScrollPos)
		{
			// Canvases are forced to update before and after so the layout has its final size when
			// the scrollbar is set to the top (value 1).
			Canvas.ForceUpdateCanvases();
			ScrollRect scrollRect = presetScrollView.GetComponent<ScrollRect>();
			scrollRect.verticalScrollbar.value = 1.0f;
			Canvas.ForceUpdateCanvases();
			setPresetScrollPos = true;
		}
		
		
		//sync the timer duration slider to last set value
		if(!sliderInit)
		{
			sliderInit = true;
			Slider delayValue = delaySlider.GetComponent<Slider>();
			// The 3.0 default means a 2 second delay. SetDelay runs even when the value is
			// unchanged and the slider's change handler doesn't fire.
			delayValue.value = PlayerPrefs.GetFloat("DelaySliderValue", 3.0f);
			SetDelay();
		}
		Text delayLabel = delayTypeLabel.GetComponent<Text>();
		if(autoAdvance == false)
		{
			delayLabel.text = "Wait for screen tap";
		}
		else
		{
			// Rounded for display, e.g. a 2.4 second delay shows as "Wait 2 seconds".
			delayLabel.text = "Wait " + Mathf.RoundToInt(advanceDelay) + " seconds";
		}
	}
	
	public void SaveCustomPreset()
	{
		// The default text shown matches the fallback name used when the field is left empty.
		keyboard = TouchScreenKeyboard.Open("Custom Lesson " + (presetList.Count + 1), TouchScreenKeyboardType.Default, true, false, false, false, "Enter a lesson name...");
		waitingForKeyboard = true;
	}
	
	/// <summary>
	/// Builds a preset from the toggles: every chosen fret on every chosen string, kept only if its
	/// note is among the chosen notes.
	/// </summary>
	public void FinishSavingCustomPreset()
	{
		LessonPreset tempPreset = new LessonPreset();
		
		//Set up the preset with the toggle states
		//Store all enabled notes on the fretboard
		for(int i = 0; i < noteChoices.Length; i++)
		{
			Toggle thisToggle = noteChoices[i].GetComponent<Toggle>();
			if(thisToggle.isOn)
			{
				tempPreset.noteList.Add(i);
			}
		}
		
		//Store all chosen frets on the chosen strings
		for(int i = 0; i < stringChoices.Length; i++)
		{
			//Check if this string should be included in the lesson
			Toggle thisToggle = stringChoices[i].GetComponent<Toggle>();
			if(thisToggle.isOn)
			{
				//Check all the possible frets on that string
				for(int k = 0; k < fretChoices.Length; k++)
				{
					Toggle thisFret = fretChoices[k].GetComponent<Toggle>();
					if(thisFret.isOn)
					{
						// Positions are stored as toggle indices, string i and fret k.
						LessonPosition thisPosition = new LessonPosition(i, k);
						tempPreset.lessonList.Add(thisPosition);
					}
				}
			}
		}
		
		//Check the lesson against the preset notes
		List<int> clearList = new List<int>();
		//Check each lesson
		for(int p = 0; p < tempPreset.lessonList.Count; p++)
		{
			bool thisMatch = false;
			
			//Check the new preset list against each note option
			for(int n = 0; n < tempPreset.noteList.Count; n++)
			{
				bool looksLikeAMatch = fretboardScript.CheckForMatch(tempPreset.lessonList[p].stringIndex, tempPreset.lessonList[p].fretIndex, tempPreset.noteList[n]);
				
				if(looksLikeAMatch)
				{
					thisMatch = true;
				}
			}
			//Removal list
			if(!thisMatch)
			{
				clearList.Add(p);
			}
		}
		//Remove all the bad choices
		if(clearList.Count > 0)
		{
			// Removing from the highest index down keeps the lower indices in clearList valid.
			for(int i = clearList.Count - 1; i > -1; i--)
			{
				tempPreset.lessonList.RemoveAt(clearList[i]);
			}
		}
		
		//Check if the lesson is empty - fret/string didn't match notes
		if(tempPreset.lessonList.Count == 0)
		{
			// Nothing is saved when no position survives; the warning hides itself after
			// emptyListWarningDelay in Update.
			emptyListWarning.SetActive(true);
			showEmptyListWarning = true;
			emptyListWarningTime = Time.time;
		}
		else
		{
			tempPreset.name = keyboard.text;
			
			if(tempPreset.name == string.Empty)
			{
				tempPreset.name = "Custom Lesson " + (presetList.Count + 1);
			}
			
			//Add to the list
			presetList.Add(tempPreset);
			
			//Save it
			SaveLessonPresets();
			
			OpenCustomLessonWindow(false);
			OpenLessonWindow(true);
			
			//move the scroll all the way down to the new bottom entry
			Canvas.ForceUpdateCanvases();
			ScrollRect scrollRect = presetScrollView.GetComponent<ScrollRect>();
			// A value of 0 puts the vertical scroll at the bottom, where the new preset's button
			// is.
			scrollRect.verticalScrollbar.value = 0.0f;
			Canvas.ForceUpdateCanvases();
		}
	}
	
	public void CancelCustomLesson()
	{
		OpenCustomLessonWindow(false);
		OpenLessonWindow(true);
	}
	
	/// <summary>
	/// The deletion is saved at once, as the quiz controller's is.
	/// </summary>
	public void DeletePreset(int thisPresetIndex)
	{
		presetList.RemoveAt(thisPresetIndex);
		SaveLessonPresets();
		UpdatePresetWindow();
	}
	
	/// <summary>
	/// Each preset is stored under "LessonPreset" plus its index, with the count kept separately so
	/// loading knows how many keys to read.
	/// </summary>
	public void SaveLessonPresets()
	{
		//Save the number of presets in the list, for when it reloads
		//Save each one using base 64 - here's how.
		BinaryFormatter bf = new BinaryFormatter();
		MemoryStream ms = new MemoryStream();
		
		int presetCount = presetList.Count;
		for(int i = 0; i < presetCount; i++)
		{
			bf.Serialize(ms, presetList[i]);
			// GetBuffer returns the whole internal buffer, which can be larger than the bytes
			// written.
			PlayerPrefs.SetString("LessonPreset" + i, System.Convert.ToBase64String(ms.GetBuffer()));
			
			// A fresh stream per preset keeps each entry from holding earlier ones.
			ms = new MemoryStream();
		}
		
		//Store number of presets
		PlayerPrefs.SetInt("LessonPresetListCount", presetCount);
		PlayerPrefs.Save();
	}
	
	public void LoadLessonPresets()
	{
		//Get the size of the list
		int tempPresetCount = PlayerPrefs.GetInt("LessonPresetListCount", 0);
		if(tempPresetCount == 0)
		{
			return;
		}
		
		//Clear the list before loading the saved presets
		presetList.Clear();
		for(int i = 0; i < tempPresetCount; i++)
		{
			string tempString = PlayerPrefs.GetString("LessonPreset" + i);
			
			// Missing or empty entries are skipped, so the loaded list can be shorter than the
			// saved count.
			if(!string.IsNullOrEmpty(tempString))
			{
				BinaryFormatter bf = new BinaryFormatter();
				bf.Binder = new LessonPresetBinder();
				MemoryStream ms = new MemoryStream(System.Convert.FromBase64String(tempString));
				presetList.Add(bf.Deserialize(ms) as LessonPreset);
			}
		}
	}
	
	//Only lets the saved preset types through when loading
	class LessonPresetBinder : System.Runtime.Serialization.SerializationBinder
	{
		static readonly System.Type[] allowedTypes = {
			typeof(LessonPreset), typeof(LessonPosition), typeof(LessonPosition[]),
			typeof(List<LessonPosition>), typeof(List<int>), typeof(int[]) };
		
		/// <summary>
		/// Any type that cannot be resolved or is not in allowedTypes stops deserialization with an
		/// exception.
		/// </summary>
		public override System.Type BindToType(string assemblyName, string typeName)
		{
			System.Type foundType = System.Type.GetType(typeName + ", " + assemblyName);
			if(foundType == null || System.Array.IndexOf(allowedTypes, foundType) < 0)
			{
				throw new System.Runtime.Serialization.SerializationException("Unexpected type in lesson preset: " + typeName);
			}
			return foundType;
		}
	}
	
	[System.Serializable]
	public class LessonPosition
	{
		public int stringIndex;
		public int fretIndex;
		
		public LessonPosition(int thisString, int thisFret)
		{
			stringIndex = thisString;
			fretIndex = thisFret;
		}
	}
	
	[System.Serializable]
	public class LessonPreset
	{
		public string name;
		public List<LessonPosition> lessonList;
		public List<int> noteList;
		
		public LessonPreset()
		{
			lessonList = new List<LessonPosition>();
			noteList = new List<int>();
		}
	}
	
	//+++++++++++++++++++++++++++++++++++++++ SETUP TIME ++++++++++++++++++++++++++++++++++++++
	
	public void ToggleAllStrings()
	{
		//Count enabled
		int enabledStrings = 0;
		for(int i = 0; i < stringChoices.Length; i++)
		{
			Toggle thisToggle = stringChoices[i].GetComponent<Toggle>();
			if(thisToggle.isOn)
			{
				enabledStrings ++;
			}
		}
		
		//Set all enabled if not all are enabled, otherwise set to none
		if(enabledStrings < 6)
		{
			for(int i = 0; i < stringChoices.Length; i++)
			{
				Toggle thisToggle = stringChoices[i].GetComponent<Toggle>();
				thisToggle.isOn = true;
			}
		}
		else
		{
			for(int i = 0; i < stringChoices.Length; i++)
			{
				Toggle thisToggle = stringChoices[i].GetComponent<Toggle>();
				thisToggle.isOn = false;
			}
		}
	}
	
	public void ToggleAllFrets()
	{
		//Count enabled
		int enabledFrets = 0;
		for(int i = 0; i < fretChoices.Length; i++)
		{
			Toggle thisToggle = fretChoices[i].GetComponent<Toggle>();
			if(thisToggle.isOn)
			{
				enabledFrets ++;
			}
		}
		
		//Set all enabled if not all are enabled, otherwise set to none
		if(enabledFrets < 19)
		{
			for(int i = 0; i < fretChoices.Length; i++)
			{
				Toggle thisToggle = fretChoices[i].GetComponent<Toggle>();
				thisToggle.isOn = true;
			}
		}
		else
		{
			for(int i = 0; i < fretChoices.Length; i++)
			{
				Toggle thisToggle = fretChoices[i].GetComponent<Toggle>();
				thisToggle.isOn = false;
			}
		}
	}
	
	public void ToggleAllNotes()
	{
		//Count enabled
		int enabledNotes = 0;
		for(int i = 0; i < noteChoices.Length; i++)
		{
			Toggle thisToggle = noteChoices[i].GetComponent<Toggle>();
			if(thisToggle.isOn)
			{
				enabledNotes ++;
			}
		}
		
		//Set all enabled if not all are enabled, otherwise set to none
		if(enabledNotes < 12)
		{
			for(int i = 0; i < noteChoices.Length; i++)
			{
				Toggle thisToggle = noteChoices[i].GetComponent<Toggle>();
				thisToggle.isOn = true;
			}
		}
		else
		{
			for(int i = 0; i < noteChoices.Length; i++)
			{
				Toggle thisToggle = noteChoices[i].GetComponent<Toggle>();
				thisToggle.isOn = false;
			}
		}
	}
	
	public void OpenScaleFilterWindow(bool shouldOpen)
	{
		if(shouldOpen)
		{
			customLessonMenu.SetActive(false);
			scaleFilterWindow.SetActive(true);
		}
		else
		{
			customLessonMenu.SetActive(true);
			scaleFilterWindow.SetActive(false);
		}
	}
	
	/// <summary>
	/// When several toggles are on, the last one wins; 99 stays when none is on, which would index
	/// past the scale and key lists.
	/// </summary>
	public void ApplyScaleFilter()
	{	
		//find the toggled scale
		int pickedScale = 99; 
		for(int i = 0; i < scaleToggles.Length; i++)
		{
			Toggle thisToggle = scaleToggles[i].GetComponent<Toggle>();
			if(thisToggle.isOn)
			{
				pickedScale = i;
			}
		}
		
		//find the toggled key
		int pickedKey = 99; 
		for(int i = 0; i < keyToggles.Length; i++)
		{
			Toggle thisToggle = keyToggles[i].GetComponent<Toggle>();
			if(thisToggle.isOn)
			{
				pickedKey = i;
			}
		}
		
		customLessonMenu.SetActive(true);
		
		//Set all notes off
		for(int i = 0; i < noteChoices.Length; i++)
		{
			Toggle thisToggle = noteChoices[i].GetComponent<Toggle>();
			thisToggle.isOn = false;
		}
		
		//Set on notes added by scale
		for(int i = 0; i < quizScript.scaleList[pickedScale].keyList[pickedKey].notes.Count; i++)
		{
			Toggle thisToggle = noteChoices[quizScript.scaleList[pickedScale].keyList[pickedKey].notes[i]].GetComponent<Toggle>();
			thisToggle.isOn = true;
		}
		
		//change label on dropdown button
		Text keyText = scaleFilterButton.GetComponentInChildren<Text>();
		keyText.text = quizScript.scaleList[pickedScale].keyList[pickedKey].name + " " + quizScript.scaleList[pickedScale].name;
		
		
		scaleFilterWindow.SetActive(false);
	}
	
	public void ResetScaleFilterButton()
	{
		Text keyText = scaleFilterButton.GetComponentInChildren<Text>();
		keyText.text = "Filter by Scale";
	}
	
	/// <summary>
	/// SetDelay runs here so the lesson uses the current slider value even if it was never moved.
	/// </summary>
	public void BeginLesson(int thisPresetIndex)
	{
		currentPresetIndex = thisPresetIndex;
		SetDelay();
		OpenLessonWindow(false);
		lessonState = 10;
	}
	
	public void HideLessonTitle()
	{
		if(fretboardScript.leftyFlip)
		{
			lessonTitleLefty.SetActive(false);
		}
		else
		{
			lessonTitle.SetActive(false);
		}
	}
	
	public void FinishLessonEarly()
	{
		lessonState = 20;
	}
	
	public void CloseLessonCompleteWindow()
	{
		fretboardScript.LessonOver();
		completeWindow.SetActive(false);
		lessonState = 0;
	}
	
	/// <summary>
	/// Goes back to state 10, which resets to the first note of the same preset.
	/// </summary>
	public void RestartLesson()
	{
		completeWindow.SetActive(false);
		lessonState = 10;
	}
	
	/// <summary>
	/// Groups lesson positions into one quiz string per distinct string index, each fret becoming a
	/// question.
	/// </summary>
	public void TakeQuiz()
	{
		//Set up the quiz
		quizScript.stringsList = new List<QuizController.String>();
		int thisTotal = 0;
		
		for(int i = 0; i < presetList[currentPresetIndex].lessonList.Count; i++)
		{
			thisTotal ++;
			//Check if we've got this string already
			bool stringExists = false;
			for(int k = 0; k < quizScript.stringsList.Count; k++)
			{
				if(quizScript.stringsList[k].stringIndex == presetList[currentPresetIndex].lessonList[i].stringIndex)
				{
					stringExists = true;
				}
			}
			//Add string if needed
			if(!stringExists)
			{
				quizScript.stringsList.Add(new QuizController.String(presetList[currentPresetIndex].lessonList[i].stringIndex));
			}	
			//Add fret question
			quizScript.stringsList[quizScript.stringsList.Count - 1].questions.Add(new QuizController.Question(presetList[currentPresetIndex].lessonList[i].fretIndex));
		}
		
		quizScript.quizDone = false;
		quizScript.totalQuestions = thisTotal;
		// State 5 is the quiz controller's own entry state.
		quizScript.quizState = 5;
		quizScript.setupParent.SetActive(false);
		
		if(quizScript.typeNote)
		{
			fretboardScript.ShowChoiceButtons();
		}
		
		// Ends the lesson on the board as closing the window does; the quiz keeps free view off.
		CloseLessonCompleteWindow();
		fretboardScript.freeView = false;
	}
	
	
}

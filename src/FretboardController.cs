using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class FretboardController : MonoBehaviour 
{
	public bool resetPlayerPrefs = false;
	
	// Mobile keyboard
	public TouchScreenKeyboard keyboard;
	
	public bool supportInit = false;
	
	// Main panels
	public GameObject statsObject;
	public GameObject mainObject;
	public GameObject quizObject;
	public GameObject lessonObject;
	
	public bool enableDebug = false;
	
	// Handle to other controller scripts
	MainController mainScript;
	AudioManager audioScript;
	QuizController quizScript;
	LessonController lessonScript;
	
	// Maps note names, colors and sounds
	[Serializable]
	public class Note
	{
		public string nameSharp;
		public string nameFlat;
		public Color noteColor;
		public AudioClip clipLow;
		public AudioClip clipMid;
		public AudioClip clipHigh;
		public AudioClip clipVocal;
		public bool show = true;
	}
	// The 12 notes of the chromatic scale
	public Note[] chromaticScale;
	
	// Maps get note names, base note index, and note entries for each string
	[Serializable]
	public class String
	{
		public string nameOrder;
		public string nameNoteSharp;
		public string nameNoteFlat;
		public int rootNoteIndex;
		public List<Note> notes;
	}
	// The six guitar strings
	public String[] strings;
	
	public string[] stringLabels;
	public string[] fretLabels;

		
	[Serializable]
	public class ButtonColumn
	{
		public GameObject[] fretButtons;
	}
	// The fretboard buttons
	public ButtonColumn[] stringButtons;
	public ButtonColumn[] stringButtonsLefty;
	public ButtonColumn[] stringButtonsCurrent;
	
	// Fret markers
	public bool showFretMarkers = false;
	public GameObject fretMarkers;
	public GameObject fretMarkersLefty;
	public GameObject fretMarkersToggle;

	// Lefty flip
	public bool leftyFlip = false;
	public GameObject handednessButton;
	
	// The choice buttons at the bottom of the fretboard
	public GameObject[] choiceButtons;
	
	// Sharps
	public bool showSharps = false;
	public GameObject sharpsButton;
	
	// Button update flag, for sharps or free view toggling
	private bool updateButtons = false;
	
	// Store the start values of the fretboard gui images
	public GameObject fretboardImage;
	public GameObject guitarBodyImage;
	public GameObject guitarBodyImageLefty;
	public GameObject fretboardImageLefty;
	public GameObject fretboardButtonsParent;
	public GameObject fretboardButtonsParentLefty;
	private float imageOriginX;
	private float bodyOriginX;
	private float imageOriginXLefty;
	private float bodyOriginXLefty;
	private float buttonsOriginX;
	private float buttonsOriginXLefty;
	
	// The scroll speed
	public float scrollSpeed;
	
	// Scroll speed adjust settings
	public bool showScrollAdjust;
	public float speedAdjustValue;
	
	// Automated question scroll
	public bool autoScroll = false;
	float autoScrollDelta;
	float autoScrollTarget;
	float fretWidth;
	public float autoScrollSpeed;

	// Scroll speed multiplier for small screens
	public float scrollMult;
	public GameObject scrollMultSlider;


	private float scrollLength = 1000.0f;
	
	// Fret view - show all frets
	public bool freeView = false;
	private bool lastFreeView;
	
	// Tiny bit of freeview for tuning and lesson modes
	public bool allowScroll = false;
	
	// Tuning States
	public int tuneState = 0;
	private int stringToTune = -1;
	public GameObject tuneHelpA;
	public GameObject tuneHelpB;
	private float confirmStartTime = 0.0f;
	public bool tuningWindowOpen = false;
	
	// Tuning presets
	[Serializable]
	public class TuningPreset
	{
		public string name;
		public bool useSharps;
		public int[] roots;
		public TuningPreset()
		{
			name = "Custom";
			roots = new int[6];
		}
	}
	public List<TuningPreset> tuningPresets;
	public int currentTuningIndex;
	public GameObject[] tuningPresetButtons;
	public GameObject newTuningPresetButton;
	private int setPresetScrollPos = 0;
	public GameObject presetScrollView;
	
	// Lesson Gui
	public GameObject lessonStringFretLabel;
	public GameObject lessonBigNoteFlat;
	public GameObject lessonBigNoteSharp;
	
	// Lesson State
	private bool lessonActive = false;
	private GameObject currentLessonButton;
	private int lessonString;
	private int lessonFret;
	
	void Start()
	{		
		// Get handles to some other game objects
		audioScript = GameObject.FindWithTag("AudioManager").GetComponent<AudioManager>();
		mainScript = GameObject.FindWithTag("Main").GetComponent<MainController>();
		quizScript = GameObject.FindWithTag("QuizController").GetComponent<QuizController>();
		lessonScript = GameObject.FindWithTag("LessonController").GetComponent<LessonController>();
		
		// Reset some state
		lastFreeView = freeView;
		allowScroll = false;
		
		// Set fretboard scroll speed multiplier
		scrollMult = PlayerPrefs.GetFloat("ScrollMult", 1.0f);
		// scrollSpeed scales inversely with screen width and autoScrollSpeed scales directly.
		// Example: at 1600 px with multiplier 1, scrollSpeed = 20 × 0.5 = 10 and autoScrollSpeed =
		// 6 × 2 = 12. SetScrollMult repeats both formulas and must stay in step.
		scrollSpeed = 20.0f * (800.0f / Screen.width) * scrollMult;
		autoScrollSpeed = 6.0f * (Screen.width / 800.0f) * scrollMult;
		
		// Load or set sharps getting
		int playerPrefSharps = PlayerPrefs.GetInt("ShowSharps", 1);
		if(playerPrefSharps == 1) { showSharps = true; }
		else { showSharps = false; }
		Text sharpsButtonText = sharpsButton.GetComponentInChildren<Text>();
		if(showSharps) { sharpsButtonText.text = "#"; }
		else { sharpsButtonText.text = "b"; }
		
		// Setup tuning presets data
		int updatedPresets = PlayerPrefs.GetInt("UpdatedTuningPresetsC", 0);
		// The first run, or a run without this flag, writes out the serialized presets from the
		// inspector and then reads them back, so the in-memory list always matches the stored
		// format.
		if(updatedPresets == 0)
		{
			PlayerPrefs.SetInt("UpdatedTuningPresetsC", 1);
			// Save new standard presets to playerprefs
			SaveTuningPresets();
			// Load presets back out of playerprefs into tuningPresets list
			LoadTuningPresets();
			// Set current preset to standard
			currentTuningIndex = 0;
			PlayerPrefs.SetInt("CurrentTuningIndex", 0);
		}
		else
		{
			LoadTuningPresets();
			currentTuningIndex = PlayerPrefs.GetInt("CurrentTuningIndex", 0);
			// A stored index can point past the list if presets were removed or failed to load. It
			// falls back to 0 so PreTuneToPreset does not index out of range.
			if(currentTuningIndex < 0 || currentTuningIndex >= tuningPresets.Count) { currentTuningIndex = 0; }
		}
		
		// Update fretboard before activating it, to avoid startup flicker
		PreTuneToPreset();
		

		// Calculate fretWidth for autoscroll question mark jumping
		fretWidth = 50 * (Screen.width / 800.0f);
		
		// Turn a list of colors into a group of Unity button colors
		// and apply to the buttons that make up the fretboard
		for(int i = 0; i < this.strings.Length; i++)
		{
			// Each string gets 25 entries, the open note plus frets 1 to 24. Every fretButtons
			// column must have no more than 25 buttons, or notes[j] is out of range in the loops
			// below.
			this.strings[i].notes = new List<Note>();
			this.strings[i].notes.Add(this.chromaticScale[this.strings[i].rootNoteIndex]);
			
			// Set open note for audio manager
			if(i > 3) { audioScript.openNotes[i] = chromaticScale[strings[i].rootNoteIndex].clipLow; }
			if(i < 4 && i > 0){audioScript.openNotes[i] = chromaticScale[strings[i].rootNoteIndex].clipMid; }
			if(i == 0) { audioScript.openNotes[i] = chromaticScale[strings[i].rootNoteIndex].clipHigh; }
			
			int noteIndex = this.strings[i].rootNoteIndex + 1;
			if(noteIndex >= this.chromaticScale.Length) { noteIndex = 0; }
			for(int j = 1; j < 25; j++) 
			{
				this.strings[i].notes.Add(this.chromaticScale[noteIndex]);
				noteIndex++;
				// This wraps around the chromatic scale. Example: a root of 10 in a 12-note scale
				// gives frets 1 to 3 as notes 11, 0, 1.
				if(noteIndex >= this.chromaticScale.Length) { noteIndex = 0; }
			}
		}
		
		// Lefty flip
		int leftyFlipPref = PlayerPrefs.GetInt("LeftyFlip", 0);
		if(leftyFlipPref == 1) { leftyFlip = true; }
		else { leftyFlip = false; }
				

		// Temporarily activate all fretboards for Awake()
		fretboardButtonsParent.SetActive(true);
		fretboardButtonsParentLefty.SetActive(true);

		// Set label wrapping on all fretboard buttons
		for(int i = 0; i < this.stringButtons.Length; i++)
		{
			for(int j = 0; j < this.stringButtons[i].fretButtons.Length; j++)
			{
				Text currentText = this.stringButtons[i].fretButtons[j].GetComponentInChildren<Text>();
				currentText.horizontalOverflow = HorizontalWrapMode.Wrap;
				// The righty and lefty columns are walked with the same indices, so both layouts
				// must have the same string and fret counts.
				currentText = this.stringButtonsLefty[i].fretButtons[j].GetComponentInChildren<Text>();
				currentText.horizontalOverflow = HorizontalWrapMode.Wrap;
			}
		}
		
		// Fret markers pref
		int fretMarkerPref = PlayerPrefs.GetInt("ShowFretMarkers", 1);
		if(fretMarkerPref == 1) { showFretMarkers = true; }
		else { showFretMarkers = false; }
		
		// Make sure starting config is right for lefty/righty
		if(leftyFlip)
		{
			this.stringButtonsCurrent = this.stringButtonsLefty;
			fretboardImage.SetActive(false);
			guitarBodyImage.SetActive(false);
			fretboardButtonsParent.SetActive(false);
			fretboardImageLefty.SetActive(true);
			guitarBodyImageLefty.SetActive(true);
			fretboardButtonsParentLefty.SetActive(true);
			fretMarkersLefty.SetActive(showFretMarkers);
		}
		else
		{
			this.stringButtonsCurrent = this.stringButtons;
			fretboardImage.SetActive(true);
			guitarBodyImage.SetActive(true);
			fretboardButtonsParent.SetActive(true);
			fretboardImageLefty.SetActive(false);
			guitarBodyImageLefty.SetActive(false);
			fretboardButtonsParentLefty.SetActive(false);
			fretMarkers.SetActive(showFretMarkers);
		}
		
		// Store origin positions of the fretboards
		imageOriginX = fretboardImage.transform.position.x;
		buttonsOriginX = fretboardButtonsParent.transform.position.x;
		
		imageOriginXLefty = fretboardImageLefty.transform.position.x;
		bodyOriginX = guitarBodyImage.transform.position.x;
		bodyOriginXLefty = guitarBodyImageLefty.transform.position.x;
		buttonsOriginXLefty = fretboardButtonsParentLefty.transform.position.x;
				
		// Set up all the colors and sharps/flats for the fretboards
		for(int i = 0; i < this.stringButtonsCurrent.Length; i++)
		{
			for(int j = 0; j < this.stringButtonsCurrent[i].fretButtons.Length; j++)
			{
				GameObject currentButton = this.stringButtonsCurrent[i].fretButtons[j];
				Button buttonComp = currentButton.GetComponent<Button>();
				ColorBlock colorBlock = buttonComp.colors;
				colorBlock.normalColor = this.strings[i].notes[j].noteColor;
				colorBlock.highlightedColor = this.strings[i].notes[j].noteColor;
				buttonComp.colors = colorBlock;
				Text text = currentButton.GetComponentInChildren<Text>();
				if(showSharps)
				{
					text.text = this.strings[i].notes[j].nameSharp;
				}
				else
				{
					text.text = this.strings[i].notes[j].nameFlat;
				}
			}
		}
		
		// Start with sharps and choice buttons active
		sharpsButton.SetActive(true);
		this.choiceButtons[0].transform.parent.gameObject.SetActive(true);
		for(int i = 0; i < this.choiceButtons.Length; i++) { this.choiceButtons[i].SetActive(true); }
		// Fill in choice button GUI components
		for(int i = 0; i < this.choiceButtons.Length; i++)
		{
			Button buttonComp = this.choiceButtons[i].GetComponent<Button>();
			ColorBlock colorBlock = buttonComp.colors;
			// Choice button i takes scale entry i, so there must be no more choice buttons than
			// chromaticScale entries. ToggleNote and ChooseNoteToTune receive the same index.
			colorBlock.normalColor = this.chromaticScale[i].noteColor;
			colorBlock.highlightedColor = this.chromaticScale[i].noteColor;
			buttonComp.colors = colorBlock;
			Text text = buttonComp.GetComponentInChildren<Text>();
			if(showSharps)
			{
				text.text = this.chromaticScale[i].nameSharp;
			}
			else
			{
				text.text = this.chromaticScale[i].nameFlat;
			}
		}
		
		if(enableDebug) 
		{
			// In debug mode the automatic scroll runs at a fifth of its speed.
			autoScrollSpeed = autoScrollSpeed * 0.2f;
		}
	}
	
	public void ToggleFreeView()
	{
		freeView = !freeView;
	}
	
	public void ToggleUpdateButtons()
	{
		updateButtons = !updateButtons;
	}
	
	void Update() 
	{
		// Temporary workaround for scroll position
		if(tuningWindowOpen)
		{
			// The scroll position is set from Update rather than from UpdateTuningPresetDisplay,
			// because the layout is not final when the list is rebuilt. It is forced again after
			// setting. 99 marks the request done. Only 0 lets UpdateTuningPresetDisplay request
			// the top again, so later requests for the top are ignored.
			if(setPresetScrollPos == 1) // Top
			{		
				Canvas.ForceUpdateCanvases();
				ScrollRect rect = presetScrollView.GetComponent<ScrollRect>();
				rect.verticalScrollbar.value = 1.0f;
				Canvas.ForceUpdateCanvases();
		
				setPresetScrollPos = 99;
			}
			else if(setPresetScrollPos == 2) // Bottom
			{
				Canvas.ForceUpdateCanvases();
				ScrollRect rect = presetScrollView.GetComponent<ScrollRect>();
				rect.verticalScrollbar.value = 0.0f;
				Canvas.ForceUpdateCanvases();
				
				setPresetScrollPos = 99;
			}
		}
				
		// Calculate data for lefty question scroll-back
		scrollLength = ((Screen.width - 800) * 1.28f) + 1000;
		
		// Switched between freeview on and off this update
		if(freeView != lastFreeView)
		{
			// Turning freeview on also ShowAll()
			if(freeView)
			{
				ShowAllButtons();
				updateButtons = true;
				// Make sure sharps and chord buttons are enabled in freeview
				if(!sharpsButton.activeSelf)
				{
					sharpsButton.SetActive(true);
					for(int i = 0; i < this.choiceButtons.Length; i++) 
					{
						this.choiceButtons[i].SetActive(true);
					}
				}
			}
			// Update freeview reference
			lastFreeView = freeView;
		}
		// While grayed out tuning button is open, fretboard states are under control of UI
		if(tuneState == 0) { }
		else // Otherwise...
		{
			// Turn off free view
			if(tuneState == 1)
			{
				// Free view is forced off so the scroll and redraw branch below cannot bring the
				// hidden buttons back while tuning.
				freeView = false;
				
				// Turn off all fretboard buttons, and sharps and chord buttons
				HideAllButtons();
				if(sharpsButton.activeSelf)
				{
					sharpsButton.SetActive(false);
					for(int i = 0; i < this.choiceButtons.Length; i++) 
					{
						this.choiceButtons[i].SetActive(false);
					}
				}

				// Turn on open string buttons
				for(int i = 0; i < this.stringButtonsCurrent.Length; i++)
				{
					stringButtonsCurrent[i].fretButtons[0].SetActive(true);
				}
				
				tuneHelpA.SetActive(true);
				
				// Moving to 2 straight away makes this setup run only once per cycle.
				tuneState = 2;
			}
			if(tuneState == 2) { /* Waiting on string choice */ }
			if(tuneState == 3) // string chosen
			{
				// Turn off all string buttons
				for(int i = 0; i < this.stringButtonsCurrent.Length; i++)
				{
					stringButtonsCurrent[i].fretButtons[0].SetActive(false);
				}
				// Turn on selected string button
				stringButtonsCurrent[stringToTune].fretButtons[0].SetActive(true);
				
				// Toggle help text
				tuneHelpA.SetActive(false);
				tuneHelpB.SetActive(true);
								
				// Enable sharps and choice buttons
				sharpsButton.SetActive(true);
				for(int i = 0; i < this.choiceButtons.Length; i++) 
				{
					this.choiceButtons[i].SetActive(true);
				}
				
				tuneState = 4;
			}
			if(tuneState == 4) { } // Waiting on note choice
			if(tuneState == 5) // Note chosen
			{
				// Finish up by toggling help text and going back to back to initial step
				tuneHelpB.SetActive(false);
				// Going back to 1 rather than 0 lets the user go straight on to tune another
				// string. Only FinishTuning or CancelTuning leave the loop.
				tuneState = 1;
			}

			if(tuneState == 97) // Waiting on keyboard to close
			{
				if(keyboard.active == true)
				{
					// Names are cut to 10 characters while the keyboard is open. The preset is
					// saved only once the keyboard reports it is no longer active.
					if(keyboard.text.Length > 10)
					{
						keyboard.text = keyboard.text.Substring(0, 10);
					}
				}
				else
				{
					SaveCurrentTuningAsPreset();
					tuneState = 98; // Preset saved, next update resets things
				}
			}
			// Saving to PlayerPrefs happens one frame after the preset is added to the list.
			if(tuneState == 98) // Preset saved
			{
				// Store presets in Playerprefs to save between runs
				SaveTuningPresets();
				
				// Done
				tuneState = 0; 
			}
			// After a delete the saved presets are read back and the list scrolls to its end.
			if(tuneState == 99) // Preset deleted
			{
				LoadTuningPresets();
				setPresetScrollPos = 2;
				
				tuneState = 0; 
			}
		}
		
		// Handle scrolling the fretboard before showing question buttons
		if(freeView)
		{	
			// Shift the fretboard if the screen is being dragged in x
			if(Input.touchCount > 0 && Input.touches[0].phase == TouchPhase.Moved) 
			{
				Vector2 panDist = Input.touches[0].deltaPosition;
				if(leftyFlip)
				{			
					this.fretboardImageLefty.transform.position += new Vector3(panDist.x * scrollSpeed, 0, 0);
					this.fretboardButtonsParentLefty.transform.position += new Vector3(panDist.x * scrollSpeed, 0, 0);
					guitarBodyImageLefty.transform.position += new Vector3(panDist.x * scrollSpeed, 0, 0);
					// The lefty fretboard moves right from its origin, from 0 to +scrollLength.
					// The righty one moves left, from 0 to -scrollLength. All clamps in this class
					// follow this sign convention.
					if(this.fretboardImageLefty.transform.position.x < this.imageOriginXLefty)
					{						
						this.fretboardImageLefty.transform.position = new Vector3(this.imageOriginXLefty, this.fretboardImageLefty.transform.position.y, 0);				
						this.guitarBodyImageLefty.transform.position = new Vector3(this.bodyOriginXLefty, guitarBodyImageLefty.transform.position.y,0);

						this.fretboardButtonsParentLefty.transform.position = new Vector3(this.buttonsOriginXLefty, fretboardButtonsParentLefty.transform.position.y, 0);
					}
					if(this.fretboardImageLefty.transform.position.x > (this.imageOriginXLefty + this.scrollLength))
					{						
						this.fretboardImageLefty.transform.position = new Vector3(this.imageOriginXLefty + this.scrollLength, this.fretboardImageLefty.transform.position.y, 0);				
						this.guitarBodyImageLefty.transform.position = new Vector3(this.bodyOriginXLefty + this.scrollLength, guitarBodyImageLefty.transform.position.y, 0);
						this.fretboardButtonsParentLefty.transform.position = new Vector3(this.buttonsOriginXLefty + this.scrollLength, fretboardButtonsParentLefty.transform.position.y, 0);
					}
				}
				else
				{
					this.fretboardImage.transform.position += new Vector3(panDist.x * scrollSpeed, 0, 0);
					guitarBodyImage.transform.position += new Vector3(panDist.x * scrollSpeed, 0, 0);
					this.fretboardButtonsParent.transform.position += new Vector3(panDist.x * scrollSpeed, 0, 0);
					if(this.fretboardImage.transform.position.x < (this.imageOriginX - this.scrollLength))
					{						
						this.fretboardImage.transform.position = new Vector3(this.imageOriginX - this.scrollLength, fretboardImage.transform.position.y, 0);				
						this.guitarBodyImage.transform.position = new Vector3(this.bodyOriginX - this.scrollLength, guitarBodyImage.transform.position.y,0);

						this.fretboardButtonsParent.transform.position = new Vector3(this.buttonsOriginX - this.scrollLength, fretboardButtonsParent.transform.position.y, 0);
					}
					if(this.fretboardImage.transform.position.x > this.imageOriginX)
					{						
						this.fretboardImage.transform.position = new Vector3(this.imageOriginX, fretboardImage.transform.position.y, 0);				
						this.guitarBodyImage.transform.position = new Vector3(this.bodyOriginX, guitarBodyImage.transform.position.y, 0);
						this.fretboardButtonsParent.transform.position = new Vector3(this.buttonsOriginX, fretboardButtonsParent.transform.position.y, 0);
					}
				}
			}
			
			// Update buttons to match sharps call or freeview
			if(updateButtons)
			{
				updateButtons = false;
				// Done via updatebuttons, so make sure not editing choice menu for piano quiz question
				if(quizScript.quizState == 0)
				{	
					// Make sure fretboards are correct
					if(this.leftyFlip)
					{
						this.stringButtonsCurrent = this.stringButtonsLefty;
						fretboardImage.SetActive(false);
						guitarBodyImage.SetActive(false);
						fretboardButtonsParent.SetActive(false);
						fretboardImageLefty.SetActive(true);
						guitarBodyImageLefty.SetActive(true);
						fretboardButtonsParentLefty.SetActive(true);
					}
					else
					{
						this.stringButtonsCurrent = this.stringButtons;
						fretboardImage.SetActive(true);
						guitarBodyImage.SetActive(true);
						fretboardButtonsParent.SetActive(true);
						fretboardImageLefty.SetActive(false);
						guitarBodyImageLefty.SetActive(false);
						fretboardButtonsParentLefty.SetActive(false);
					}
					
					// Turn on all guitar fretboard buttons
					ActivateAllButtons();
					
					// Update fretboard buttons 
					for(int i = 0; i < this.stringButtonsCurrent.Length; i++)
					{
						for(int j = 0; j < this.stringButtonsCurrent[i].fretButtons.Length; j++)
						{
							GameObject currentButton = this.stringButtonsCurrent[i].fretButtons[j];
							Button buttonComp = currentButton.GetComponent<Button>();
							ColorBlock colorBlock = buttonComp.colors;
							colorBlock.normalColor = this.strings[i].notes[j].noteColor;
							colorBlock.highlightedColor = this.strings[i].notes[j].noteColor;
							buttonComp.colors = colorBlock;
							Text text = currentButton.GetComponentInChildren<Text>();
							if(showSharps)
							{
								text.text = this.strings[i].notes[j].nameSharp;
							}
							else
							{
								text.text = this.strings[i].notes[j].nameFlat;
							}
						}
					}
					
					// Turn off buttons that aren't part of the current note list
					for(int i = 0; i < this.stringButtonsCurrent.Length; i++)
					{
						for(int j = 0; j < this.stringButtonsCurrent[i].fretButtons.Length; j++)
						{
							GameObject currentButton = this.stringButtonsCurrent[i].fretButtons[j];
							if(this.strings[i].notes[j].show)
							{
								currentButton.SetActive(true);
							}
							else
							{
								currentButton.SetActive(false);
							}
						}
					}
				}
				// Want sharps and flats for answer choice buttons
				if(!quizScript.typePosition || quizScript.quizState == 0)
				{
					for(int i = 0; i < this.choiceButtons.Length; i++)
					{
						Button buttonComp = this.choiceButtons[i].GetComponent<Button>();
						Text text = buttonComp.GetComponentInChildren<Text>();
						if(showSharps)
						{
							text.text = this.chromaticScale[i].nameSharp;
						}
						else
						{
							text.text = this.chromaticScale[i].nameFlat;
						}
					}
				}
			}
		}
		else // Changing things that need to happen when not in freeview.
		{
			if(updateButtons) 
			{
				updateButtons = false;
				
				// Update question button
				if(lessonActive)
				{
					if(currentLessonButton.activeSelf)
					{
						Text textComp = currentLessonButton.GetComponentInChildren<Text>();
						if(showSharps)
						{
							textComp.text = this.strings[lessonString].notes[lessonFret].nameSharp;
						}
						else
						{
							textComp.text = this.strings[lessonString].notes[lessonFret].nameFlat;
						}
					}
				}
				
				// Switch sharps on the choice buttons for note quiz
				if(quizScript.quizState != 0 && !quizScript.typePosition)
				{
					for(int i = 0; i < this.choiceButtons.Length; i++)
					{
						if(this.choiceButtons[i].activeSelf)
						{
							Button buttonComp = this.choiceButtons[i].GetComponent<Button>();
							Text text = buttonComp.GetComponentInChildren<Text>();
							if(showSharps)
							{
								text.text = this.chromaticScale[i].nameSharp;
							}
							else
							{
								text.text = this.chromaticScale[i].nameFlat;
							}
						}
					}
				}
			}
		}
		
		// Shift the fretboard if the screen is being dragged in x
		if(allowScroll && Input.touchCount > 0 && Input.touches[0].phase == TouchPhase.Moved) 
		{
			Vector2 panDist = Input.touches[0].deltaPosition;
			if(leftyFlip)
			{			
				this.fretboardImageLefty.transform.position += new Vector3(panDist.x * scrollSpeed, 0, 0);
				this.fretboardButtonsParentLefty.transform.position += new Vector3(panDist.x * scrollSpeed, 0, 0);
				guitarBodyImageLefty.transform.position += new Vector3(panDist.x * scrollSpeed, 0, 0);
				if(this.fretboardImageLefty.transform.position.x < this.imageOriginXLefty)
				{						
					this.fretboardImageLefty.transform.position = new Vector3(this.imageOriginXLefty, this.fretboardImageLefty.transform.position.y, 0);
					this.guitarBodyImageLefty.transform.position = new Vector3(this.bodyOriginXLefty, guitarBodyImageLefty.transform.position.y, 0);
					this.fretboardButtonsParentLefty.transform.position = new Vector3(this.buttonsOriginXLefty, fretboardButtonsParentLefty.transform.position.y, 0);
				}
				if(this.fretboardImageLefty.transform.position.x > (this.imageOriginXLefty + this.scrollLength))
				{						
					this.fretboardImageLefty.transform.position = new Vector3(this.imageOriginXLefty + this.scrollLength, this.fretboardImageLefty.transform.position.y, 0);
					this.guitarBodyImageLefty.transform.position = new Vector3(this.bodyOriginXLefty + this.scrollLength, guitarBodyImageLefty.transform.position.y, 0);
					this.fretboardButtonsParentLefty.transform.position = new Vector3(this.buttonsOriginXLefty + this.scrollLength, fretboardButtonsParentLefty.transform.position.y, 0);
				}
			}
			else
			{
				this.fretboardImage.transform.position += new Vector3(panDist.x * this.scrollSpeed, 0, 0);
				guitarBodyImage.transform.position += new Vector3(panDist.x * scrollSpeed, 0, 0);
				this.fretboardButtonsParent.transform.position += new Vector3(panDist.x * scrollSpeed, 0, 0);
				if(this.fretboardImage.transform.position.x < (this.imageOriginX - this.scrollLength))
				{						
					this.fretboardImage.transform.position = new Vector3(this.imageOriginX - this.scrollLength, fretboardImage.transform.position.y, 0);
					this.guitarBodyImage.transform.position = new Vector3(this.bodyOriginX - this.scrollLength, guitarBodyImage.transform.position.y, 0);
					this.fretboardButtonsParent.transform.position = new Vector3(this.buttonsOriginX - this.scrollLength, fretboardButtonsParent.transform.position.y, 0);
				}
				if(this.fretboardImage.transform.position.x > this.imageOriginX)
				{						
					this.fretboardImage.transform.position = new Vector3(this.imageOriginX, fretboardImage.transform.position.y, 0);
					this.guitarBodyImage.transform.position = new Vector3(this.bodyOriginX, guitarBodyImage.transform.position.y, 0);
					this.fretboardButtonsParent.transform.position = new Vector3(this.buttonsOriginX, fretboardButtonsParent.transform.position.y, 0);
				}
			}
		}
				
		// Handle scroll animation for "scroll to next question"
		if(autoScroll)
		{
			if(this.leftyFlip)
			{
				fretboardImageLefty.transform.position += new Vector3(autoScrollDelta,0,0);
				guitarBodyImageLefty.transform.position += new Vector3(autoScrollDelta,0,0);
				fretboardButtonsParentLefty.transform.position += new Vector3(autoScrollDelta,0,0);
				// The animation stops on reaching the target or on hitting a scroll limit,
				// whichever comes first. A zero delta leaves autoScroll set and moves nothing each
				// frame.
				if(autoScrollDelta > 0)
				{
					if(fretboardImageLefty.transform.position.x >= autoScrollTarget)
					{
						autoScroll = false;
					}
					
					if(fretboardImageLefty.transform.position.x > (this.imageOriginXLefty + this.scrollLength))
					{						
						fretboardImageLefty.transform.position = new Vector3(this.imageOriginXLefty + this.scrollLength, fretboardImageLefty.transform.position.y, 0);
						guitarBodyImageLefty.transform.position = new Vector3(this.bodyOriginXLefty + this.scrollLength, guitarBodyImageLefty.transform.position.y, 0);
						fretboardButtonsParentLefty.transform.position = new Vector3(this.buttonsOriginXLefty + this.scrollLength, fretboardButtonsParentLefty.transform.position.y, 0);
						autoScroll = false;
					}
				}
				else if(autoScrollDelta < 0)
				{
					// The lefty leftward stop is 50 px past the target, while the righty one has
					// no margin.
					if(fretboardImageLefty.transform.position.x <= (autoScrollTarget - 50.0f))
					{
						autoScroll = false;
					}
					
					if(fretboardImageLefty.transform.position.x < this.imageOriginXLefty)
					{						
						fretboardImageLefty.transform.position = new Vector3(this.imageOriginXLefty, this.fretboardImageLefty.transform.position.y, 0);
						guitarBodyImageLefty.transform.position = new Vector3(this.bodyOriginXLefty, guitarBodyImageLefty.transform.position.y, 0);
						this.fretboardButtonsParentLefty.transform.position = new Vector3(this.buttonsOriginXLefty, fretboardButtonsParentLefty.transform.position.y, 0);
						autoScroll = false;
					}
				}
			}
			else
			{
				fretboardImage.transform.position += new Vector3(autoScrollDelta,0,0);
				guitarBodyImage.transform.position += new Vector3(autoScrollDelta,0,0);
				fretboardButtonsParent.transform.position += new Vector3(autoScrollDelta,0,0);
				if(autoScrollDelta > 0)
				{
					if(fretboardImage.transform.position.x >= autoScrollTarget)
					{
						autoScroll = false;
					}
					
					if(fretboardImage.transform.position.x > this.imageOriginX)
					{						
						fretboardImage.transform.position = new Vector3(this.imageOriginX, fretboardImage.transform.position.y,0);
						guitarBodyImage.transform.position = new Vector3(this.bodyOriginX, guitarBodyImage.transform.position.y, 0);
						fretboardButtonsParent.transform.position = new Vector3(this.buttonsOriginX, fretboardButtonsParent.transform.position.y, 0);
						autoScroll = false;
					}
				}
				else if(autoScrollDelta < 0)
				{
					if(fretboardImage.transform.position.x <= (autoScrollTarget))
					{
						autoScroll = false;
					}
					
					if(fretboardImage.transform.position.x < this.imageOriginX - this.scrollLength)
					{						
						fretboardImage.transform.position = new Vector3(this.imageOriginX - this.scrollLength, fretboardImage.transform.position.y, 0);
						guitarBodyImage.transform.position = new Vector3(this.bodyOriginX - this.scrollLength, this.guitarBodyImage.transform.position.y, 0);
						fretboardButtonsParent.transform.position = new Vector3(this.buttonsOriginX - this.scrollLength, fretboardButtonsParent.transform.position.y, 0);
						autoScroll = false;
					}
				}
			}
		}
	}
	
	public void SetHandednessButton()
	{
		if(mainScript.optionsOpen)
		{
			string text;
			if(leftyFlip) { text = "Switch To Righty"; }
			else { text = "Switch To Lefty"; }
			
			Text textComp = handednessButton.GetComponentInChildren<Text>();
			textComp.text = text;
		}
	}
			
	// Called by ButtonColumn OnClick components
	public void ActivateFreeview()
	{
		freeView = true;
		ShowChoiceButtons();
	}
	
	// Called by FretboardScrollButtons
	public void ButtonScroll(int direction)
	{
		// Button scrolling only works while dragging would. panDist already includes scrollSpeed
		// and is multiplied by it again, so one press moves 0.5 × scrollSpeed². Example: speed 20
		// gives 200 units.
		if(!freeView && !allowScroll) { return; }
		
		Vector2 panDist = new Vector2(scrollSpeed*0.5f, 0);
		if(direction == 0) {panDist *= -1.0f;}
		
		if(leftyFlip)
		{			
			this.fretboardImageLefty.transform.position += new Vector3(panDist.x * scrollSpeed, 0, 0);
			this.fretboardButtonsParentLefty.transform.position += new Vector3(panDist.x * scrollSpeed, 0, 0);
			guitarBodyImageLefty.transform.position += new Vector3(panDist.x * scrollSpeed, 0, 0);
			if(this.fretboardImageLefty.transform.position.x < this.imageOriginXLefty)
			{						
				this.fretboardImageLefty.transform.position = new Vector3(this.imageOriginXLefty, this.fretboardImageLefty.transform.position.y, 0);
				this.guitarBodyImageLefty.transform.position = new Vector3(this.bodyOriginXLefty, guitarBodyImageLefty.transform.position.y, 0);
				this.fretboardButtonsParentLefty.transform.position = new Vector3(this.buttonsOriginXLefty, fretboardButtonsParentLefty.transform.position.y, 0);
			}
			if(this.fretboardImageLefty.transform.position.x > (this.imageOriginXLefty + this.scrollLength))
			{						
				this.fretboardImageLefty.transform.position = new Vector3(this.imageOriginXLefty + this.scrollLength, this.fretboardImageLefty.transform.position.y, 0);
				this.guitarBodyImageLefty.transform.position = new Vector3(this.bodyOriginXLefty + this.scrollLength, guitarBodyImageLefty.transform.position.y, 0);
				this.fretboardButtonsParentLefty.transform.position = new Vector3(this.buttonsOriginXLefty + this.scrollLength, fretboardButtonsParentLefty.transform.position.y, 0);				
			}
		}
		else
		{
			this.fretboardImage.transform.position += new Vector3(panDist.x * scrollSpeed, 0, 0);
			guitarBodyImage.transform.position += new Vector3(panDist.x * scrollSpeed, 0, 0);
			this.fretboardButtonsParent.transform.position += new Vector3(panDist.x * scrollSpeed, 0, 0);
			if(this.fretboardImage.transform.position.x < (this.imageOriginX - this.scrollLength))
			{						
				this.fretboardImage.transform.position = new Vector3(this.imageOriginX - this.scrollLength, fretboardImage.transform.position.y, 0);
				this.guitarBodyImage.transform.position = new Vector3(this.bodyOriginX - this.scrollLength, guitarBodyImage.transform.position.y, 0);
				this.fretboardButtonsParent.transform.position = new Vector3(this.buttonsOriginX - this.scrollLength, fretboardButtonsParent.transform.position.y, 0);
			}
			if(this.fretboardImage.transform.position.x > this.imageOriginX)
			{						
				this.fretboardImage.transform.position = new Vector3(this.imageOriginX, fretboardImage.transform.position.y, 0);
				this.guitarBodyImage.transform.position = new Vector3(this.bodyOriginX, guitarBodyImage.transform.position.y, 0);
				this.fretboardButtonsParent.transform.position = new Vector3(this.buttonsOriginX, fretboardButtonsParent.transform.position.y, 0);
			}
		}
	}
	
	public void SpeedAdjust(bool positiveAdjust)
	{
		// There is no lower bound, so repeated decreases can make the speed zero or negative and
		// reverse the drag direction. The value is not saved.
		if(positiveAdjust) { scrollSpeed = scrollSpeed + speedAdjustValue; }
		else { scrollSpeed = scrollSpeed - speedAdjustValue; }
	}
	
	// Called by SharpFlatButton onClick
	public void ToggleSharps()
	{
		showSharps = !showSharps;
		
		// Save to player prefs
		int sharpsPref = 0;
		if(showSharps) { sharpsPref = 1; }
		PlayerPrefs.SetInt("ShowSharps", sharpsPref);
		
		// Update choice button
		Text text = sharpsButton.GetComponentInChildren<Text>();
		if(showSharps)
		{
			text.text = "#";
		}
		else
		{
			text.text = "b";
		}
		
		this.updateButtons = true;
	}
	
	// Called by ChoiceButtons when free view is enabled to show or 
	// hide notes on the fretboard and redraw the fretboard
	public void ToggleNote(int noteIndex)
	{
		// This does nothing while tuning, because the choice buttons then pick a string root.
		if(tuneState != 0) { return; }
		if(this.freeView)
		{
			// Toggling a scale entry affects every string and fret that refers to that same Note
			// object.
			this.chromaticScale[noteIndex].show = !this.chromaticScale[noteIndex].show;
			updateButtons = true;
		}
	}
	
	
	// Called by OkButton
	public void ToggleLeftyFlip()
	{
		leftyFlip = !leftyFlip;
		if(leftyFlip) { PlayerPrefs.SetInt("LeftyFlip", 1); }
		else { PlayerPrefs.SetInt("LeftyFlip", 0); }

		// Show all note buttons
		ShowAllButtons();
		// Switch into freeview
		freeView = true;
		// Update buttons to show all selected notes
		updateButtons = true;
		
		// Don't show tap options
		mainScript.OpenOptions(false);
		
		// Update fretboards
		if(leftyFlip)
		{
			fretMarkersLefty.SetActive(showFretMarkers);
		}
		else
		{
			fretMarkers.SetActive(showFretMarkers);
		}
	}
	
	// Called with options are opened
	public void UpdateFretMarkerToggle()
	{
		// Update toggle
		Toggle fretMarkerToggle = fretMarkersToggle.GetComponent<Toggle>();
		fretMarkerToggle.isOn = showFretMarkers;
	}
	
	public void UpdateFretMarkers()
	{
		// Update showFretMarkers
		Toggle fretMarkerToggle = fretMarkersToggle.GetComponent<Toggle>();
		showFretMarkers = fretMarkerToggle.isOn;
		
		// Update fretboards
		if(leftyFlip)
		{
			fretMarkersLefty.SetActive(showFretMarkers);
		}
		else
		{
			fretMarkers.SetActive(showFretMarkers);
		}
		
		// Save pref
		if(showFretMarkers) { PlayerPrefs.SetInt("ShowFretMarkers", 1); }
		else { PlayerPrefs.SetInt("ShowFretMarkers", 0); }
	}
	
	// Called whenever changing modes
	public void HideAllButtons()
	{
		// Turn on buttons to match notes hidden or shown
		for(int i = 0; i < this.strings.Length; i++)
		{
			// These loops run over the strings' note lists but index the current button columns.
			// Each column needs at least as many buttons as its string has notes.
			for(int j = 0; j < this.strings[i].notes.Count; j++)
			{
				this.strings[i].notes[j].show = false;
				GameObject currentButton = stringButtonsCurrent[i].fretButtons[j];
				currentButton.SetActive(false);
			}
		}
	}
	
	// Called whenever changing modes
	public void ShowAllButtons()
	{
		// Turn on buttons to match notes hidden or shown
		for(int i = 0; i < this.strings.Length; i++)
		{
			for(int j = 0; j < this.strings[i].notes.Count; j++)
			{
				this.strings[i].notes[j].show = true;
				GameObject currentButton = stringButtonsCurrent[i].fretButtons[j];
				currentButton.SetActive(true);
			}
		}
	}
	
	// Called by tuning state, without changine note and after freeview turned on
	public void ActivateAllButtons()
	{
		// Turn on buttons to match notes hidden or shown
		for(int i = 0; i < this.strings.Length; i++)
		{
			for(int j = 0; j < this.strings[i].notes.Count; j++)
			{
				GameObject currentButton = stringButtonsCurrent[i].fretButtons[j];
				currentButton.SetActive(true);
			}
		}
	}
	
	public void HideChoiceButtons()
	{
		if(sharpsButton.activeSelf)
		{
			sharpsButton.SetActive(false);
			for(int i = 0; i < this.choiceButtons.Length; i++) 
			{
				this.choiceButtons[i].SetActive(false);
			}
		}
	}
	
	public void ShowChoiceButtons()
	{
		sharpsButton.SetActive(true);
		for(int i = 0; i < this.choiceButtons.Length; i++) 
		{
			this.choiceButtons[i].SetActive(true);
		}
	}
	
	// Called when custom tuning is saved
	public void SaveTuningPresets()
	{
		// Only keys 0..Count-1 are written. After a delete, higher keys stay in PlayerPrefs, but
		// the saved count limits what LoadTuningPresets reads, so they are ignored.
		int total = tuningPresets.Count;
		
		for(int i = 0; i < total; i++)
		{
			// Store this instance of TuningPreset as plain text
			PlayerPrefs.SetString("TuningPreset" + i, SerializeTuningPreset(tuningPresets[i]));
		}
        
		PlayerPrefs.SetInt("TuningPresetListCount", tuningPresets.Count);
		// Save flushes to disk straight away, so presets survive the app being killed before a
		// normal shutdown.
		PlayerPrefs.Save();
	}
	
	// Writes a preset as "sharps,root0,...,rootN|name"
	private string SerializeTuningPreset(TuningPreset preset)
	{
		string data = preset.useSharps ? "1" : "0";
		if(preset.roots != null)
		{
			for(int i = 0; i < preset.roots.Length; i++)
			{
				data = data + "," + preset.roots[i];
			}
		}
		return data + "|" + preset.name;
	}
	
	// Reads a preset written by SerializeTuningPreset, null if the data doesn't match
	private TuningPreset DeserializeTuningPreset(string data)
	{
		// Format is "sharps,root0,...,rootN|name". The first '|' ends the numeric part, so a name
		// may itself contain '|' or ',' and still read back whole. Data with no '|' yields null,
		// and LoadTuningPresets skips it.
		int split = data.IndexOf('|');
		if(split < 0) { return null; }
		
		string[] fields = data.Substring(0, split).Split(',');
		// The sharps flag must be exactly "0" or "1". Anything else, including an empty leading
		// field, rejects the whole entry rather than guessing.
		if(fields[0] != "0" && fields[0] != "1") { return null; }
		
		TuningPreset preset = new TuningPreset();
		preset.name = data.Substring(split + 1);
		preset.useSharps = fields[0] == "1";
		// The roots array takes whatever length was stored, so it may hold fewer or more than six
		// entries. Code that indexes roots by string number assumes six. Example:
		// "1,4,11,7,2,9,4|Std" gives six roots, and "1|X" gives zero.
		preset.roots = new int[fields.Length - 1];
		for(int i = 0; i < preset.roots.Length; i++)
		{
			// A single unparseable root rejects the whole preset, so a partly read tuning is never
			// kept.
			if(!int.TryParse(fields[i + 1], out preset.roots[i])) { return null; }
		}
		return preset;
	}
	
	public void AddNewPresetsToExisting()
	{
		List<TuningPreset> readPresets = new List<TuningPreset>();
		for(int i = 0; i < tuningPresets.Count; i++)
		{
			readPresets.Add(tuningPresets[i]);
		}
		
		LoadTuningPresets();
		int savedCount = PlayerPrefs.GetInt("TuningPresetListCount", 0);
		// Saved entry 0 is dropped in favour of the current in-memory entry 0. Stored presets from
		// index 1 on are appended after the current list. With one or no saved presets, the
		// current list is only re-saved.
		if(savedCount > 1)
		{
			for(int i = 1; i < tuningPresets.Count; i++)
			{
				readPresets.Add(tuningPresets[i]);
			}
			
			tuningPresets = new List<TuningPreset>();
			for(int i = 0; i < readPresets.Count; i++)
			{
				tuningPresets.Add(readPresets[i]);
			}
		}
		
		SaveTuningPresets();
	}
	
	public void LoadTuningPresets()
	{
		int savedCount = PlayerPrefs.GetInt("TuningPresetListCount", 0);
		// With no count saved, the inspector-filled list stays as it is. Start depends on this
		// when it saves before it loads.
		if(savedCount == 0) { return; }
		
		List<TuningPreset> loadedPresets = new List<TuningPreset>();
		for(int i = 0; i < savedCount; i++)
		{
			string serializedPreset = PlayerPrefs.GetString("TuningPreset" + i);
			if(!string.IsNullOrEmpty(serializedPreset))
			{
				TuningPreset preset = DeserializeTuningPreset(serializedPreset);
				if(preset != null) { loadedPresets.Add(preset); }
			}
		}
		// Keep the current presets if nothing readable was stored
		if(loadedPresets.Count == 0) { return; }
		
		// The list is cleared and refilled in place, not replaced, so anything holding a reference
		// to it sees the new contents.
		tuningPresets.Clear();
		tuningPresets.AddRange(loadedPresets);
	}
	
	// Called by X on selectable buttons in list
	public void DeleteTuningPreset(int thisPresetIndex)
	{
		// The deletion is saved at once; currentTuningIndex keeps pointing at the chosen preset
		// when one before it goes, and falls back to 0 when the chosen preset itself goes.
		tuningPresets.RemoveAt(thisPresetIndex);
		if(currentTuningIndex > thisPresetIndex) { currentTuningIndex--; PlayerPrefs.SetInt("CurrentTuningIndex", currentTuningIndex); }
		else if(currentTuningIndex == thisPresetIndex) { currentTuningIndex = 0; PlayerPrefs.SetInt("CurrentTuningIndex", 0); }
		SaveTuningPresets();
		tuneState = 99;
		
		UpdateTuningPresetDisplay();
	}
	
	
	// SavedTuningController calls for display update, but the actual logic is in this controller because it manages
	// tunings in playerprefs and has access to the notes list and image and button update functions
	public void UpdateTuningPresetDisplay()
	{
		// Update the tuning buttons this tuning change
		for(int i = 0; i < this.tuningPresetButtons.Length; i++)
		{

			// Buttons beyond the preset count are hidden. The label loop below assumes
			// tuningPresetButtons has at least as many entries as tuningPresets.
			if(tuningPresets.Count-1 >= i)
			{
				this.tuningPresetButtons[i].SetActive(true);
			}
			else
			{
				this.tuningPresetButtons[i].SetActive(false);
			}
		}
		
		// Update tuning list to match tuningPresets, and update label
		for(int i = 0; i < tuningPresets.Count; i++)
		{
			GameObject presetButtonObject = tuningPresetButtons[i];
			Text presetButtonText = presetButtonObject.GetComponentInChildren<Text>();
			
			// Build up string of letters
			string roots = string.Empty;
			// Labels list the roots from the last string to string 0.
			for(int j = strings.Length-1; j >= 0; j--)
			{
				if(tuningPresets[i].useSharps)
				{
					roots = roots + chromaticScale[tuningPresets[i].roots[j]].nameSharp;
				}
				else
				{
					roots = roots + chromaticScale[tuningPresets[i].roots[j]].nameFlat;
				}
			}
			presetButtonText.text = tuningPresets[i].name + " | " + roots;
		}
		
		// Need to set scroll position, but this function is called before the canvas updating
		// is correct
		if(setPresetScrollPos == 0) { setPresetScrollPos = 1; }
		
		// Turn off new preset button if there are eleven tunings
		if(tuningPresets.Count >= 11)
		{
			this.newTuningPresetButton.SetActive(false);
		}
		else
		{			
			this.newTuningPresetButton.SetActive(true);
		}
		
		
		// Default autoscroll target default stuff...
		float scrollTargetEstimate = 0.0f;

		// Offscreen amount
		float offscreenAmount;
		
		float displayWindowWidth = 450.0f * (Screen.width / 800.0f);
		
		// And jump the fretboard...
		if(leftyFlip)
		{
			offscreenAmount = fretboardImageLefty.transform.position.x - imageOriginXLefty;
			if((offscreenAmount-(displayWindowWidth*0.2f)) > scrollTargetEstimate)
			{
				autoScrollTarget = imageOriginXLefty + scrollTargetEstimate;
				autoScrollDelta = -autoScrollSpeed;
				autoScroll = true;
			}
			
			if(scrollTargetEstimate >= displayWindowWidth && offscreenAmount  < (scrollTargetEstimate-(displayWindowWidth*0.5f)))
			{
				autoScrollTarget = imageOriginXLefty + scrollTargetEstimate - (displayWindowWidth * 0.5f);
				autoScrollDelta = autoScrollSpeed;
				autoScroll = true;
			}
		}
		else
		{
			offscreenAmount = fretboardImage.transform.position.x - imageOriginX;
			
			if((scrollTargetEstimate - -offscreenAmount) > 280.0f)
			{
				autoScrollTarget = fretboardImage.transform.position.x - (scrollTargetEstimate - 160.0f);
				autoScrollDelta = -autoScrollSpeed;
				autoScroll = true;
			}
		
			if(-offscreenAmount > scrollTargetEstimate)
			{
				autoScrollTarget = imageOriginX - scrollTargetEstimate;
				autoScrollDelta = autoScrollSpeed;
				autoScroll = true;
			}
		}
		
		
		// Turn off all buttons except the open string frets
		HideAllButtons();
		// Turn off sharps and choice buttons
		if(sharpsButton.activeSelf)
		{
			sharpsButton.SetActive(false);
			for(int i = 0; i < this.choiceButtons.Length; i++) 
			{
				this.choiceButtons[i].SetActive(false);
			}
		}
		
		// Show open string buttons
		for(int i = 0; i < this.stringButtonsCurrent.Length; i++)
		{
			stringButtonsCurrent[i].fretButtons[0].SetActive(true);
		}
	}
	
	// Called only at start after super early call to Awake
	public void PreTuneToPreset()
	{
		for(int i = 0; i < strings.Length; i++)
		{
			// The preset must have at least strings.Length roots. A preset that deserialized with
			// fewer throws here.
			strings[i].rootNoteIndex = tuningPresets[currentTuningIndex].roots[i];
		}
		for(int i = 0; i < this.strings.Length; i++)
		{
			this.strings[i].notes.Clear();
			this.strings[i].notes.Add(this.chromaticScale[this.strings[i].rootNoteIndex]);
			
			// Set open note for audio manager
			if(i > 3) { audioScript.openNotes[i] = chromaticScale[strings[i].rootNoteIndex].clipLow; }
			if(i < 4 && i > 0) { audioScript.openNotes[i] = chromaticScale[strings[i].rootNoteIndex].clipMid; }
			if(i == 0) { audioScript.openNotes[i] = chromaticScale[strings[i].rootNoteIndex].clipHigh; }
			
			int noteIndex = this.strings[i].rootNoteIndex + 1;
			if(noteIndex >= this.chromaticScale.Length) { noteIndex = 0; }
			for(int j = 1; j < 25; j++) 
			{
				this.strings[i].notes.Add(this.chromaticScale[noteIndex]);
				noteIndex++;
				if(noteIndex >= this.chromaticScale.Length) { noteIndex = 0; }
			}
		}
	}
	
	// Called by SavedTuningController when a certain tuning is chosen
	public void TuneToPreset(int thisPresetIndex)
	{
		currentTuningIndex = thisPresetIndex;
		PlayerPrefs.SetInt("CurrentTuningIndex", currentTuningIndex);

		// Suplant strings to match the preset
		for(int i = 0; i < strings.Length; i++)
		{
			strings[i].rootNoteIndex = tuningPresets[thisPresetIndex].roots[i];
		}
		
		for(int i = 0; i < this.strings.Length; i++)
		{
			this.strings[i].notes.Clear();
			this.strings[i].notes.Add(this.chromaticScale[this.strings[i].rootNoteIndex]);
			
			// Set open note for audio manager
			if(i > 3) { audioScript.openNotes[i] = chromaticScale[strings[i].rootNoteIndex].clipLow; }
			if(i < 4 && i > 0) { audioScript.openNotes[i] = chromaticScale[strings[i].rootNoteIndex].clipMid; }
			if(i == 0) { audioScript.openNotes[i] = chromaticScale[strings[i].rootNoteIndex].clipHigh; }
			
			int noteIndex = this.strings[i].rootNoteIndex + 1;
			if(noteIndex >= this.chromaticScale.Length) { noteIndex = 0; }
			for(int j = 1; j < 25; j++) 
			{
				this.strings[i].notes.Add(this.chromaticScale[noteIndex]);
				noteIndex++;
				if(noteIndex >= this.chromaticScale.Length) { noteIndex = 0; }
			}
		}
		
		// Show all note buttons
		ShowAllButtons();
		
		// Update all colors and sharps
		// Update fretboard buttons 
		for(int i = 0; i < this.stringButtonsCurrent.Length; i++)
		{
			for(int j = 0; j < this.stringButtonsCurrent[i].fretButtons.Length; j++)
			{
				GameObject currentButton = this.stringButtonsCurrent[i].fretButtons[j];
				Button buttonComp = currentButton.GetComponent<Button>();
				ColorBlock colorBlock = buttonComp.colors;
				colorBlock.normalColor = this.strings[i].notes[j].noteColor;
				colorBlock.highlightedColor = this.strings[i].notes[j].noteColor;
				buttonComp.colors = colorBlock;
				Text text = currentButton.GetComponentInChildren<Text>();
				if(showSharps)
				{
					text.text = this.strings[i].notes[j].nameSharp;
				}
				else
				{
					text.text = this.strings[i].notes[j].nameFlat;
				}
			}
		}
		
		mainScript.OpenTuningWindow(false);
	}
	
	public void SaveCurrentTuningAsPreset()
	{
		TuningPreset newPreset = new TuningPreset();
		
		// Pull roots from string data
		for(int i = 0; i < newPreset.roots.Length; i++) { newPreset.roots[i] = this.strings[i].rootNoteIndex; }
		
		// Get name from keyboard
		newPreset.name = keyboard.text;
		// An empty keyboard name gets a numbered default. Example: with 4 presets the name is
		// "Custom 5".
		if(newPreset.name == string.Empty) { newPreset.name = "Custom " + (tuningPresets.Count+1); }
		
		newPreset.useSharps = showSharps;
		
		tuningPresets.Add(newPreset);
		currentTuningIndex = tuningPresets.Count-1;
		PlayerPrefs.SetInt("CurrentTuningIndex", currentTuningIndex);
	}
	
	// Called by TuneButton, starts process to change guitar tuning
	public void StartCustomTuning()
	{
		tuneState = 1; // Say that we're ready for the next update loop.
		mainScript.OpenTuningWindow(false);
	}
	
	// Called by string tune buttons
	public void ChooseStringToTune(int thisString)
	{
		if(tuneState == 0) { return; }
		stringToTune = thisString;
		// This moves state 2 to 3. Calling it in another non-zero state still adds one and can
		// skip a step.
		tuneState++;
	}
	
	// Called by note choice buttons when custom fretting
	public void ChooseNoteToTune(int thisNote)
	{
		if(tuneState == 0) { return; }
		
		// Set current root to this note
		strings[stringToTune].rootNoteIndex = thisNote;
		
		// Reset note list and set root
		strings[stringToTune].notes.Clear();
		strings[stringToTune].notes.Add(this.chromaticScale[this.strings[stringToTune].rootNoteIndex]);
		// Set open note for audio manager and play it
		if(stringToTune > 3) { audioScript.openNotes[stringToTune] = chromaticScale[strings[stringToTune].rootNoteIndex].clipLow; }
		if(stringToTune < 4 && stringToTune > 0){audioScript.openNotes[stringToTune] = chromaticScale[strings[stringToTune].rootNoteIndex].clipMid; }
		if(stringToTune == 0) { audioScript.openNotes[stringToTune] = chromaticScale[strings[stringToTune].rootNoteIndex].clipHigh; }
		// Play note
		audioScript.SetString(stringToTune);
		audioScript.SetFret(0);
		audioScript.PlayNote();

		strings[stringToTune].nameNoteSharp = this.chromaticScale[strings[stringToTune].rootNoteIndex].nameSharp;
		strings[stringToTune].nameNoteFlat = this.chromaticScale[strings[stringToTune].rootNoteIndex].nameFlat;
		
		int noteIndex = strings[stringToTune].rootNoteIndex + 1;
		// The first fret is wrapped before use, so a root at the last scale index works.
		if(noteIndex >= chromaticScale.Length) {noteIndex = 0;}
		for(int j = 1; j < 25; j++) 
		{
			strings[stringToTune].notes.Add(this.chromaticScale[noteIndex]);
			noteIndex++;
			if(noteIndex >= chromaticScale.Length) { noteIndex = 0; }
		}
				
		// Show all note buttons 
		ShowAllButtons();
		
		// Update all colors and sharps
		// Update fretboard buttons 
		for(int i = 0; i < this.stringButtonsCurrent.Length; i++)
		{
			for(int j = 0; j < this.stringButtonsCurrent[i].fretButtons.Length; j++)
			{
				GameObject currentButton = this.stringButtonsCurrent[i].fretButtons[j];
				Button buttonComp = currentButton.GetComponent<Button>();
				ColorBlock colorBlock = buttonComp.colors;
				colorBlock.normalColor = this.strings[i].notes[j].noteColor;
				colorBlock.highlightedColor = this.strings[i].notes[j].noteColor;
				buttonComp.colors = colorBlock;
				Text text = currentButton.GetComponentInChildren<Text>();
				if(showSharps)
				{
					text.text = this.strings[i].notes[j].nameSharp;
				}
				else
				{
					text.text = this.strings[i].notes[j].nameFlat;
				}
			}
		}

		// This moves state 4 to 5, and Update then goes back to 1.
		tuneState++;
	}
	
	// Called by FinishTuningButton
	public void FinishTuning()
	{
		tuneHelpA.SetActive(false);
		
		ShowAllButtons();
		updateButtons = true;
		freeView = true;
		sharpsButton.SetActive(true);
		for(int i = 0; i < this.choiceButtons.Length; i++) 
		{
			this.choiceButtons[i].SetActive(true);
		}
				
		// The default text offers the next numbered name. Example: with 3 presets it is "Custom
		// 4". Setting state 97 makes Update wait for the keyboard to close before saving.
		keyboard = TouchScreenKeyboard.Open("Custom " + (tuningPresets.Count+1),TouchScreenKeyboardType.Default, true, false, false, false,"Enter a name for this tuning...");
		tuneState = 97;
	}
	
	// Called by cancel tuning button
	public void CancelTuning()
	{
		tuneHelpA.SetActive(false);
		
		ShowAllButtons();
		updateButtons = true;
		sharpsButton.SetActive(true);
		for(int i = 0; i < this.choiceButtons.Length; i++) 
		{
			this.choiceButtons[i].SetActive(true);
		}
		
		// Reload and reprocess tuning presets from playerprefssince they've been edited
		SaveTuningPresets();
		LoadTuningPresets();
		TuneToPreset(currentTuningIndex);
		
		tuneState = 0;
	}
	
	// Called by quiz controller single note quiz funcs
	public void ShowQuestion(int thisString, int thisFret)
	{
		// Allow for pieces of title to resume showing if this is the first question
		if(thisFret > 22)
		{
			quizScript.HideQuizTitle();
		}
		
		// Show question button
		this.strings[thisString].notes[thisFret].show = true;
		GameObject fretButton = this.stringButtonsCurrent[thisString].fretButtons[thisFret];
		fretButton.SetActive(true);
		// Turn on "?" and color in white
		Text text = fretButton.GetComponentInChildren<Text>();
		text.text = "?";
		Button buttonComp = fretButton.GetComponent<Button>();
		ColorBlock colorBlock = buttonComp.colors;
		colorBlock.normalColor = Color.white;
		colorBlock.highlightedColor = Color.white;
		buttonComp.colors = colorBlock;
		
		// Shift fretboard if the fret is off screen
		float offscreenAmount = 0.0f;
		float scrollTargetEstimate = 0.0f;

		float displayWindowWidth = 450.0f * (Screen.width / 800.0f);

		
		// And jump the fretboard...
		if(leftyFlip)
		{
			offscreenAmount = fretboardImageLefty.transform.position.x - imageOriginXLefty;
			// Scroll math. Example at 800 px: fret 12 gives an estimate of 600 and a window of
			// 450. Righty at origin (offscreen 0): 600 > 280, so the target is x - 440. For the
			// lefty board, 600 ≥ 450 and 0 < 375, so the target is origin + 475.
			scrollTargetEstimate = thisFret * fretWidth;
			
			if((offscreenAmount - (displayWindowWidth * 0.2f)) > scrollTargetEstimate)
			{
				autoScrollTarget = imageOriginXLefty + scrollTargetEstimate;
				autoScrollDelta = -autoScrollSpeed;
				autoScroll = true;
			}
			
			if(scrollTargetEstimate >= displayWindowWidth && offscreenAmount < (scrollTargetEstimate - (displayWindowWidth * 0.5f)))
			{
				autoScrollTarget = imageOriginXLefty + (scrollTargetEstimate - (displayWindowWidth * 0.5f)) + 100.0f;
				autoScrollDelta = autoScrollSpeed;
				autoScroll = true;
			}
		}
		else
		{
			// Determine how much of the fret is off screen
			offscreenAmount = fretboardImage.transform.position.x - imageOriginX;
			
			// Calculate how far we need to scroll
			scrollTargetEstimate = thisFret * fretWidth;
		
			// Righty scrolls left when the fret is more than 280 px past the visible left edge.
			// The target leaves it about 160 px in from that edge.
			if((scrollTargetEstimate-(-offscreenAmount) > 280.0f))
			{
				autoScrollTarget = fretboardImage.transform.position.x - (scrollTargetEstimate - 160.0f);
				autoScrollDelta = -autoScrollSpeed;
				autoScroll = true;
			}
		
			// If the board has scrolled past the fret, it scrolls back so the fret sits at the
			// left edge. This test comes second and wins over the one above.
			if(-offscreenAmount > scrollTargetEstimate)
			{
				autoScrollTarget = imageOriginX - scrollTargetEstimate;
				autoScrollDelta = autoScrollSpeed;
				autoScroll = true;
			}
		}
	}
	
	// Called by position quiz funcs
	public void ShowPositionQuestion(int thisString, int thisFret)
	{
		// Show the button on the fretboard
		this.strings[thisString].notes[thisFret].show = true;
		GameObject fretButton = this.stringButtonsCurrent[thisString].fretButtons[thisFret];
		fretButton.SetActive(true);
		// Turn on "?" and color in white
		Text text = fretButton.GetComponentInChildren<Text>();
		text.text = "?";
		Button buttonComp = fretButton.GetComponent<Button>();
		ColorBlock colorBlock = buttonComp.colors;
		colorBlock.normalColor = Color.white;
		colorBlock.highlightedColor = Color.white;
		buttonComp.colors = colorBlock;
	}
	
	public void HideButton(int thisString, int thisFret)
	{
		this.strings[thisString].notes[thisFret].show = false;
		GameObject fretButton = this.stringButtonsCurrent[thisString].fretButtons[thisFret];
		fretButton.SetActive(false);
	}
	
	// Called by MainController after a sharps change goes back to lesson
	public void CheckForScroll(int thisString, int thisFret)
	{
		// Shift fretboard if the fret is off screen
		float offscreenAmount = 0.0f;
		float scrollTargetEstimate = 0.0f;

		
		float displayWindowWidth = 450.0f * (Screen.width / 800.0f);
		
		// And jump the fretboard...
		if(leftyFlip)
		{
			offscreenAmount = fretboardImageLefty.transform.position.x - imageOriginXLefty;
			scrollTargetEstimate = thisFret * fretWidth;
			
			if((offscreenAmount-(displayWindowWidth*0.2f)) > scrollTargetEstimate)
			{
				autoScrollTarget = imageOriginXLefty + scrollTargetEstimate;
				autoScrollDelta = -autoScrollSpeed;
				autoScroll = true;
			}
			
			if(scrollTargetEstimate >= displayWindowWidth && offscreenAmount  < (scrollTargetEstimate-(displayWindowWidth*0.5f)))
			{
				autoScrollTarget = imageOriginXLefty + (scrollTargetEstimate-(displayWindowWidth*0.5f)) + 100.0f;
				autoScrollDelta = autoScrollSpeed;
				autoScroll = true;
			}
		}
		else
		{
			// Determine how much of the fret is off screen
			offscreenAmount = fretboardImage.transform.position.x - imageOriginX;
			
			// Calculate how far we need to scroll
			scrollTargetEstimate = thisFret * fretWidth;
		
			if((scrollTargetEstimate-(-offscreenAmount) > 280.0f))
			{
				autoScrollTarget = fretboardImage.transform.position.x - (scrollTargetEstimate - 160.0f);
				autoScrollDelta = -autoScrollSpeed;
				autoScroll = true;
			}
		
			if(-offscreenAmount > scrollTargetEstimate)
			{
				autoScrollTarget = imageOriginX - scrollTargetEstimate;
				autoScrollDelta = autoScrollSpeed;
				autoScroll = true;
			}
		}
	}
	
	// Called by ButtonColumn when a note is tapped
	public void NotePlayed(int thisString, int thisFret)
	{
		// If in fretboard position quiz, check for which position was entered
		if(quizScript.typePosition && quizScript.quizState == 11)
		{
			// The board is cleared first, so only the tapped answer and the quiz's
			// correct-position prompts stay visible.
			HideAllButtons();
			ShowAnswer(thisString, thisFret);
			
			// Check for match
			bool foundMatch = CheckForPositionMatch(thisString, thisFret);

			// Handle off-screen questions
			if(!foundMatch)
			{
				quizScript.PromptCorrectPositionAnswers();
				float offscreenAmount = 0.0f;
				float scrollTargetEstimate = 0.0f;
				
				float displayWindowWidth = 450.0f * (Screen.width / 800.0f);
				
				// And jump the fretboard...
				if(leftyFlip)
				{
					offscreenAmount = fretboardImageLefty.transform.position.x - imageOriginXLefty;
					// For a wrong answer, the scroll goes to the question's fret, not the one that
					// was tapped.
					scrollTargetEstimate = quizScript.questionList[quizScript.currentQuestion].questionIndex * fretWidth;

					if((offscreenAmount-(displayWindowWidth*0.2f)) > scrollTargetEstimate)
					{
						autoScrollTarget = imageOriginXLefty + scrollTargetEstimate;
						autoScrollDelta = -autoScrollSpeed;
						autoScroll = true;
					}
					
					if(scrollTargetEstimate >= displayWindowWidth && offscreenAmount  < (scrollTargetEstimate-(displayWindowWidth*0.5f)))
					{
						autoScrollTarget = imageOriginXLefty + (scrollTargetEstimate-(displayWindowWidth*0.5f));
						autoScrollDelta = autoScrollSpeed;
						autoScroll = true;
					}
				}
				else
				{
					offscreenAmount = fretboardImage.transform.position.x - imageOriginX;
					scrollTargetEstimate = quizScript.questionList[quizScript.currentQuestion].questionIndex * fretWidth;

					
					if((scrollTargetEstimate-(-offscreenAmount) > 280.0f))
					{
						autoScrollTarget = fretboardImage.transform.position.x - (scrollTargetEstimate - 160.0f);
						autoScrollDelta = -autoScrollSpeed;
						autoScroll = true;
					}
				
					if(-offscreenAmount > scrollTargetEstimate)
					{
						autoScrollTarget = imageOriginX - scrollTargetEstimate;
						autoScrollDelta = autoScrollSpeed;
						autoScroll = true;
					}
				}
			}
			
			// Show correct note on fretboard (the button is already on)
			ShowAnswer(thisString, thisFret);
			
			// Pass work off to QuizController	
			quizScript.CheckPosition(thisString, thisFret, foundMatch);
		}
	}
	
	// Returns true if the string and fret entered is the right note, false if not.
	public bool CheckForMatch(int thisString, int thisFret, int thisNote)
	{
		// We're ignoring flats and naturals now, because notes with those two descriptors
		// share button ids, and when .text is called they all appear as whichever name is displayed currently.
		string selectedFretID = this.strings[thisString].notes[thisFret].nameSharp;
		string correctNoteID = this.chromaticScale[thisNote].nameSharp;
		if(selectedFretID == correctNoteID) { return true; }
	
		return false;
	}
	
	// Returns true if the string and fret entered is the right note, false if not.
	public bool CheckForPositionMatch(int thisString, int thisFret)
	{
		// We're ignoring flats and naturals now, because notes with those two descriptors
		// share button ids, and when .text is called they all appear as whichever name is displayed currently.
		string correctNoteIDSharp = this.strings[quizScript.questionList[quizScript.currentQuestion].stringIndex].notes[quizScript.questionList[quizScript.currentQuestion].questionIndex].nameSharp;
		string correctNoteIDFlat = this.strings[quizScript.questionList[quizScript.currentQuestion].stringIndex].notes[quizScript.questionList[quizScript.currentQuestion].questionIndex].nameFlat;
		Text currentText = this.stringButtonsCurrent[thisString].fretButtons[thisFret].GetComponentInChildren<Text>();
		// This compares against the button's visible text, so it depends on ShowAnswer having just
		// written the current sharp or flat name. Both spellings are accepted.
		string selectedFretID = currentText.text;
		
		if(correctNoteIDSharp == selectedFretID) { return true; }
		if(correctNoteIDFlat == selectedFretID) { return true; }
		
		return false;
	}
	
	// Turns on a fretboard button with correct colors and names
	public void ShowAnswer(int thisString, int thisFret)
	{
		GameObject currentGO = stringButtonsCurrent[thisString].fretButtons[thisFret];
		currentGO.SetActive(true);
		Button buttonComp = currentGO.GetComponent<Button>();
		ColorBlock colors = buttonComp.colors;
		colors.normalColor = strings[thisString].notes[thisFret].noteColor;
		colors.highlightedColor = strings[thisString].notes[thisFret].noteColor;
		buttonComp.colors = colors;
		Text text = currentGO.GetComponentInChildren<Text>();
		if(this.showSharps)
		{
			text.text = this.strings[thisString].notes[thisFret].nameSharp;
		}
		else
		{
			text.text = this.strings[thisString].notes[thisFret].nameFlat;
		}
	}
	
	// Called by lesson controller right before starting an exercise
	public void SetUpForLesson()
	{
		lessonActive = true;
		// Deactivate fretboard buttons and sharps and choice buttons
		freeView = false;
		HideAllButtons();
		HideChoiceButtons();
		// Leave off sharps button, so that we can change it, and so add it back in
		// in lessonpanel mode with hide/show sharps
		sharpsButton.SetActive(true);
	}
	
	// Called by lesson controller when exercise completes
	public void LessonOver()
	{
		lessonActive = false;
		freeView = true;
		// Turn on buttons to match notes hidden or shown
		ShowAllButtons();
		updateButtons = true;
		// Turn on the sharps and answer buttons
		ShowChoiceButtons();
		
		// Re-activate main panel buttons
		mainScript.ShowMainButtons(true);
	}
	
	public void DisplayLessonNote(int thisString, int thisFret)
	{
		// Allow for pieces of title to resume showing
		if(thisFret > 20)
		{
			lessonScript.HideLessonTitle();
		}
		
		// Store current note for voice call
		lessonString = thisString;
		lessonFret = thisFret;
		
		// Show question button
		this.currentLessonButton = stringButtonsCurrent[thisString].fretButtons[thisFret];
		currentLessonButton.SetActive(true);
		// Turn on and color in correct note display
		Text textComp = currentLessonButton.GetComponentInChildren<Text>();

		if(showSharps)
		{
		    textComp.text = this.strings[thisString].notes[thisFret].nameSharp;
		}
		else
		{
			textComp.text = this.strings[thisString].notes[thisFret].nameFlat;
		}
		
		// Read the question button colors for the note display
		Button buttonComp = currentLessonButton.GetComponent<Button>();
		// The colour is read but never changed here. The big note display copies whatever colour
		// the button already had.
		ColorBlock colorBlock = buttonComp.colors;
		
		// Shift fretboard if the fret is off screen
		float offscreenAmount = 0.0f;
		float scrollTargetEstimate = 0.0f;
		
		float displayWindowWidth = 450.0f * (Screen.width / 800.0f);
		
		// And jump the fretboard...
		if(leftyFlip)
		{
			offscreenAmount = fretboardImageLefty.transform.position.x - imageOriginXLefty;
			scrollTargetEstimate = thisFret * fretWidth;
			
			if((offscreenAmount-(displayWindowWidth*0.2f)) > scrollTargetEstimate)
			{
				autoScrollTarget = imageOriginXLefty + scrollTargetEstimate;
				autoScrollDelta = -autoScrollSpeed;
				autoScroll = true;
			}
			
			if(scrollTargetEstimate >= displayWindowWidth && offscreenAmount  < (scrollTargetEstimate-(displayWindowWidth*0.5f)))
			{
				autoScrollTarget = imageOriginXLefty + (scrollTargetEstimate-(displayWindowWidth*0.5f)) + 100.0f;
				autoScrollDelta = autoScrollSpeed;
				autoScroll = true;
			}
		}
		else
		{
			// Determine how much of the fret is off screen
			offscreenAmount = fretboardImage.transform.position.x - imageOriginX;
			
			// Calculate how far we need to scroll
			scrollTargetEstimate = thisFret * fretWidth;
		
			if((scrollTargetEstimate-(-offscreenAmount) > 280.0f))
			{
				autoScrollTarget = fretboardImage.transform.position.x - (scrollTargetEstimate - 160.0f);
				autoScrollDelta = -autoScrollSpeed;
				autoScroll = true;
			}
			if(-offscreenAmount > scrollTargetEstimate)
			{
				autoScrollTarget = imageOriginX - scrollTargetEstimate;
				autoScrollDelta = autoScrollSpeed;
				autoScroll = true;
			}
		}
				
		// Set the note display at the bottom
		Text bigStringFretText = lessonStringFretLabel.GetComponent<Text>();
		bigStringFretText.text = stringLabels[thisString] + ", " + fretLabels[thisFret];
		Text bigNoteText = lessonBigNoteSharp.GetComponentInChildren<Text>();
		bigNoteText.text = this.strings[thisString].notes[thisFret].nameSharp;
		Button bigNoteButton = lessonBigNoteSharp.GetComponent<Button>();
		ColorBlock bigNoteColorBlock = bigNoteButton.colors;
		bigNoteColorBlock.disabledColor = colorBlock.normalColor;
		bigNoteButton.colors = bigNoteColorBlock;
		
		string sharp = this.strings[thisString].notes[thisFret].nameSharp;
		string flat = this.strings[thisString].notes[thisFret].nameFlat;
		// When the sharp and flat names are the same, only one big label is shown.
		if(sharp == flat)
		{
			lessonBigNoteFlat.SetActive(false);
		}
		else
		{
			lessonBigNoteFlat.SetActive(true);
			bigNoteText = lessonBigNoteFlat.GetComponentInChildren<Text>();
			bigNoteText.text = flat;
			bigNoteButton = lessonBigNoteFlat.GetComponent<Button>();
			bigNoteColorBlock = bigNoteButton.colors;
			bigNoteColorBlock.disabledColor = colorBlock.normalColor;
			bigNoteButton.colors = bigNoteColorBlock;
		}
	}
	
	public void PlayLessonVocal()
	{
		// This needs DisplayLessonNote to have run first. lessonString and lessonFret otherwise
		// default to string 0, fret 0.
		audioScript.audio.clip = strings[lessonString].notes[lessonFret].clipVocal;
		audioScript.PlayVocalNote();
	}
	
	public void ShowPositionPercent(int thisString, int thisFret, string percentString, Color thisColor)
	{
		GameObject fretButton = this.stringButtonsCurrent[thisString].fretButtons[thisFret];
		Text text = fretButton.GetComponentInChildren<Text>();
		text.text = percentString;
		Button buttonComp = fretButton.GetComponent<Button>();
		ColorBlock colorBlock = buttonComp.colors;
		colorBlock.normalColor = thisColor;
		colorBlock.highlightedColor = thisColor;
		buttonComp.colors = colorBlock;
	}
		
	// Called by ScrollMultSlider
	public void SetScrollMultSlider()
	{
		Slider scrollMultSliderComp = scrollMultSlider.GetComponent<Slider>();
		scrollMultSliderComp.value = scrollMult;
	}
		
	// Called by ScrollMultSlider on value change
	public void SetScrollMult()
	{
		Slider scrollMultSliderComp = scrollMultSlider.GetComponent<Slider>();
		this.scrollMult = scrollMultSliderComp.value;
		scrollSpeed = 20.0f * (800.0f / Screen.width) * scrollMult;
		autoScrollSpeed = 6.0f * (Screen.width / 800.0f) * scrollMult;
		
		// The multiplier is saved so Start can rebuild both speeds from it.
		PlayerPrefs.SetFloat("ScrollMult", this.scrollMult);
	}
}

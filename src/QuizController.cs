/*
 * Runs a fretboard quiz as a frame-driven state machine. UI callbacks such as NewQuiz,
 * ChoosePreset, CheckAnswer and CheckPosition set quizState, and Update advances it each frame
 * through preset selection, question setup, asking, answer feedback and the summary. A quiz is a
 * questionList of string/fret positions, built from a saved preset, from 50 random positions, or
 * from the custom setup toggles, then filtered by allowed notes, shuffled and capped by
 * totalQuestions. Note mode asks for the note at a shown position; position mode asks for taps on
 * a shown note, each tap stored in chosenPositionList. Settings and presets persist in
 * PlayerPrefs, and results go to StatsManager.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using System;
using UnityEngine.UI;

public class QuizController : MonoBehaviour
{
    /// <summary>
    /// Start reads the FretboardController component from this object, so it must carry one before
    /// the scene starts.
    /// </summary>
    public GameObject fretboardControllerObject;

    private FretboardController fretboardScript;
    /// <summary>
    /// Start finds these three components by the "Main", "AudioManager" and "StatsManager" tags, so
    /// each tag must be on an object that holds the matching component.
    /// </summary>
    private MainController mainScript;
    private AudioManager audioScript;
    private StatsManager statsScript;
    /// <summary>
    /// SaveCustomPreset opens this keyboard and sets waitingForKeyboard; Update then polls it every
    /// frame until the keyboard closes and calls FinishSavingCustomPreset.
    /// </summary>
    private TouchScreenKeyboard keyboard;
    private bool waitingForKeyboard;

    // questions stuff
    [System.Serializable]
    public class Question
    {
        /// <summary>
        /// One chosen fret on a string in the custom setup. The constructor sets picked and
        /// answered to zero, and only fret is read in this class.
        /// </summary>
        public int fret;
        public int picked;
        public int answered;

        public Question(int thisFret)
        {
            fret = thisFret;
            picked = 0;
            answered = 0;
        }
    }
    [System.Serializable]
    public class String
    {
        /// <summary>
        /// A string chosen in the custom setup, with one Question for every checked fret toggle;
        /// state 5 and FinishSavingCustomPreset flatten these into RandomQuestion lists.
        /// </summary>
        public int stringIndex;
        public List<Question> questions;

        public String (int thisStringIndex)
        {
            stringIndex = thisStringIndex;
            questions = new List<Question>();
        }
    }
    [System.Serializable]
    public class RandomQuestion
    {
        /// <summary>
        /// Every constructor call in this class passes a fret number as questionIndex, so
        /// stringIndex plus questionIndex together name one fretboard position.
        /// </summary>
        public int stringIndex;
        public int questionIndex;
        /// <summary>
        /// 0 means not yet answered, 1 correct and 2 wrong; CheckAnswer and CheckPosition write 1
        /// or 2, and SaveToStats stops counting at the first 0.
        /// </summary>
        public int answered;
        public float answerTime;
        /// <summary>
        /// Starts at 99.9 as a "no time yet" value, so any real answer time under it replaces it in
        /// the wrapup state.
        /// </summary>
        public float bestTime;
        public bool isBestTime;

        public RandomQuestion(int thisString, int thisQuestion)
        {
            stringIndex = thisString;
            questionIndex = thisQuestion;
            isBestTime = false;
            answered = 0;
            bestTime = 99.9f;
        }
    }
    /// <summary>
    /// Rebuilt empty by NewQuiz and FinishSavingCustomPreset; BeginQuiz and
    /// FinishSavingCustomPreset append one entry per checked string toggle.
    /// </summary>
    public List<String> stringsList;
    /// <summary>
    /// The number of questions actually asked. It can be smaller than questionList.Count because of
    /// the question limit, and FinishQuizEarly lowers it to the number already answered.
    /// </summary>
    public int totalQuestions;

    // question limit
    public bool limitQuestions;
    /// <summary>
    /// 999 stands for "no limit": Start and SetQuestionLimit treat any value under 999 as an active
    /// limit.
    /// </summary>
    public int questionLimit;

    // state
    public int currentQuestion;

    // timer
    private float questionStartTime;
    public bool showTimer;
    public GameObject timerObject;
    public GameObject timerSObject;
    public GameObject timerAverageObject;
    public GameObject timerBestObject;

    // data for end of quiz
    public bool dontHideLastAnswer;
    /// <summary>
    /// Set when the last question is answered, or by FinishQuizEarly or CancelQuiz. It makes
    /// CheckAnswer ignore input and sends the tap-to-continue step to the wrapup state instead of
    /// the next question.
    /// </summary>
    public bool quizDone;

    /// <summary>
    /// Positions for the current quiz. In note mode each item also collects its answer and time. In
    /// position mode the items only define which positions are valid targets, and the answers go to
    /// chosenPositionList.
    /// </summary>
    public List<RandomQuestion> questionList;

    // quiz presets
    [System.Serializable]
    public class QuizPreset
    {
        public string name;
        /// <summary>
        /// When set, ChoosePreset switches to position mode with the whole fretboard as choices,
        /// whatever the player picked in the preset window.
        /// </summary>
        public bool forceAllPositions;
        public List<RandomQuestion> questionList;
        /// <summary>
        /// Indices into the chromatic scale. ChoosePreset and FinishSavingCustomPreset keep only
        /// the positions whose note matches one of these.
        /// </summary>
        public List<int> noteList;

        public QuizPreset()
        {
            questionList = new List<RandomQuestion>();
            noteList = new List<int>();
        }
    }
    /// <summary>
    /// Stored in PlayerPrefs as one Base64 string per preset plus a count. The preset window shows
    /// one button per entry, so this list must not grow past presetButtons.Length.
    /// </summary>
    public List<QuizPreset> quizPresets;
    public int currentPresetIndex;

    // state of the quiz controller
    //  0: quiz is off
    //  1: init start of quiz
    //  2: in preset window
    //  4: in quiz setup window
    //  5: initialize
    //  6: init questions
    //  7: --
    //  8: prompt new question
    //  9: waiting on new question
    // 10: randomize the question list, build big note, get length of questions, show choices
    // 11: gameplay
    // 12: wait for next tap to advance

    // 20: wrapup state
    // 21: showing stats screen
    // 22: reseting 
    // 23: close stats and return to quiz

    public int quizState;

    // toggles from NewQuiz window
    public bool typeNote;
    public bool showIncludedChoicesOnly;
    public bool typePosition;
    public bool useAllPositions;
    /// <summary>
    /// One entry per answered position question, appended by CheckPosition in answer order, so
    /// entry i belongs to question i. It is cleared when a quiz starts in position mode.
    /// </summary>
    private List<RandomQuestion> chosenPositionList;

    // objects for NewQuiz window
    public GameObject newQuizButton;
    public GameObject presetWindow;
    public GameObject presetScrollView;
    /// <summary>
    /// 0 scrolls the preset list to the top on the next preset-window refresh, 1 scrolls it to the
    /// bottom, and 99 leaves it alone. It starts at 0, and FinishSavingCustomPreset sets 1 so a
    /// newly added preset is visible.
    /// </summary>
    private int setPresetScrollPos;
    public GameObject noteCheck;
    public GameObject positionCheck;
    public GameObject restrictChoicesToggle;
    /// <summary>
    /// State 1 treats element 0 as the 10-question toggle and element 1 as the 25-question toggle.
    /// </summary>
    public GameObject[] questionLimitToggles;
    public GameObject timerToggle;
    public GameObject[] presetButtons;
    public GameObject customButton;

    // custom quiz objects
    public GameObject setupParent;
    public GameObject[] stringChoices;
    public GameObject[] fretChoices;
    public GameObject[] noteChoices;

    // filter by scale
    [System.Serializable]
    public class MusicKey
    {
        public string name;
        public int rootIndex;
        /// <summary>
        /// Indices into noteChoices; ApplyScaleFilter checks exactly these note toggles.
        /// </summary>
        public List<int> notes;

        public MusicKey()
        {
            notes = new List<int>();
        }
    }
    [System.Serializable]
    public class MusicScale
    {
        public string name;
        public List<MusicKey> keyList;

        public MusicScale()
        {
            keyList = new List<MusicKey>();
        }
    }
    public List<MusicScale> scaleList;
    public GameObject scaleFilterButton;
    public GameObject scaleFilterWindow;
    public GameObject[] scaleToggles;
    public GameObject[] keyToggles;

    // empty list warning
    public GameObject emptyListWarning;
    /// <summary>
    /// While set, the custom setup state hides the warning once emptyListWarningDelay seconds have
    /// passed since emptyListWarningTime.
    /// </summary>
    bool showEmptyListWarning;
    float emptyListWarningTime;
    public float emptyListWarningDelay;

    // quiz objects
    public GameObject quizPanelParent;
    public GameObject quizTitle;
    public GameObject quizTitleLefty;
    public GameObject progressLabel;
    public GameObject bigNote;
    /// <summary>
    /// Used as the big note's disabled color in note mode, so the note's own color is not shown
    /// before the player answers.
    /// </summary>
    public Color bigNoteColorNeutral;
    public GameObject positionDisplay;
    public GameObject correct;
    public GameObject incorrect;
    public GameObject promptText;

    public GameObject summaryParent;
    public GameObject numberCorrectObject;
    public GameObject numberCorrectPercentObject;

    // Use this for initialization
    void Start ()
    {
        PlayerPrefs.SetInt("QuizPresetClassUpdateI", 1);

        fretboardScript = fretboardControllerObject.GetComponent<FretboardController>();
        mainScript = GameObject.FindWithTag("Main").GetComponent<MainController>();
        audioScript = GameObject.FindWithTag("AudioManager").GetComponent<AudioManager>();
        statsScript = GameObject.FindWithTag("StatsManager").GetComponent<StatsManager>();

        chosenPositionList = new List<RandomQuestion>();

        // load values from playerprefs
        int savedTypeNote = PlayerPrefs.GetInt("TypeNote", 1);
        // The default of 1 makes note mode the first-run choice; typePosition is always set to the
        // opposite, so exactly one mode is active after loading.
        if (savedTypeNote == 0)
        {
            typeNote = false;
            typePosition = !typeNote;
        }
        else
        {
            typeNote = true;
            typePosition = !typeNote;
        }
        // Defaults to 0, so the restricted position set is used until the player clears the
        // restrict toggle.
        int savedUseAllPositions = PlayerPrefs.GetInt("UseAllPositions", 0);
        if (savedUseAllPositions == 1)
        {
            useAllPositions = true;
        }
        else
        {
            useAllPositions = false;
        }
        int savedShowIncludedChoicesOnly = PlayerPrefs.GetInt("ShowIncludedChoicesOnly", 1);
        if (savedShowIncludedChoicesOnly == 1)
        {
            showIncludedChoicesOnly = true;
        }
        else
        {
            showIncludedChoicesOnly = false;
        }
        // A missing key returns 999, which the next test reads as "no limit". Saved values 10 or
        // 25 turn the limit on.
        questionLimit = PlayerPrefs.GetInt("QuestionLimit", 999);
        if (questionLimit < 999)
        {
            limitQuestions = true;
        }
        else
        {
            limitQuestions = false;
        }

        // load preset quizzes from playerprefs
        int presetCount = PlayerPrefs.GetInt("QuizPresetListCount", 0);
        // A saved count of 0 means nothing has been stored yet, so the presets assigned on the
        // component are kept as they are.
        if (presetCount != 0)
        {
            // if fewer presets are saved than the current list holds, merge the saved ones in specially
            if (presetCount < quizPresets.Count)
            {
                // Both load paths end with quizPresets holding exactly the saved, non-empty
                // entries. This path deserializes into a temporary list before clearing the
                // current one.
                LoadQuizPresetsSpecial();
            }
            // otherwise, load the list normally
            else
            {
                LoadQuizPresets();
            }
        }
        // Runs even when nothing was loaded, so on the first launch the component's preset list is
        // written out and later launches load from PlayerPrefs.
        SaveQuizPresets();

        int savedShowTimer = PlayerPrefs.GetInt("ShowTimer", 1);
        if (savedShowTimer == 1)
        {
            showTimer = true;
        }
        else
        {
            showTimer = false;
        }
    }
	
	// Update is called once per frame
	void Update ()
    {
        // Polled here rather than by callback. When the keyboard closes, the preset is built from
        // the current setup toggles, and the flag is cleared so it runs once.
        if (waitingForKeyboard == true)
        {
            if (keyboard.active == false)
            {
                FinishSavingCustomPreset();
                waitingForKeyboard = false;
            }
            else if (keyboard.text.Length > 25)
            {
                // Caps the preset name at 25 characters while typing; a 30-character entry is cut
                // back to its first 25 every frame.
                keyboard.text = keyboard.text.Substring(0, 25);
            }
        }

        // quiz state is in preset selection
        if (quizState == 1)
        {
            // display the preset window
            presetWindow.SetActive(true);

            // applying toggles from the chosen values
            Toggle thisToggle;
            // typeNote and typePosition are kept opposite by Start and ToggleQuizType, so only one
            // of these two blocks sets the mode checkboxes.
            if (typeNote == true)
            {
                thisToggle = noteCheck.GetComponent<Toggle>();
                thisToggle.isOn = true;
                thisToggle = positionCheck.GetComponent<Toggle>();
                thisToggle.isOn = false;
            }
            if (typePosition == true)
            {
                thisToggle = noteCheck.GetComponent<Toggle>();
                thisToggle.isOn = false;
                thisToggle = positionCheck.GetComponent<Toggle>();
                thisToggle.isOn = true;
            }

            // One toggle serves both modes: in note mode it means "only show choice buttons for
            // notes in the quiz", and in position mode it means "don't offer every fretboard
            // position".
            Toggle restrictToggle = restrictChoicesToggle.GetComponent<Toggle>();
            if (typeNote == true)
            {
                restrictToggle.isOn = showIncludedChoicesOnly;
            }
            else
            {
                restrictToggle.isOn = !useAllPositions;
            }

            Toggle limitToggle;
            // 10 questions
            if (questionLimit == 10)
            {
                // Only the values 10 and 25 have toggles. With 999 or any other value neither
                // toggle is switched on here, so the toggles' current states stay as they are.
                limitToggle = questionLimitToggles[0].GetComponent<Toggle>();
                limitToggle.isOn = true;
            }
            // 25 questions
            if (questionLimit == 25)
            {
                limitToggle = questionLimitToggles[1].GetComponent<Toggle>();
                limitToggle.isOn = true;
            }

            Toggle timerToggleComp = timerToggle.GetComponent<Toggle>();
            timerToggleComp.isOn = showTimer;

            // reset and show the correct number of preset buttons
            for (int i = 0; i < presetButtons.Length; i++)
            {
                // Every button is hidden first, then one is shown per preset with the preset's
                // name. A deleted preset therefore leaves no stale button behind.
                presetButtons[i].SetActive(false);
            }
            for (int i = 0; i < quizPresets.Count; i++)
            {
                presetButtons[i].SetActive(true);
                Text buttonLabel = presetButtons[i].GetComponentInChildren<Text>();
                buttonLabel.text = quizPresets[i].name;
            }

            // set the scorll panel position of the preset window
            if (setPresetScrollPos == 0)
            {
                // update canvas forces the scroll panel to update its rect nao
                Canvas.ForceUpdateCanvases();

                // get a reference to the scroll window and hard set it to the top
                ScrollRect scrollRect = presetScrollView.GetComponent<ScrollRect>();
                // For a vertical scrollbar, 1 is the top and 0 the bottom. The canvas update
                // before and after makes the scroll view apply the new size and position in this
                // frame.
                scrollRect.verticalScrollbar.value = 1.0f;

                Canvas.ForceUpdateCanvases();
                // 99 means neither scroll branch runs on later refreshes, until
                // FinishSavingCustomPreset sets 1.
                setPresetScrollPos = 99;
            }
            if (setPresetScrollPos == 1)
            {
                // update canvas forces the scroll panel to update its rect now
                Canvas.ForceUpdateCanvases();

                // get a reference to the scroll window and hard set it to the bottom
                ScrollRect scrollRect = presetScrollView.GetComponent<ScrollRect>();
                scrollRect.verticalScrollbar.value = 0.0f;

                Canvas.ForceUpdateCanvases();
                setPresetScrollPos = 99;
            }
            
            // if there are less than the max presets, show the custom button
            if (quizPresets.Count < presetButtons.Length)
            {
                // The custom button only appears while there is a free preset button, which keeps
                // the number of saved presets within presetButtons.Length.
                customButton.SetActive(true);
            }
            else
            {
                customButton.SetActive(false);
            }

            // Reads back the restrict toggle just set above, so after this call useAllPositions is
            // always the inverse of showIncludedChoicesOnly, and both are saved.
            ToggleUseAllPositions();

            // Setup is done once on entry; state 2 then idles until a preset, custom setup or
            // cancel callback changes the state.
            quizState = 2;
        }

        // quiz state is waiting
        if (quizState == 2)
        {
            // The early returns in waiting states stop the remaining state checks below from
            // running this frame.
            return;
        }

        // quiz state is custom quiz setup
        if (quizState == 4)
        {
            // The warning set in FinishSavingCustomPreset is hidden by time here. For example,
            // with a delay of 2 and a warning shown at 10.0 seconds, it hides on the first frame
            // at or after 12.0.
            if (showEmptyListWarning == true && Time.time >= (emptyListWarningTime + emptyListWarningDelay))
            {
                showEmptyListWarning = false;
                emptyListWarning.SetActive(false);
            }

            return;
        }

        // quiz state is initializing
        if (quizState == 5)
        {
            // Flattens the chosen strings and frets into one position per pair. For example, 2
            // strings with 3 checked frets give 6 entries, in string order.
            questionList = new List<RandomQuestion>();

            for (int i = 0; i < stringsList.Count; i++)
            {
                for (int j = 0; j < stringsList[i].questions.Count; j++)
                {
                    questionList.Add(new RandomQuestion(stringsList[i].stringIndex, stringsList[i].questions[j].fret));
                }
            }
            quizState = 6;
            return;
        }

        // quiz state is init questions
        if (quizState == 6)
        {
            // Shuffles in place: each pass picks a random item, appends a fresh copy at the end
            // and removes the original, so the count never changes. With totalQuestions at 0 the
            // loop does not run. The copies start with answered 0 and bestTime 99.9.
            for (int i = 0; i < (totalQuestions * 2); i++)
            {
                int index = UnityEngine.Random.Range(0, questionList.Count);

                questionList.Add(new RandomQuestion(questionList[index].stringIndex, questionList[index].questionIndex));
                questionList.RemoveAt(index);
            }

            // Resets the question pointer that CheckAnswer and CheckPosition advance. Position
            // mode also drops the taps left from an earlier quiz.
            currentQuestion = 0;
            
            if (typePosition == true)
            {
                chosenPositionList.Clear();
            }
            
            // show the panel
            quizPanelParent.SetActive(true);

            // show the right title
            if (fretboardScript.leftyFlip == true)
            {
                // Only one of the two title objects is shown, chosen by the fretboard's lefty flip
                // setting.
                quizTitle.SetActive(false);
                quizTitleLefty.SetActive(true);
            }
            else
            {
                quizTitle.SetActive(true);
                quizTitleLefty.SetActive(false);
            }
            // All answer choices are shown first. In note mode with the restrict option,
            // FilterChoiceButtons then hides notes that no quiz position can produce.
            fretboardScript.ShowChoiceButtons();

            if (typeNote == true && showIncludedChoicesOnly == true)
            {
                FilterChoiceButtons();
            }

            // No return follows, so the state 10 block below runs in this same frame and then
            // falls into state 11.
            quizState = 10;
        }

        // quiz state promp new question
        if (quizState == 8)
        {
            // State 9 ignores further frames until the coroutine moves the quiz on. This keeps the
            // next question from starting more than once while the delay runs.
            StartCoroutine("WaitThenNextQuestion");
            quizState = 9;
            return;
        }

        // quiz state waiting for next question
        if (quizState == 9)
        {
            return;
        }

        // quiz state new question
        if (quizState == 10)
        {
            // Re-shows the title for the current handedness; HideQuizTitle hides it.
            if (fretboardScript.leftyFlip == true)
            {
                quizTitleLefty.SetActive(true);
            }
            else
            {
                quizTitle.SetActive(true);
            }

            // type note question
            if (typeNote == true && promptText.activeSelf)
            {
                // Runs only while the prompt object is active. The big note shows "?" in the
                // neutral color, so the answer is not given away.
                Text ptxt = promptText.GetComponent<Text>();
                ptxt.text = "Which note is this?";

                // set information on big note
                Text label = bigNote.GetComponentInChildren<Text>();
                label.text = "?";

                // set the color
                Button btn = bigNote.GetComponent<Button>();
                ColorBlock colorBlock = btn.colors;
                colorBlock.disabledColor = bigNoteColorNeutral;
                btn.colors = colorBlock;


                // hides all buttons
                if (dontHideLastAnswer == false)
                {
                    // With dontHideLastAnswer set, the previous answer markers stay on the
                    // fretboard while the new question is shown.
                    fretboardScript.HideAllButtons();
                }

                // Marks the one position being asked about, read from the shuffled list at
                // currentQuestion.
                fretboardScript.ShowQuestion(questionList[currentQuestion].stringIndex, questionList[currentQuestion].questionIndex);
            }
            
            // type position question
            if (typePosition == true)
            { 
                // Position mode shows the note name as the prompt and tints the big note with that
                // note's color.
                Text ptxt = promptText.GetComponent<Text>();
                ptxt.text = "Find this note:";

                Text label = bigNote.GetComponentInChildren<Text>();
                if (fretboardScript.showSharps == true)
                {
                    // The name comes from the fretboard's note data for this string and fret,
                    // using sharps or flats to match the fretboard's current display setting.
                    label.text = fretboardScript.strings[questionList[currentQuestion].stringIndex].notes[questionList[currentQuestion].questionIndex].nameSharp;
                }
                else
                {
                    label.text = fretboardScript.strings[questionList[currentQuestion].stringIndex].notes[questionList[currentQuestion].questionIndex].nameFlat;
                }

                // set the color
                Button btn = bigNote.GetComponent<Button>();
                ColorBlock colorBlock = btn.colors;
                colorBlock.disabledColor = fretboardScript.strings[questionList[currentQuestion].stringIndex].notes[questionList[currentQuestion].questionIndex].noteColor;
                btn.colors = colorBlock;


                // hides all buttons
                fretboardScript.HideAllButtons();

                // show the right question buttons
                if (useAllPositions == true)
                {
                    // start by just setting the whole fretboard
                    for (int s = 0; s < 6; s++)
                    {
                        // The fretboard size is fixed here at 6 strings by 25 frets. Every
                        // position is offered except those already tapped in this quiz, right or
                        // wrong.
                        for (int f = 0; f < 25; f++)
                        {
                            bool isInQuestionList = false;
                            // Compares against every recorded tap without breaking early; the
                            // result is only whether any tap matches.
                            for (int q = 0; q < chosenPositionList.Count; q++)
                            {
                                if (chosenPositionList[q].stringIndex == s &&
                                    chosenPositionList[q].questionIndex == f)
                                {
                                    isInQuestionList = true;
                                }
                            }

                            if (isInQuestionList == false)
                            {
                                fretboardScript.ShowPositionQuestion(s, f);
                            }
                            else
                            {
                                fretboardScript.HideButton(s, f);
                            }
                        }
                    }
                }
                else
                {
                    // Only the quiz's own positions are offered, minus those already found
                    // correctly; wrong taps stay available. The whole questionList is used, not
                    // only the first totalQuestions items.
                    for (int q = 0; q < questionList.Count; q++)
                    {
                        bool isInQuestionList = false;
                        for (int q2 = 0; q2 < chosenPositionList.Count; q2++)
                        {
                            // Only taps with answered 1 count, so a position the player got wrong
                            // can still be offered again.
                            if (chosenPositionList[q2].stringIndex == questionList[q].stringIndex &&
                                chosenPositionList[q2].questionIndex == questionList[q].questionIndex &&
                                chosenPositionList[q2].answered == 1)
                            {
                                isInQuestionList = true;
                            }
                        }

                        if (isInQuestionList == false)
                        {
                            fretboardScript.ShowPositionQuestion(questionList[q].stringIndex, questionList[q].questionIndex);

                            // this is so the position display begins with one of the correct answers
                            if (q == 0)
                            {
                                // Scrolls the fretboard view only for the first list entry, and
                                // only when that entry is still offered.
                                fretboardScript.CheckForScroll(questionList[q].stringIndex, questionList[q].questionIndex);
                            }
                        }
                    }
                }
                // Position answers are taps on the fretboard, so scrolling is allowed and the note
                // choice buttons are hidden. The sharps button stays visible.
                fretboardScript.allowScroll = true;
                fretboardScript.HideChoiceButtons();
                fretboardScript.sharpsButton.SetActive(true);
            }


            // reset correct and incorrect button states
            correct.SetActive(false);
            incorrect.SetActive(false);

            // set the string and fret for the next note
            audioScript.SetString(questionList[currentQuestion].stringIndex);
            // In both modes the sound is the note at the asked string and fret, so in position
            // mode it also sounds the target note.
            audioScript.SetFret(questionList[currentQuestion].questionIndex);
            audioScript.PlayNote();

            // start timer
            questionStartTime = Time.time;
            // questionStartTime is the base for the live timer in state 11 and for the answer time
            // stored by CheckAnswer and CheckPosition.
            timerObject.SetActive(true);
            timerSObject.SetActive(true);

            Text progressText = progressLabel.GetComponent<Text>();
            // Shows a 1-based count against the capped total; for example the first of 25 shows
            // "1/25".
            progressText.text = string.Empty + (currentQuestion + 1) + "/" + totalQuestions;

            // No return follows, so state 11 also runs this frame and draws the timer at 0.00.
            quizState = 11;
        }

        // quiz state gameplay
        if (quizState == 11)
        {
            // While the fretboard scrolls on its own, the start time keeps moving forward, so the
            // timer reads 0.00 and timing starts when the scrolling stops.
            if (fretboardScript.autoScroll == true)
            {
                questionStartTime = Time.time;
            }

            // if timer's not showing, update visibility of timer in case displayPreferences was changed
            if (showTimer == false)
            {
                timerObject.SetActive(false);
                timerSObject.SetActive(false);
            }
            // otherwise update the timer
            else
            {
                timerObject.SetActive(true);
                timerSObject.SetActive(true);
                Text timerText = timerObject.GetComponent<Text>();
                // Multiplying by 100, rounding and dividing back keeps two decimals; for example
                // 3.456 seconds becomes 345.6, then 346, then 3.46.
                float round = Mathf.Pow(10.0f, 2.0f);
                float elapsedTime = Mathf.Round((Time.time - questionStartTime) * round) / round;
                string timerTextString = string.Empty + elapsedTime;
                // add 0 to the end of the number to tenths place
                if (timerTextString.LastIndexOf(".") == -1)
                {
                    // Pads to two decimals. 4 becomes "4" and gets ".00". 3.5 becomes "3.5", where
                    // the length 3 minus the point index 1 equals 2, so it gets "0" to give
                    // "3.50".
                    timerTextString += ".00";
                }
                if ((timerTextString.Length - timerTextString.LastIndexOf(".")) == 2)
                {
                    timerTextString += "0";
                }
                timerText.text = timerTextString;
            }

        }

        // question is answered, wait for next tap
        if (quizState == 12)
        {
            // Any new touch advances: to the summary if the last question was answered, otherwise
            // to the short delay before the next question.
            if (Input.touchCount > 0 && Input.touches[0].phase == TouchPhase.Began)
            {
                if (quizDone == true)
                {
                    quizState = 20;
                }
                else
                {
                    quizState = 8;
                }
            }
            // Mouse clicks only count in the Windows editor, so the quiz can be stepped through
            // there without touch input.
            if (Application.platform == RuntimePlatform.WindowsEditor)
            {
                if (Input.GetMouseButtonDown(0))
                {
                    if (quizDone == true)
                    {
                        quizState = 20;
                    }
                    else
                    {
                        quizState = 8;
                    }
                }
            }
        }

        // quiz state wrapup
        if (quizState == 20)
        {
            // Clears the quiz panel and fretboard overlays before building the summary. Only the
            // first totalQuestions entries are counted, so an early finish counts only the
            // questions answered.
            quizPanelParent.SetActive(false);
            fretboardScript.allowScroll = false;
            fretboardScript.HideAllButtons();
            fretboardScript.HideChoiceButtons();

            summaryParent.SetActive(true);

            // In note mode the results come from questionList, and in position mode from
            // chosenPositionList, the list of taps.
            int numberCorrect = 0;
            for (int i = 0; i < totalQuestions; i++)
            {
                if (typeNote == true && questionList[i].answered == 1)
                {
                    numberCorrect++;
                }
                if (typePosition == true && chosenPositionList[i].answered == 1)
                {
                    numberCorrect++;
                }
            }
            Text numberCorrectText = numberCorrectObject.GetComponent<Text>();
            numberCorrectText.text = string.Empty + numberCorrect + "/" + totalQuestions;

            Text percentText = numberCorrectPercentObject.GetComponent<Text>();
            if (totalQuestions != 0)
            {
                // The two factors of 100 cancel out, so this is numberCorrect / totalQuestions,
                // turned into a percentage; for example 7 of 10 gives 700/1000 = 0.7, then 70,
                // shown as "(70%)".
                float percent = (numberCorrect * 100.0f) / (totalQuestions * 100.0f);
                percent = percent * 100.0f;
                percent = Mathf.RoundToInt(percent);

                percentText.text = "(" + percent + "%)";
            }
            else
            {
                percentText.text = string.Empty;
            }
            


            // Averages every counted answer, right or wrong, so a slow wrong answer raises the
            // average.
            float averageTime = 0.0f;
            int numberOfTimes = 0;
            for (int i = 0; i < totalQuestions; i++)
            {
                if (typeNote == true)
                {
                    averageTime += questionList[i].answerTime;
                    numberOfTimes++;
                }
                
                if (typePosition == true)
                {
                    averageTime += chosenPositionList[i].answerTime;
                    numberOfTimes++;
                }
            }
            // When totalQuestions is 0 there is nothing to average; the text set below is then
            // replaced with "-.--".
            averageTime = averageTime / numberOfTimes;

            float round2 = Mathf.Pow(10.0f, 2.0f);
            averageTime = Mathf.Round(averageTime * round2) / round2;

            string averageTimeString = string.Empty + averageTime;
            // add 0 to the end of the number to tenths place
            if (averageTimeString.LastIndexOf(".") == -1)
            {
                averageTimeString += ".00";
            }
            if ((averageTimeString.Length - averageTimeString.LastIndexOf(".")) == 2)
            {
                averageTimeString += "0";
            }


            Text averageTimeText = timerAverageObject.GetComponent<Text>();
            averageTimeText.text = averageTimeString;
            if (totalQuestions == 0)
            {
                averageTimeText.text = "-.--";
            }

            // 99.9 means no correct answer yet. If it is still 99.9 after the loops, the best time
            // is shown as "-.--".
            float bestTime = 99.9f;
            // for note mode:
            // track the quiz's best time among answered questions
            // and update each question's own best time, if needed
            if (typeNote == true)
            {
                // Unlike the average, these loops scan the whole list rather than the first
                // totalQuestions items; unanswered items are skipped by the answered check.
                for (int i = 0; i < questionList.Count; i++)
                {
                    if (questionList[i].answered == 1)
                    {
                        if (questionList[i].answerTime < bestTime)
                        {
                            bestTime = questionList[i].answerTime;
                        }

                        // Updates the item's own best time, which later summaries read from the
                        // same item.
                        if (questionList[i].answerTime < questionList[i].bestTime)
                        {
                            questionList[i].bestTime = questionList[i].answerTime;
                        }
                    }
                }
            }
            // same for position mode
            if (typePosition == true)
            {
                for (int i = 0; i < chosenPositionList.Count; i++)
                {
                    if (chosenPositionList[i].answered == 1)
                    {
                        if (chosenPositionList[i].answerTime < bestTime)
                        {
                            bestTime = chosenPositionList[i].answerTime;
                        }

                        if (chosenPositionList[i].answerTime < chosenPositionList[i].bestTime)
                        {
                            chosenPositionList[i].bestTime = chosenPositionList[i].answerTime;
                        }
                    }
                }
            }


            float round = Mathf.Pow(10.0f, 2.0f);
            bestTime = Mathf.Round(bestTime * round) / round;

            string bestTimeString = string.Empty + bestTime;
            // add 0 to the end of the number to tenths place
            if (bestTimeString.LastIndexOf(".") == -1)
            {
                bestTimeString += ".00";
            }
            if ((bestTimeString.Length - bestTimeString.LastIndexOf(".")) == 2)
            {
                bestTimeString += "0";
            }


            Text bestTimeText = timerBestObject.GetComponent<Text>();
            bestTimeText.text = bestTimeString;
            // Still 99.9 means no item had answered 1 in these loops, so there is no best time to
            // show.
            if (bestTime == 99.9f)
            {
                bestTimeText.text = "-.--";
            }


            // The state is set first, so the summary is built and saved once; state 21 then idles
            // until CloseSummary or CloseSummaryReset.
            quizState = 21;
            SaveToStats();
        }

        if (quizState == 21)
        {
            return;
        }

        if (quizState == 22)
        {
            // Reset path: returns the fretboard to free view with all buttons and choices visible,
            // and brings back the main buttons that NewQuiz hid.
            summaryParent.SetActive(false);
            fretboardScript.ShowAllButtons();
            fretboardScript.ShowChoiceButtons();
            fretboardScript.ActivateFreeview();
            mainScript.ShowMainButtons(true);

            quizState = 0;
        }

        if (quizState == 23)
        {
            // Hides only the summary and leaves the fretboard as the quiz left it.
            summaryParent.SetActive(false);
            quizState = 0;
        }
	}

    /// <summary>
    /// The quarter-second pause separates one answer's feedback from the next question. If the quiz
    /// became done during the pause, the state is left unchanged.
    /// </summary>
    public IEnumerator WaitThenNextQuestion()
    {
        yield return new WaitForSeconds(0.25f);

        if (quizDone == false)
        {
            // Returning to 10 lets Update build the next question from the advanced
            // currentQuestion.
            quizState = 10;
        }
    }
    /// <summary>
    /// Called when the timer toggle changes; it saves the choice at once so Start restores it next
    /// launch.
    /// </summary>
    public void ToggleTimer()
    {
        showTimer = timerToggle.GetComponent<Toggle>().isOn;
        if (showTimer == true)
        {
            PlayerPrefs.SetInt("ShowTimer", 1);
        }
        else
        {
            PlayerPrefs.SetInt("ShowTimer", 0);
        }
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Entry point for a quiz. It resets the done flag and the chosen strings, clears the
    /// fretboard, turns off free view and hides the main menu. Update then opens the preset window
    /// in state 1.
    /// </summary>
    public void NewQuiz()
    {
        quizDone = false;
        quizState = 1;
        stringsList = new List<String>();

        fretboardScript.HideAllButtons();
        fretboardScript.freeView = false;

        mainScript.OpenMenu(false);
        mainScript.ShowMainButtons(false);
    }
    /// <summary>
    /// Switches from the preset window to the custom setup screen; state 4 waits there, hiding the
    /// empty-list warning when its time is up.
    /// </summary>
    public void NewCustomQuiz()
    {
        presetWindow.SetActive(false);
        setupParent.SetActive(true);
        quizState = 4;
    }

    /// <summary>
    /// 0 is the note checkbox and 1 the position checkbox. The checkbox that changed sets its mode,
    /// the other mode becomes its opposite, and the other checkbox is set to match. Only TypeNote
    /// is stored, and Start derives position mode from it.
    /// </summary>
    public void ToggleQuizType(int thisCheck)
    {
        // note type selected
        if (thisCheck == 0)
        {
            Toggle thisToggle = noteCheck.GetComponent<Toggle>();
            typeNote = thisToggle.isOn;
            typePosition = !typeNote;
            thisToggle = positionCheck.GetComponent<Toggle>();
            thisToggle.isOn = typePosition;

            PlayerPrefs.SetInt("TypeNote", typeNote ? 1 : 0);
        }

        // position type selected
        if (thisCheck == 1)
        {
            Toggle thisToggle = positionCheck.GetComponent<Toggle>();
            typePosition = thisToggle.isOn;
            typeNote = !typePosition;
            thisToggle = noteCheck.GetComponent<Toggle>();
            thisToggle.isOn = typeNote;

            PlayerPrefs.SetInt("TypeNote", typeNote ? 1 : 0);
        }

        PlayerPrefs.Save();
    }
    /// <summary>
    /// Both options come from the single restrict toggle: checked means only included choices in
    /// note mode and no "all positions" in position mode. Both values are saved for Start.
    /// </summary>
    public void ToggleUseAllPositions()
    {
        Toggle thisToggle = restrictChoicesToggle.GetComponent<Toggle>();
        showIncludedChoicesOnly = thisToggle.isOn;
        if (showIncludedChoicesOnly == true)
        {
            PlayerPrefs.SetInt("ShowIncludedChoicesOnly", 1);
        }
        else
        {
            PlayerPrefs.SetInt("ShowIncludedChoicesOnly", 0);
        }

        useAllPositions = !thisToggle.isOn;
        if (useAllPositions == true)
        {
            PlayerPrefs.SetInt("UseAllPositions", 1);
        }
        else
        {
            PlayerPrefs.SetInt("UseAllPositions", 0);
        }

        PlayerPrefs.Save();
    }

    /// <summary>
    /// 100 is a special index for a random quiz; any other value indexes quizPresets. Both paths
    /// end by capping totalQuestions, jumping to state 6 to shuffle, and closing the preset window.
    /// </summary>
    public void ChoosePreset(int thisIndex)
    {
        if (thisIndex == 100)
        {
            questionList = new List<RandomQuestion>();
            for (int i = 0; i < 50; i++)
            {
                // Random.Range with int bounds excludes the upper bound, so strings are 0 to 5 and
                // frets 0 to 24; the same position can be drawn more than once.
                int thisStringIndex = UnityEngine.Random.Range(0, 6);
                int thisQuestionIndex = UnityEngine.Random.Range(0, 25);
                questionList.Add(new RandomQuestion(thisStringIndex, thisQuestionIndex));
            }
        }
        else
        {
            // Copies each saved position into a new RandomQuestion, so answers and times from this
            // quiz are not written into the stored preset.
            questionList = quizPresets[thisIndex].questionList.ConvertAll(q => new RandomQuestion(q.stringIndex, q.questionIndex));

            // Collects the indices of positions whose note is not in the preset's note list.
            List<int> theseAreBad = new List<int>();
            for (int i = 0; i < questionList.Count; i++)
            {
                bool isInCorrectList = false;
                for (int j = 0; j < quizPresets[thisIndex].noteList.Count; j++)
                {
                    bool isCorrectNote = fretboardScript.CheckForMatch(questionList[i].stringIndex,
                                                                       questionList[i].questionIndex,
                                                                       quizPresets[thisIndex].noteList[j]);
                    if (isCorrectNote == true)
                    {
                        isInCorrectList = true;
                    }
                }

                if (isInCorrectList == false)
                {
                    theseAreBad.Add(i);
                }
            }

            if (theseAreBad.Count > 0)
            {
                // Removes from the highest index down so earlier indices stay valid; for bad
                // indices [1, 3], index 3 goes first and index 1 still names the same item.
                for (int i = (theseAreBad.Count - 1); i > -1; i--)
                {
                    questionList.RemoveAt(theseAreBad[i]);
                }
            }

            // Overrides the player's mode and restrict choices for this quiz only; the PlayerPrefs
            // values are not changed here.
            if (quizPresets[thisIndex].forceAllPositions == true)
            {
                useAllPositions = true;
                typePosition = true;
                typeNote = false;
            }

            
        }
        // For example, 40 filtered positions with a limit of 25 give 25 questions, while 12
        // positions with a limit of 25 give 12. The shuffle still runs over all 40, so which 25
        // are asked varies.
        totalQuestions = questionList.Count;
        if (limitQuestions == true && totalQuestions > questionLimit)
        {
            totalQuestions = questionLimit;
        }
        quizState = 6;
        presetWindow.SetActive(false);
    }
    /// <summary>
    /// Called from a limit toggle with that toggle's count. The loop stops at the first checked
    /// toggle, and the limit becomes the value passed in rather than one tied to that toggle. If
    /// none is checked, the limit goes back to 999.
    /// </summary>
    public void SetQuestionLimit(int thisLimit)
    {
        bool foundOne = false;
        for (int i = 0; i < questionLimitToggles.Length; i++)
        {
            if (foundOne == false)
            {
                Toggle thisToggle = questionLimitToggles[i].GetComponent<Toggle>();
                if (thisToggle.isOn == true)
                {
                    limitQuestions = true;
                    questionLimit = thisLimit;
                    foundOne = true;
                }
                else
                {
                    limitQuestions = false;
                    questionLimit = 999;
                }
            }
        }

        PlayerPrefs.SetInt("QuestionLimit", questionLimit);
        PlayerPrefs.Save();
    }
    /// <summary>
    /// Removes the preset and saves the shorter list; state 1 then rebuilds the preset buttons in
    /// the next Update.
    /// </summary>
    public void DeletePreset(int thisIndex)
    {
        quizPresets.RemoveAt(thisIndex);
        quizState = 1;
        SaveQuizPresets();
    }

    /// <summary>
    /// Only opens the keyboard with a default name. The preset is built later in
    /// FinishSavingCustomPreset, once Update sees the keyboard close.
    /// </summary>
    public void SaveCustomPreset()
    {
        keyboard = TouchScreenKeyboard.Open("Custom Quiz " + (quizPresets.Count + 1), TouchScreenKeyboardType.Default,
                                                               true, false, false, false, "Enter a quiz name...");

        waitingForKeyboard = true;
    }

    /// <summary>
    /// Reads the string, fret and note toggles as they stand when the keyboard closes. It builds
    /// one preset position per checked string and fret, filters them by the checked notes, and
    /// saves the preset unless nothing is left.
    /// </summary>
    public void FinishSavingCustomPreset()
    {
        // build out chosen strings/frets
        stringsList = new List<String>();
        for (int i = 0; i < stringChoices.Length; i++)
        {
            Toggle thisToggle = stringChoices[i].GetComponent<Toggle>();
            if (thisToggle.isOn == true)
            {
                stringsList.Add(new String(i));
            }
        }
        // totalQuestions is recomputed here even though only the preset is saved; the quiz itself
        // later takes its count from ChoosePreset.
        totalQuestions = 0;
        for (int i = 0; i < stringsList.Count; i++)
        {
            for (int j = 0; j < fretChoices.Length; j++)
            {
                Toggle thisToggle = fretChoices[j].GetComponent<Toggle>();
                if (thisToggle.isOn == true)
                {
                    stringsList[i].questions.Add(new Question(j));
                    totalQuestions++;
                }
            }
        }

        // set the questionList
        List<RandomQuestion> thisQuestionList = new List<RandomQuestion>();
        for (int i = 0; i < stringsList.Count; i++)
        {
            for (int j = 0; j < stringsList[i].questions.Count; j++)
            {
                thisQuestionList.Add(new RandomQuestion(stringsList[i].stringIndex, stringsList[i].questions[j].fret));
            }
        }
        // The QuizPreset constructor's empty question list is replaced by the list just built; its
        // note list is filled below.
        QuizPreset thisPreset = new QuizPreset();
        thisPreset.questionList = thisQuestionList;

        // build out the allowed note list
        for (int i = 0; i < noteChoices.Length; i++)
        {
            Toggle thisToggle = noteChoices[i].GetComponent<Toggle>();
            if (thisToggle.isOn == true)
            {
                thisPreset.noteList.Add(i);
            }
        }


        // filter out incorrect notes
        List<int> theseAreBad = new List<int>();
        // Same note filter as ChoosePreset, used here only to see whether any position survives;
        // the preset keeps its unfiltered question list.
        for (int i = 0; i < thisPreset.questionList.Count; i++)
        {
            bool isInCorrectList = false;
            for (int j = 0; j < thisPreset.noteList.Count; j++)
            {
                bool isCorrectNote = fretboardScript.CheckForMatch(thisPreset.questionList[i].stringIndex,
                                                                   thisPreset.questionList[i].questionIndex,
                                                                   thisPreset.noteList[j]);
                if (isCorrectNote == true)
                {
                    isInCorrectList = true;
                }
            }

            if (isInCorrectList == false)
            {
                theseAreBad.Add(i);
            }
        }

        // if we cut out all the positions, show the empty list warning
        if (theseAreBad.Count >= thisPreset.questionList.Count)
        {
            Debug.Log("no final positions after note filter");
            showEmptyListWarning = true;
            emptyListWarningTime = Time.time;
            emptyListWarning.SetActive(true);
            return;
        }

        // An empty entry falls back to the same default name the keyboard offered, numbered one
        // past the current preset count.
        thisPreset.name = keyboard.text;
        if (thisPreset.name == string.Empty)
        {
            thisPreset.name = "Custom Quiz " + (quizPresets.Count + 1);
        }

        quizPresets.Add(thisPreset);
        quizState = 1;
        setupParent.SetActive(false);

        SaveQuizPresets();
        // New presets go at the end of the list, so the next preset-window refresh scrolls to the
        // bottom to show it.
        setPresetScrollPos = 1;
    }


    /// <summary>
    /// Leaves custom setup without saving; state 1 redraws the preset window.
    /// </summary>
    public void ReturnToPresetWindow()
    {
        setupParent.SetActive(false);
        quizState = 1;
    }

    /// <summary>
    /// Acts as a select-all/clear-all switch for the string toggles.
    /// </summary>
    public void ToggleAllStrings()
    {
        // first count how many strings are checked
        int numberChecked = 0;
        for (int i = 0; i < stringChoices.Length; i++)
        {
            Toggle thisToggle = stringChoices[i].GetComponent<Toggle>();
            if (thisToggle.isOn == true)
            {
                numberChecked++;
            }
        }

        // if less than 6, all the strings
        if (numberChecked < 6)
        {
            // Fewer than 6 checked selects every string; all 6 checked clears them. The test uses
            // the fixed count 6, not stringChoices.Length.
            for (int i = 0; i < stringChoices.Length; i++)
            {
                Toggle thisToggle = stringChoices[i].GetComponent<Toggle>();
                thisToggle.isOn = true;
            }
        }
        // otherwise they're all there so uncheck
        else
        {
            for (int i = 0; i < stringChoices.Length; i++)
            {
                Toggle thisToggle = stringChoices[i].GetComponent<Toggle>();
                thisToggle.isOn = false;
            }
        }
    }

    /// <summary>
    /// Same switch for frets, with 25 as the "all checked" count.
    /// </summary>
    public void ToggleAllFrets()
    {
        // first count how many frets are checked
        int numberChecked = 0;
        for (int i = 0; i < fretChoices.Length; i++)
        {
            Toggle thisToggle = fretChoices[i].GetComponent<Toggle>();
            if (thisToggle.isOn == true)
            {
                numberChecked++;
            }
        }

        // if less than 25, all the frets
        if (numberChecked < 25)
        {
            for (int i = 0; i < fretChoices.Length; i++)
            {
                Toggle thisToggle = fretChoices[i].GetComponent<Toggle>();
                thisToggle.isOn = true;
            }
        }
        // otherwise they're all there so uncheck
        else
        {
            for (int i = 0; i < fretChoices.Length; i++)
            {
                Toggle thisToggle = fretChoices[i].GetComponent<Toggle>();
                thisToggle.isOn = false;
            }
        }
    }

    /// <summary>
    /// Same switch for notes, with 12 as the "all checked" count.
    /// </summary>
    public void ToggleAllNotes()
    {
        // first count how many notes are checked
        int numberChecked = 0;
        for (int i = 0; i < noteChoices.Length; i++)
        {
            Toggle thisToggle = noteChoices[i].GetComponent<Toggle>();
            if (thisToggle.isOn == true)
            {
                numberChecked++;
            }
        }

        // if less than 12, all the notes
        if (numberChecked < 12)
        {
            for (int i = 0; i < noteChoices.Length; i++)
            {
                Toggle thisToggle = noteChoices[i].GetComponent<Toggle>();
                thisToggle.isOn = true;
            }
        }
        // otherwise they're all there so uncheck
        else
        {
            for (int i = 0; i < noteChoices.Length; i++)
            {
                Toggle thisToggle = noteChoices[i].GetComponent<Toggle>();
                thisToggle.isOn = false;
            }
        }
    }


    /// <summary>
    /// Swaps the setup screen and the scale filter window, so only one of them is visible at a
    /// time.
    /// </summary>
    public void OpenScaleFilterWindow(bool shouldOpen)
    {
        if (shouldOpen == true)
        {
            setupParent.SetActive(false);
            scaleFilterWindow.SetActive(true);
        }
        if (shouldOpen == false)
        {
            setupParent.SetActive(true);
            scaleFilterWindow.SetActive(false);
        }
    }

    /// <summary>
    /// Replaces the note selection with the notes of the checked scale and key and labels the
    /// filter button with the key and scale names.
    /// </summary>
    public void ApplyScaleFilter()
    {
        // get the number of the chosen scale
        int thisScale = 99;
        
        for (int i = 0; i < scaleToggles.Length; i++)
        {
            Toggle thisToggle = scaleToggles[i].GetComponent<Toggle>();
            if (thisToggle.isOn == true)
            {
                // Every toggle is checked without breaking, so if more than one is on, the last
                // checked index wins.
                thisScale = i;
            }
        }

        // get the number of the chosen key
        int thisKey = 99;
        
        for (int i = 0; i < keyToggles.Length; i++)
        {
            Toggle thisToggle = keyToggles[i].GetComponent<Toggle>();
            if (thisToggle.isOn == true)
            {
                thisKey = i;
            }
        }

        // now go back to the background
        setupParent.SetActive(true);

        // set all the note choices to false
        for (int i = 0; i < noteChoices.Length; i++)
        {
            Toggle thisToggle = noteChoices[i].GetComponent<Toggle>();
            thisToggle.isOn = false;
        }

        // set all the notes in this key + scale to true
        for (int i = 0; i < scaleList[thisScale].keyList[thisKey].notes.Count; i++)
        {
            // Each stored note is an index into noteChoices, so a note in the key's list turns on
            // that note's toggle.
            Toggle thisToggle = noteChoices[scaleList[thisScale].keyList[thisKey].notes[i]].GetComponent<Toggle>();
            thisToggle.isOn = true;
        }

        
        // set new button label
        Text label = scaleFilterButton.GetComponentInChildren<Text>();
        // For example, a key named "G" in a scale named "Major" labels the button "G Major".
        label.text = scaleList[thisScale].keyList[thisKey].name + " " + scaleList[thisScale].name;

        // back to the quiz canvas
        scaleFilterWindow.SetActive(false);
    }

    /// <summary>
    /// Returns the filter button to its default label; it does not change the note toggles.
    /// </summary>
    public void ResetScaleFilterButton()
    {
        Text label = scaleFilterButton.GetComponentInChildren<Text>();
        label.text = "Filter by Scale";
    }

    /// <summary>
    /// Appends to stringsList, so it relies on NewQuiz having just made it empty. It fills the
    /// chosen strings and frets and counts them, but does not change quizState.
    /// </summary>
    public void BeginQuiz()
    {
        // first make the chosen strings array
        for (int i = 0; i < stringChoices.Length; i++)
        {
            Toggle thisToggle = stringChoices[i].GetComponent<Toggle>();
            if (thisToggle.isOn == true)
            {
                stringsList.Add(new String(i));
            }
        }

        // make sure not empty
        if (stringsList.Count == 0)
        {
            Debug.Log("no strings chosen");
            return;
        }

        // now do the same for chosen frets
        totalQuestions = 0;
        for (int i = 0; i < stringsList.Count; i++)
        {
            for (int j = 0; j < fretChoices.Length; j++)
            {
                Toggle thisToggle = fretChoices[j].GetComponent<Toggle>();
                if (thisToggle.isOn == true)
                {
                    stringsList[i].questions.Add(new Question(j));
                    totalQuestions++;
                }
            }
        }

        // debug times
        if (totalQuestions == 0)
        {
            Debug.Log("no frets chosen");
        }
    }


    /// <summary>
    /// A note's choice button stays visible only if some position in questionList has that note.
    /// For example, a quiz with only open-string positions leaves just those strings' notes as
    /// choices.
    /// </summary>
    public void FilterChoiceButtons()
    {
        for (int i = 0; i < fretboardScript.chromaticScale.Length; i++)
        {
            bool isPossibleAnswer = false;
            for (int j = 0; j < questionList.Count; j++)
            {
                bool isCorrectNote = fretboardScript.CheckForMatch(questionList[j].stringIndex,
                                                                   questionList[j].questionIndex,
                                                                   i);
                if (isCorrectNote == true)
                {
                    isPossibleAnswer = true;
                }
            }

            if (isPossibleAnswer == true)
            {
                fretboardScript.choiceButtons[i].SetActive(true);
            }
            else
            {
                fretboardScript.choiceButtons[i].SetActive(false);
            }
        }
    }

    /// <summary>
    /// Hides whichever title variant is in use, the same one state 10 shows.
    /// </summary>
    public void HideQuizTitle()
    {
        if (fretboardScript.leftyFlip == true)
        {
            quizTitleLefty.SetActive(false);
        }
        else
        {
            quizTitle.SetActive(false);
        }
    }


    /// <summary>
    /// Closes the quiz from the preset or setup screens and restores the free-view fretboard and
    /// main buttons. quizDone is set so CheckAnswer ignores later input.
    /// </summary>
    public void CancelQuiz()
    {
        quizDone = true;
        quizState = 0;
        fretboardScript.allowScroll = false;
        presetWindow.SetActive(false);
        setupParent.SetActive(false);
        fretboardScript.ShowAllButtons();
        fretboardScript.ShowChoiceButtons();
        fretboardScript.freeView = true;
        mainScript.ShowMainButtons(true);
    }

    /// <summary>
    /// Shrinks the total to the questions already answered, so the summary and stats count only
    /// those; for example, stopping after 7 of 25 reports results out of 7.
    /// </summary>
    public void FinishQuizEarly()
    {
        totalQuestions = currentQuestion;
        fretboardScript.allowScroll = false;
        quizDone = true;
        quizState = 20;
    }

    /// <summary>
    /// Handles a note choice in note mode. It records the time and result on the current question,
    /// shows the chosen note, reveals the right position, advances currentQuestion and waits for a
    /// tap in state 12.
    /// </summary>
    public void CheckAnswer(int thisNote)
    {
        // return if quiz is done
        if (quizDone == true)
        {
            return;
        }

        // Answers are ignored unless the fretboard's tuneState is 0.
        if (fretboardScript.tuneState != 0)
        {
            return;
        }

        // Ignores taps while no quiz runs and during the short delay between questions, so one
        // answer can't be counted twice.
        if (quizState == 0 || quizState == 8 || quizState == 9)
        {
            return;
        }

        // Stores the raw time; the value rounded below is only for display.
        float questionEndTime = Time.time - questionStartTime;
        questionList[currentQuestion].answerTime = questionEndTime;

        // update time
        Text timerText = timerObject.GetComponent<Text>();
        float round = Mathf.Pow(10.0f, 2.0f);
        questionEndTime = Mathf.Round(questionEndTime * round) / round;
        string output = string.Empty + questionEndTime;
        if (output.LastIndexOf(".") == -1)
        {
            output += ".00";
        }
        if ((output.Length - output.LastIndexOf(".")) == 2)
        {
            output += "0";
        }
        
        timerText.text = output;
        

        // The time is written to the timer text just above, and the timer objects are then turned
        // off while the answer is shown.
        if (showTimer == true)
        {
            timerObject.SetActive(false);
            timerSObject.SetActive(false);
        }

        // find and set answer
        bool isCorrectNote = fretboardScript.CheckForMatch(questionList[currentQuestion].stringIndex,
                                                     questionList[currentQuestion].questionIndex,
                                                     thisNote);
        // Correct answers replay the question's note; wrong ones play the wrong-note sound.
        if (isCorrectNote == true)
        {
            correct.SetActive(true);
            audioScript.PlayNote();
            questionList[currentQuestion].answered = 1;
        }
        else
        {
            incorrect.SetActive(true);
            audioScript.PlayWrongNote();
            questionList[currentQuestion].answered = 2;
        }


        // set information on big note button
        Text label = bigNote.GetComponentInChildren<Text>();
        // The big note now shows the note the player picked, in sharps or flats to match the
        // fretboard and in that note's color, not the correct note.
        if (fretboardScript.showSharps == true)
        {
            label.text = fretboardScript.chromaticScale[thisNote].nameSharp;
        }
        else
        {
            label.text = fretboardScript.chromaticScale[thisNote].nameFlat;
        }

        // set the color
        Button btn = bigNote.GetComponent<Button>();
        ColorBlock colorBlock = btn.colors;
        colorBlock.disabledColor = fretboardScript.chromaticScale[thisNote].noteColor;
        btn.colors = colorBlock;
        


        // show the correct answer
        fretboardScript.ShowAnswer(questionList[currentQuestion].stringIndex,
                                   questionList[currentQuestion].questionIndex);

        // After the last question currentQuestion equals totalQuestions; quizDone then sends the
        // next tap to the summary instead of another question.
        currentQuestion++;
        if (currentQuestion >= totalQuestions)
        {
            quizDone = true;
        }

        Text ptxt = promptText.GetComponent<Text>();
        ptxt.text = "Tap to continue";


        // State 12 waits for a tap or click before moving on.
        quizState = 12;
    }

    /// <summary>
    /// Handles a fretboard tap in position mode; the caller decides whether it matched and passes
    /// the result in isMatch. It has no state guards of its own, unlike CheckAnswer.
    /// </summary>
    public void CheckPosition(int thisString, int thisFret, bool isMatch)
    {
        // One entry per call, so the new entry sits at index currentQuestion as long as each
        // answer adds exactly one entry after the clear in state 6.
        chosenPositionList.Add(new RandomQuestion(thisString, thisFret));

        float questionEndTime = Time.time - questionStartTime;
        // Stores the raw time; only the displayed copy is rounded.
        chosenPositionList[currentQuestion].answerTime = questionEndTime;

        // update time
        Text timerText = timerObject.GetComponent<Text>();

        float round = Mathf.Pow(10.0f, 2.0f);
        questionEndTime = Mathf.Round(questionEndTime * round) / round;
        string output = string.Empty + questionEndTime;
        if (output.LastIndexOf(".") == -1)
        {
            output += ".00";
        }
        if ((output.Length - output.LastIndexOf(".")) == 2)
        {
            output += "0";
        }
        timerText.text = output;

        if (showTimer == true)
        {
            timerObject.SetActive(false);
            timerSObject.SetActive(false);
        }

        // find and set answer
        if (isMatch == true)
        {
            // A correct tap plays no sound here; a wrong tap plays the wrong-note sound. The
            // entry's answered code is used by state 10 to stop offering positions already found.
            correct.SetActive(true);
            chosenPositionList[currentQuestion].answered = 1;
        }
        else
        {
            incorrect.SetActive(true);
            audioScript.PlayWrongNote();
            chosenPositionList[currentQuestion].answered = 2;
        }
        
        // Advances the same way as CheckAnswer, so the quiz ends after totalQuestions taps.
        currentQuestion++;
        if (currentQuestion >= totalQuestions)
        {
            quizDone = true;
        }

        Text ptxt = promptText.GetComponent<Text>();
        ptxt.text = "Tap to continue";

        quizState = 12;
    }
    /// <summary>
    /// Reveals the answer marker at every quiz position. Where the fretboard's position check fails
    /// for a position, that position's fret button is deactivated.
    /// </summary>
    public void PromptCorrectPositionAnswers()
    {
        for (int i = 0; i < questionList.Count; i++)
        {
            fretboardScript.ShowAnswer(questionList[i].stringIndex, questionList[i].questionIndex);
            bool isCorrectNote = fretboardScript.CheckForPositionMatch(questionList[i].stringIndex, questionList[i].questionIndex);
            if (isCorrectNote == false)
            {
                fretboardScript.stringButtonsCurrent[questionList[i].stringIndex].fretButtons[questionList[i].questionIndex].SetActive(false);
            }
        }
    }


    /// <summary>
    /// Reports results to StatsManager: one position update per answered question, then one total.
    /// Counting stops at the first unanswered question, so numberDone is the length of the answered
    /// run from the start.
    /// </summary>
    public void SaveToStats()
    {
        int numberDone = 0;
        int numberCorrect = 0;
        float totalTime = 0.0f;
        float bestTime = 99.9f;

        for (int i = 0; i < totalQuestions; i++)
        {
            // An unanswered item ends the loop, so after FinishQuizEarly the count stops at the
            // answered ones even if later items exist.
            if (typeNote == true && questionList[i].answered == 0)
            {
                Debug.Log("question not answered: " + i);
                break;
            }
            if (typePosition == true && chosenPositionList[i].answered == 0)
            {
                Debug.Log("position not answered: " + i);
                break;
            }
            numberDone++;
            // Marks a correct answer so the right stats call is made below; the two mode branches
            // each set and read it.
            bool incremented = false;
            if (typeNote == true)
            {
                if (questionList[i].answered == 1)
                {
                    numberCorrect++;
                    incremented = true;

                    if (questionList[i].answerTime < bestTime)
                    {
                        bestTime = questionList[i].answerTime;
                    }
                }

                totalTime += questionList[i].answerTime;

                if (incremented == true)
                {
                    // A correct answer passes 1, 1 and the answer time twice. A wrong one passes
                    // 1, 0, the answer time and 101.
                    statsScript.UpdatePositionStats(questionList[i].stringIndex, questionList[i].questionIndex,
                                                     1, 1, questionList[i].answerTime, questionList[i].answerTime);
                }
                else
                {
                    statsScript.UpdatePositionStats(questionList[i].stringIndex, questionList[i].questionIndex,
                                                     1, 0, questionList[i].answerTime, 101);
                }
            }


            if (typePosition == true)
            {
                if (chosenPositionList[i].answered == 1)
                {
                    numberCorrect++;
                    incremented = true;

                    if (chosenPositionList[i].answerTime < bestTime)
                    {
                        bestTime = chosenPositionList[i].answerTime;
                    }
                }

                totalTime += chosenPositionList[i].answerTime;

                if (incremented == true)
                {
                    statsScript.UpdatePositionStats(chosenPositionList[i].stringIndex, chosenPositionList[i].questionIndex,
                                                     1, 1, chosenPositionList[i].answerTime, chosenPositionList[i].answerTime);
                }
                else
                {
                    statsScript.UpdatePositionStats(chosenPositionList[i].stringIndex, chosenPositionList[i].questionIndex,
                                                     1, 0, chosenPositionList[i].answerTime, 101);
                }
            }


        }

        // bestTime stays 99.9 when no counted answer was correct; the value is passed on
        // unchanged.
        statsScript.UpdateTotalStats(numberDone, numberCorrect, totalTime, bestTime);
    }

    /// <summary>
    /// The next Update hides the summary and restores the free-view fretboard and main buttons.
    /// </summary>
    public void CloseSummaryReset()
    {
        quizState = 22;
    }

    /// <summary>
    /// The next Update hides only the summary.
    /// </summary>
    public void CloseSummary()
    {
        quizState = 23;
    }

    /// <summary>
    /// Each preset is serialized with BinaryFormatter into its own MemoryStream, and the buffer is
    /// Base64-encoded under the key "QuizPreset" plus its index. The nested preset classes carry
    /// [Serializable] so the formatter can write them.
    /// </summary>
    public void SaveQuizPresets()
    {
        BinaryFormatter bf = new BinaryFormatter();
        MemoryStream file = new MemoryStream();

        // Keys from earlier saves with an index at or above the new count are left in PlayerPrefs,
        // but loading reads only up to the saved count, so they are ignored.
        int thisCount = quizPresets.Count;
        for (int i = 0; i < thisCount; i++)
        {
            // serialize the data to memory stream
            bf.Serialize(file, quizPresets[i]);

            // get the byte array containing the serialized data, convert it to base64 and store it
            // in playerprefs with the given data name
            PlayerPrefs.SetString("QuizPreset" + i, Convert.ToBase64String(file.GetBuffer()));

            // reset the memory stream
            file = new MemoryStream();
        }

        // save the count of preset list
        PlayerPrefs.SetInt("QuizPresetListCount", quizPresets.Count);

        // Writes PlayerPrefs out at once rather than waiting for the application to quit.
        PlayerPrefs.Save();
    }
    /// <summary>
    /// Replaces the preset list with the saved entries 0 to count-1. Entries with an empty or
    /// missing string are skipped, so the loaded list can be shorter than count.
    /// </summary>
    public void LoadQuizPresets()
    {
        // get the count in playerprefs
        int count = PlayerPrefs.GetInt("QuizPresetListCount", 0);

        // nothing? then return
        if (count == 0)
        {
            // A count of 0 leaves the current list untouched instead of clearing it.
            return;
        }

        // clear the current preset list - (because this is only called from Start - we want to load it all)
        quizPresets.Clear();

        // do the deserialize stuff on each item in list
        for (int i = 0; i < count; i++)
        {
            // get the byte string that was stored in playerprefs
            string data = PlayerPrefs.GetString("QuizPreset" + i);

            // if playerprefs returned a valid string, we can load
            if (string.IsNullOrEmpty(data) == false)
            {
                // Create a memory stream and write the decoded byte array data data to it
                BinaryFormatter bf = new BinaryFormatter();
                // Reverses SaveQuizPresets: Base64 back to bytes, then deserialized and cast to
                // QuizPreset.
                MemoryStream file = new MemoryStream(Convert.FromBase64String(data));

                // Set the data to the deserialized version of the string
                quizPresets.Add(bf.Deserialize(file) as QuizPreset);
            }
        }
    }

    /// <summary>
    /// Same result as LoadQuizPresets, but every saved entry is deserialized before the current
    /// list is cleared. Start uses it when fewer presets are saved than the component holds.
    /// </summary>
    public void LoadQuizPresetsSpecial()
    {
        // get the count in playerprefs
        int count = PlayerPrefs.GetInt("QuizPresetListCount", 0);

        if (count == 0)
        {
            return;
        }

        // temp preset list. load the values from playerprefs
        List<QuizPreset> tempPresetList = new List<QuizPreset>();
        for (int i = 0; i < count; i++)
        {
            // get the byte string that was stored in playerprefs
            string data = PlayerPrefs.GetString("QuizPreset" + i);

            // if playerprefs returned a valid string, we can load
            if (string.IsNullOrEmpty(data) == false)
            {
                // Create a memory stream and write the decoded byte array data data to it
                BinaryFormatter bf = new BinaryFormatter();
                MemoryStream file = new MemoryStream(Convert.FromBase64String(data));

                // Add the data to the temo preset list
                tempPresetList.Add(bf.Deserialize(file) as QuizPreset);
            }
        }

        // the saved presets replace the active preset list, so the user's deletions and custom presets stay
        quizPresets.Clear();
        // After this the list holds only the saved presets, in saved order; presets that existed
        // only on the component are dropped.
        quizPresets.AddRange(tempPresetList);
    }
}

using UnityEngine;
using UnityEngine.UI;

public class AudioManager : MonoBehaviour {

    private FretboardController fretboardScript;    
    public int soundOn;
    public GameObject soundToggle;

    public AudioClip[] openNotes;
    public int openIndex;
    public float[] fretMods;
    public int fretIndex;
    public AudioClip[] missedNotes;
    private int playState =0;

	// Use this for initialization
	void Start () {
        fretboardScript = GameObject.FindWithTag("Fretboard").GetComponent<FretboardController>();
        soundOn = PlayerPrefs.GetInt("SoundOn", 1);
	}
	
	// Update is called once per frame
    void Update()
    {
        // Play runs one frame after the clip and pitch are set, since state 1 only assigns them
        // and moves to 2.
        if (playState == 1)
        {
            audio.clip = openNotes[openIndex];
            // fretMods is indexed by the fret, so it needs an entry for every fret a button can
            // send.
            audio.pitch = fretMods[fretIndex];
            playState = 2;
        }
        else if (playState == 2)
        {
            // Sound off still clears playState, so a muted note is dropped rather than played
            // later.
            if (soundOn == 1)
            {
                audio.Play();
            }
            playState = 0;
        }
    }

    public void ToggleSound()
    {
        if (soundOn == 0)
        {
            soundOn = 1;
        }
        else
        {
            soundOn = 0;
        }
        PlayerPrefs.SetInt("SoundOn", soundOn);
    }

    public void UpdateSoundOn()
    {
        Toggle thisToggle = soundToggle.GetComponent<Toggle>();
        if (thisToggle.isOn)
        {
            soundOn = 1;
        }
        else
        {
            soundOn = 0;
        }
        PlayerPrefs.SetInt("SoundOn", soundOn);
    }

    public void UpdateSoundToggle()
    {
        Toggle thisToggle = soundToggle.GetComponent<Toggle>();
        if (soundOn == 1)
        {
            thisToggle.isOn = true;
        }
        else
        {
            thisToggle.isOn = false;
        }
        // Setting isOn and then reading it back also writes the value to PlayerPrefs.
        UpdateSoundOn();
    }

    public void SetString(int thisString){
        openIndex = thisString;
    }

    public void SetFret(int thisFret){
        fretIndex = thisFret;
    }

    public void PlayNote(){ //called directly from the teach level only
        playState = 1;
        fretboardScript.NotePlayed(openIndex, fretIndex);
    }

    public void PlayNote(int thisString, int thisFret)
    {  //called from the button directly on whatever level you're on
        SetString(thisString);
		SetFret (thisFret);
        //force set the string & fret to whatever is on the actual button pressed for this event
        playState=1;  //first step in playing
    }

    public void PlayWrongNote(){
		// Range with int bounds excludes the upper bound, so every index stays within missedNotes.
		int randomNote = Random.Range (0, missedNotes.Length);
		audio.clip = missedNotes[randomNote];
		// Going straight to state 2 keeps the miss clip from being replaced by the open-note clip.
		playState=2; //skip step 1 and play
    }

    public void PlayVocalNote(){ 
        //call only from free play mode, to trigger vocalizing a note at lower pitch
        audio.pitch = 1.0f;
        playState=2; //skip step 1 and play
    }

}

/*
 * Drives the app's top-level screen flow: a startup screen that the first touch (or a mouse click
 * in the Windows editor) dismisses, then the menu, options, tuning, overall-stats, upgrade and
 * rate-it panels. Start finds the fretboard, stats and audio components by tag, so objects with
 * those tags must exist in the scene. The panel methods share the open flags, the state field and
 * shouldQuitAfterDone, and they push visibility and freeView changes into the fretboard
 * controller. Escape needs two presses within backToQuitDelay seconds to quit, and a user who has
 * not rated sees the rate-it window first.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;


public class MainController : MonoBehaviour {
	
	public bool isFreeVersion;
	private FretboardController fretboardScript;
	private StatsManager statsScript;
	private AudioManager audioScript;
	
	public AudioClip[] startupClips;
	/// <summary>
	/// Set on the first Update even when sound is off, so turning sound on later never plays a
	/// startup clip.
	/// </summary>
	private bool playedStartupClip;
	
	/// <summary>
	/// Update only tells 0 apart from larger values, and any positive value enables the Escape
	/// handling.
	/// </summary>
	public int state;//0 = startup, 1 = basicChoices
	
	public GameObject menuButton;
	public GameObject optionsButton;
	public GameObject startupParent;
	
	public GameObject menuParent;
	public bool menuOpen;
	public GameObject optionsParent;
	public bool optionsOpen;
	
	public GameObject tuningWindow;
	public bool tuningWindowOpen;
	public GameObject overallStatsWindow;
	public bool overallStatsOpen;
	
	public GameObject upgradeButton;
	public GameObject upgradeWindow;
	
	private float backToQuitTime;
	public float backToQuitDelay;
	/// <summary>
	/// Counts Escape presses in the current window; backToQuitTime holds the time of the first
	/// press.
	/// </summary>
	private int backToQuitCount;
	public GameObject backToQuitMessage;
	public GameObject rateItWindow;
	/// <summary>
	/// When set, closing the rate-it window quits the app.
	/// </summary>
	private bool shouldQuitAfterDone;

	void Start () {
		fretboardScript = GameObject.FindWithTag("Fretboard").GetComponent<FretboardController>();
		statsScript = GameObject.FindWithTag("StatsManager").GetComponent<StatsManager>();
		audioScript = GameObject.FindWithTag("AudioManager").GetComponent<AudioManager>();
		startupParent.SetActive(true);
		menuOpen = false;
		optionsOpen = false;
		// Leaves the upgrade button hidden, because startupParent was just activated.
		ShowMainButtons(true);
	}
	
	void Update () {
		
		if(!playedStartupClip)
		{
			if(audioScript.soundOn == 1)
			{
				int randomStartup = Random.Range(0, startupClips.Length);
				if(randomStartup >= startupClips.Length){
					randomStartup = startupClips.Length-1;
				}
				audio.clip = startupClips[randomStartup];
				audio.Play();
			}
			playedStartupClip = true;
		}
		
		//startup loop, during logos
		if(state == 0)
		{
			// The touch path and the editor-only mouse path do the same three steps, so desktop
			// testing can also leave the startup screen.
			if(Input.touchCount > 0)
			{
				if(Input.touches[0].phase == TouchPhase.Began)
				{
					startupParent.SetActive(false);
					upgradeButton.SetActive(true);
					state = 1;
				}
			}
			
			if(Application.platform == RuntimePlatform.WindowsEditor)
			{
				if(Input.GetMouseButtonDown(0))
				{
					startupParent.SetActive(false);
					upgradeButton.SetActive(true);
					state = 1;
				}
			}
		}

		if(state > 0)
		{
			if(backToQuitCount < 1)
			{
				// The first press only arms the quit window and shows the message.
				if(Input.GetKeyDown(KeyCode.Escape))
				{
					backToQuitTime = Time.time;
					backToQuitMessage.SetActive(true);
					backToQuitCount += 1;
				}
			}
			else
			{
				if(Input.GetKeyDown(KeyCode.Escape))
				{
					// A second press inside the window quits at once for a user who has rated;
					// otherwise quitting waits for the rate-it window.
					if(PlayerPrefs.GetInt("hasRated", 0) == 0)
					{
						OpenRateItWindow(true);
						shouldQuitAfterDone = true;
					}
					else
						Application.Quit();
				}
				
				// Example: with a delay of 2 and a first press at 10.0, the message hides and the
				// count resets on the first frame at or after 12.0.
				if(Time.time >= backToQuitTime + backToQuitDelay)
				{
					backToQuitMessage.SetActive(false);
					backToQuitCount = 0;
				}
			}

		}
	}
	
	
	public void ResetPlayerPrefs()
	{
		// Only stores the ResetAll flag and reloads scene index 1; acting on the flag is left to
		// code that runs after the load.
		PlayerPrefs.SetInt("ResetAll",1);
		Application.LoadLevel(1);
	}
	public void ResetScene()
	{
		Application.LoadLevel(1);
	}
	
	
	
	/// <summary>
	/// Must be started as a coroutine, and reloads scene index 1 after the given seconds.
	/// </summary>
	public IEnumerator CustomWait(float thisSeconds){
		yield return new WaitForSeconds(thisSeconds);
		Application.LoadLevel(1);
	}
	
	/// <summary>
	/// True toggles the menu; false closes it without touching the upgrade button or the fretboard.
	/// </summary>
	public void OpenMenu(bool shouldOpen){
		if(shouldOpen)
		{
			if(menuOpen)//if it's already open, close it
			{
				menuOpen = false;
				menuParent.SetActive(false);

				// The upgrade button returns only while position stats are not showing.
				if(statsScript.positionStatsOn == false)
					upgradeButton.SetActive(true);

				fretboardScript.ActivateFreeview();
			}
			else
			{
				menuParent.SetActive(true);
				optionsParent.SetActive(false);
				upgradeButton.SetActive(false);
				menuOpen = true;
				optionsOpen = false;
				fretboardScript.freeView = false;
				fretboardScript.HideChoiceButtons();
			}
		}
		else
		{
			menuOpen = false;
			menuParent.SetActive(false);
		}
	}
	/// <summary>
	/// Unlike the menu, closing options by either path always shows the upgrade button.
	/// </summary>
	public void OpenOptions(bool shouldOpen){
		if(shouldOpen)
		{
			if(optionsOpen)//if it's already open, close it
			{
				optionsOpen = false;
				optionsParent.SetActive(false);
				upgradeButton.SetActive(true);
				fretboardScript.ActivateFreeview();
			}
			else
			{
				optionsParent.SetActive(true);
				menuParent.SetActive(false);
				optionsOpen = true;
				menuOpen = false;
				upgradeButton.SetActive(false);
				fretboardScript.SetHandednessButton();
				fretboardScript.UpdateFretMarkerToggle();
				fretboardScript.SetScrollMultSlider();
				audioScript.UpdateSoundToggle();
				fretboardScript.freeView = false;
				fretboardScript.HideChoiceButtons();
			}
		}
		else
		{
			optionsOpen = false;
			optionsParent.SetActive(false);
			upgradeButton.SetActive(true);
		}
	}
	/// <summary>
	/// While open, all main buttons are hidden and fretboard freeView is off, and both closing
	/// paths restore them.
	/// </summary>
	public void OpenTuningWindow(bool shouldOpen){
		if(shouldOpen)
		{
			if(tuningWindowOpen)//if it's already open, close it
			{
				tuningWindow.SetActive(false);
				ShowMainButtons(true);
				tuningWindowOpen = false;
				fretboardScript.tuningWindowOpen = false;
				fretboardScript.freeView = true;
			}
			else
			{
				tuningWindow.SetActive(true);
				optionsParent.SetActive(false);
				tuningWindowOpen = true;
				optionsOpen = false;
				ShowMainButtons(false);
				fretboardScript.tuningWindowOpen = true;
				fretboardScript.UpdateTuningPresetDisplay();
				fretboardScript.freeView = false;
			}
		}
		else
		{
			tuningWindow.SetActive(false);
			tuningWindowOpen = false;
			ShowMainButtons(true);
			fretboardScript.tuningWindowOpen = false;
			fretboardScript.freeView = true;
		}
	}
	public void OpenOverallStatsWindow(bool shouldOpen){
		if(shouldOpen)
		{
			overallStatsOpen = true;
			overallStatsWindow.SetActive(true);
			menuOpen = false;
			// Refreshes the stats content before the window becomes visible.
			statsScript.UpdateOverallStatsWindow();
			ShowMainButtons(false);
		}
		else
		{
			overallStatsOpen = false;
			overallStatsWindow.SetActive(false);
			ShowMainButtons(true);
		}
	}
	/// <summary>
	/// Does not restore the main buttons, and sets positionStatsOn, which OpenMenu checks before
	/// showing the upgrade button.
	/// </summary>
	public void HideOverallStasWindow(){
		statsScript.positionStatsOn = true;
		overallStatsOpen = false;
		overallStatsWindow.SetActive(false);
	}
	
	
	
	public void ShowMainButtons(bool shouldShow){
		if(shouldShow)
		{
			menuButton.SetActive(true);
			optionsButton.SetActive(true);

			// The upgrade button stays hidden until the startup screen is gone.
			if(startupParent.activeSelf == false)
				upgradeButton.SetActive(true);
		}
		else
		{
			menuButton.SetActive(false);
			optionsButton.SetActive(false);
			upgradeButton.SetActive(false);
		}
	}
	
	/// <summary>
	/// Applies the same rating check as the second Escape press, closing the menu first.
	/// </summary>
	public void ExitApp(){
		if(PlayerPrefs.GetInt("hasRated", 0) == 0)
		{
			OpenMenu(false);
			OpenRateItWindow(true);
			shouldQuitAfterDone = true;
		}
		else
			Application.Quit();
	}
	
	/// <summary>
	/// Closing does not bring the upgrade button back.
	/// </summary>
	public void OpenUpgradeWindow(bool shouldOpen){
		if(shouldOpen)
		{
			upgradeWindow.SetActive(true);
			upgradeButton.SetActive(false);
		}
		else{
			upgradeWindow.SetActive(false);
		}
	}
	public void GoToFreeAppPage(){
		Application.OpenURL("https://play.google.com/store/apps/details?id=com.qualaNor.FretMasterFREE");
	}
	public void GoToProAppPage(){
		Application.OpenURL("https://play.google.com/store/apps/details?id=com.qualaNor.FretMasterPRO");
	}
	
	public void OpenRateItWindow(bool shouldOpen){
		if(shouldOpen)
		{
			rateItWindow.SetActive(true);
		}
		else
		{
			rateItWindow.SetActive(false);
			// Quits whenever the quit was deferred, whether or not the user chose to rate.
			if(shouldQuitAfterDone){
				Application.Quit();
			}
		}
	}
	public void GoToRateApp(){
		if(isFreeVersion)
			GoToFreeAppPage();
		else
			GoToProAppPage();

		// Marks the app as rated after opening the matching store page, so later exits quit at
		// once.
		PlayerPrefs.SetInt("hasRated", 1);
	}
	
}

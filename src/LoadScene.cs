using UnityEngine;
using System.Collections;

/// <summary>
/// Start-up screen: loads the scene after waitDuration, or two seconds after a tap, and clears
/// old-format saves first.
/// </summary>
public class LoadScene : MonoBehaviour {

	public GameObject loadingText;
	public bool loadOnStart;
	public bool hasLoaded;
	float startLoadTime;
	public float loadTriggerDelay;
	bool triggeredAnimation;
	public int sceneIndex;
	public float waitDuration = 2.0f;
	
	// Use this for initialization
	void Start () 
	{
		if(loadOnStart)
		{
			// Loading here does not stop the rest of Start, so the save clean-up still runs.
			Application.LoadLevel(sceneIndex);
		}
		
		//Debug Reset
		if(PlayerPrefs.GetInt("ResetAll", 0) == 1)
		{
			PlayerPrefs.DeleteAll();
		}
		
		
		//Updating lesson preset saves to binary
		if(PlayerPrefs.GetInt("LessonPresetClassUpdateC", 0) == 0)
		{
			int existingList = PlayerPrefs.GetInt("LessonPresetListCount", 0);
			
			if(existingList != 0)
			{
				for(int i = 0; i < existingList; i++)
				{
					PlayerPrefs.DeleteKey("LessonPreset" + i);
				}
			}
			
			PlayerPrefs.DeleteKey("LessonPresetListCount");
		}
		
		//Updating quiz preset saves to binary
		if(PlayerPrefs.GetInt("QuizPresetClassUpdateI", 0) == 0)
		{
			int existingList = PlayerPrefs.GetInt("QuizPresetListCount", 0);
			
			if(existingList != 0)
			{
				for(int i = 0; i < existingList; i++)
				{
					PlayerPrefs.DeleteKey("QuizPreset" + i);
				}
			}
			
			PlayerPrefs.DeleteKey("QuizPresetListCount");
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(loadOnStart)
		{
			return;
		}
		else
		{
			//If we haven't loaded yet, start the wait to load
			if(!hasLoaded)
			{
				hasLoaded = true;
				startLoadTime = Time.time;
				// hasLoaded keeps the timed load from being started more than once.
				StartCoroutine("WaitLoad", waitDuration);
			}
			
			//When tapped, show the loading text then load the scene
			if(Input.touchCount > 0 && Input.touches[0].phase == TouchPhase.Began)
			{
				loadingText.SetActive(true);
				// Every new tap starts another coroutine, so the scene load can be requested more
				// than once.
				StartCoroutine("WaitLoad", 2.0f);
			}
		}
		
	}
	
	public IEnumerator WaitLoad(float thisSeconds)
	{
		
		yield return new WaitForSeconds(thisSeconds);
		
		loadingText.SetActive(true);
		Application.LoadLevel(sceneIndex);
	}
}

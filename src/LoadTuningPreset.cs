/*
 * Passes a tuning preset index to the FretboardController found on the "Fretboard"-tagged object.
 */
using UnityEngine;

public class LoadTuningPreset : MonoBehaviour {

	public int tuningPresetIndex;

	FretboardController fretboardScript;

	public void Start()
	{	
		fretboardScript = GameObject.FindWithTag("Fretboard").GetComponent<FretboardController>();
	}

	/// <summary>
	/// Relies on Start having already set fretboardScript.
	/// </summary>
	public void ApplyPreset(int thisIndex) 
	{
		fretboardScript.TuneToPreset(thisIndex);
	}
}

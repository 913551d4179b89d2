using UnityEngine;

public class AdjustFretMarkersForScreenRatio : MonoBehaviour {

	// Use this for initialization
	void Start () {
        
        // Multiplying by 1.0f forces float division; integer division would truncate, e.g.
        // 1920/1080 to 1 instead of about 1.78.
        float screenRatio = (Screen.width * 1.0f / (Screen.height*1.0f));

        if (screenRatio > 1.67f)
        {
            //short term fix: move the raised fret markers (on top of the fretboard) down a bit
            float ratioDiff = screenRatio - 1.67f;
            // Shift grows linearly past 1.67, e.g. ratio 1.78 gives 0.11 * 180 = about 19.8 units
            // down.
            float amountToShiftDown = ratioDiff * 180.0f;
            this.transform.position = new Vector3(this.transform.position.x, this.transform.position.y - amountToShiftDown, this.transform.position.z);
        }
	}
	
	// Update is called once per frame
	void Update () {
        
	
	}

}

/*
 * Cycles an Image through a sprite list at a fixed delay. When it is not playing, it waits
 * stoppedDelay after the last frame change, then slides right each frame until x reaches
 * exitLimitX, and destroys itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpriteAnimation : MonoBehaviour {

	public Sprite[] frames;
	public bool autoPlay;
	public float frameDelay;
	private bool isPlaying;
	private float lastFrameTime;
	private int currentFrame;
	[System.NonSerialized]
	public bool shouldStop;

	public float stoppedDelay;
	private bool exitPlay;
	public float exitSpeed;
	public float exitLimitX;

	// Use this for initialization
	void Start () {
		if (autoPlay) { isPlaying = true; lastFrameTime = Time.time; }
	}
	
	// Update is called once per frame
	void Update () {
		if (isPlaying) {
			if (Time.time >= lastFrameTime + frameDelay) {
				currentFrame += 1;
				if (currentFrame >= frames.Length) { currentFrame = 0; }
				lastFrameTime = Time.time;
				Image imageComp = gameObject.GetComponent<Image>();
				imageComp.sprite = frames[currentFrame];
				// Stopping happens only on the wrap back to frame 0, so shouldStop lets the
				// current loop finish and leaves the first sprite showing.
				if (shouldStop && currentFrame == 0) { isPlaying = false; shouldStop = false; }
			}
		} else {
			// After this, exitPlay stays true until the object is destroyed.
			if (Time.time >= lastFrameTime + stoppedDelay) { exitPlay = true; lastFrameTime = Time.time; }
		}

		if (exitPlay) {
			Vector3 newPos = new Vector3(transform.position.x + exitSpeed, transform.position.y, transform.position.z);
			transform.position = newPos;
			if (transform.position.x >= exitLimitX) { exitPlay = false; Destroy(gameObject); }
		}
	}
}

/*
 * Samples the frame rate every 0.3 s after a one-second delay and tracks the running minimum, the
 * running maximum and a periodic average. The parent object is destroyed at start when the "fps"
 * preference is 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class FPS : MonoBehaviour {

	float t = 1;

	public Text textFPS;
	public Text textMin;
	public Text textMax;
	public Text textAvg;

	float fps;
	float min = 500;
	float max;
	float avg;

	int avgCounter;

	void Start() {
		if (PlayerPrefs.GetInt("fps") == 0) {
			Destroy(transform.parent.gameObject);
		}
	}

	void Update() {
		t -= Time.deltaTime;

		if (t < 0) {
			// This is the rate of the current frame only, not a mean over the interval; min starts
			// at 500 so that the first sample replaces it.
			fps = Mathf.Floor(1 / Time.deltaTime);
			textFPS.text = "FPS: " + fps;

			if (fps < min) {
				min = fps;
				textMin.text = "MIN FPS: " + min;
			}

			if (fps > max) {
				max = fps;
				textMax.text = "MAX FPS: " + max;
			}

			t = 0.3f;

			avgCounter++;
			avg += fps;

			// The average is shown once 21 samples have accumulated, and then the sum and count
			// start again.
			if (avgCounter > 20) {
				avg = Mathf.Floor(avg / avgCounter);
				avgCounter = 0;

				textAvg.text = "AVG FPS: " + avg;
				avg = 0;
			}
		}
	}
}

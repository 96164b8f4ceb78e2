/*
 * Shows a rewarded video ad on the "wavevideo" placement; if the ad plays to the end, the scene
 * restarts with a saved wave value. An ad that is not ready, is skipped or fails only reveals the
 * error object, which Start hides first.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class ADforWaves : MonoBehaviour {
    public GameObject error;
    void Start () {
        error.SetActive(false);
    }
    public void ShowRewardedAd() {
        if (Advertisement.IsReady ("wavevideo")) {
            var options = new ShowOptions { resultCallback = HandleShowResult };
            Advertisement.Show ("wavevideo", options);
        } else {
            error.SetActive (true);
        }
    }
    void HandleShowResult(ShowResult result) {
        switch (result) {
        case ShowResult.Finished:
            Debug.Log("The ad was successfully shown.");
            Waves waves = GameObject.Find ("BotsWaves").GetComponent<Waves> ();
            // Saves waveNumber minus one under the "wave" key before reloading the current scene,
            // so a waveNumber of 5 stores 4.
            PlayerPrefs.SetInt ("wave", waves.waveNumber - 1);
            Application.LoadLevel (Application.loadedLevel);
            break;
        case ShowResult.Skipped:
            Debug.Log("The ad was skipped before reaching the end.");
            error.SetActive(true);
            break;
        case ShowResult.Failed:
            Debug.LogError("The ad failed to be shown.");
            error.SetActive(true);
            break;
        }
    }
}

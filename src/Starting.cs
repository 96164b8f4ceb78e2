/*
 * Runs a three-second start countdown, then reveals the match. Start hides the UI and camera.
 * Update ticks t down, shows its ceiling and beeps whenever the shown number changes, using text2
 * as the previous value. Once text no longer exists, the fight, UI and camera are enabled and the
 * sound is stopped each frame. At t of -2 this object removes itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class Starting : MonoBehaviour
{
    float t = 3;
    public Text text;

    int a = 4;
    public Text text2;

    public GameObject fight;
    public GameObject UI;

    public AudioClip ac;
    AudioSource audio;

    public GameObject cam;

    // disable objects except text
    void Start()
    {
        audio = GetComponent<AudioSource>();
        UI.SetActive(false);

        if (cam == null)
        {
            cam = GameObject.FindGameObjectWithTag("CameraObject");
        }

        cam.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {

        t -= Time.deltaTime;
        if (text != null)
        {
            // The ceiling keeps the display on whole numbers: t of 2.4 shows 3 and t of 1.9 shows
            // 2, so the beep plays once per second.
            text.text = Mathf.Ceil(t).ToString();
            if (text.text != text2.text)
            {
                audio.clip = ac;
                audio.Play();
            }
            text2.text = Mathf.Ceil(t).ToString();
        } // enable objects 
        else if (fight != null)
        {
            fight.SetActive(true);
            UI.SetActive(true);
            cam.SetActive(true);
            audio.Stop();
        }

        if (t <= -2) // delete this object
        {
            Destroy(gameObject);
        }
    }
}

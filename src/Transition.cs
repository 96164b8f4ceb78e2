/*
 * Screen transition: Play spawns the FX object, and half a second later Change turns t on and f
 * off. Either object may be left unset.
 */
using UnityEngine;

public class Transition : MonoBehaviour
{

    public GameObject FX, f, t;
    float time;
    
    // Update is called once per frame
    void Update()
    {
        if (time > 0)
        {
            time -= Time.deltaTime;
            if (time <= 0)
            {
                Change();
            }
        }
    }

    public void Play()
    {
        Instantiate(FX);
        // Calling Play again restarts the half-second wait.
        time = 0.5f;
    }

    public void Change()
    {
        if (t != null)
        {
            t.SetActive(true);
        }
        if (f != null)
        {
            f.SetActive(false);
        }
    }
}

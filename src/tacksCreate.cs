/*
 * Leaves track marks under a tank wheel. Every time seconds while the controller is grounded, it
 * shows its first child. On every fourth such tick it spawns dust if the tank's turn direction
 * equals this emitter's rotate. In the air the mark is hidden. The component removes itself when
 * track effects are turned off.
 */
using UnityEngine;

public class tacksCreate : MonoBehaviour
{
    public float time = 0.05f;
    public GameObject track;
    float t;
    public GameObject dust;
    public int rotate;
    int n;

    int on = 1;

    TankMove tm;
    CharacterController tmcc;

    void Start()
    {
        on = PlayerPrefs.GetInt("trackFX");
        if (on == 0)
        {
            Destroy(this);
        }
        // Expects the TankMove three parents up.
        tm = transform.parent.parent.parent.GetComponent<TankMove>();
        tmcc = tm.GetComponent<CharacterController>();
        track = transform.GetChild(0).gameObject;
    }

    // Update is called once per frame
    void Update()
    {
        t -= Time.deltaTime;
        if (t < 0 && tmcc.isGrounded)
        {
            track.SetActive(true);
            t = time;
            n++;
            
            // n counts ticks, so at the default 0.05 s the fourth tick comes 0.2 s after the last
            // dust.
            if (tm.rotate == rotate && n > 3)
            {
                n = 0;
                Instantiate(dust, transform.position, Quaternion.identity);
            }
        }

        if (!tmcc.isGrounded)
        {
            track.SetActive(false);
        }

    }
}

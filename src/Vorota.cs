/*
 * Goal trigger: when a ball-tagged collider enters, it calls FootballGoal with false for the red
 * goal and true otherwise, spawns the explosion at the ball and destroys the ball.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class Vorota : MonoBehaviour
{

    public Manager mn;

    public GameObject explosion;
    public bool itsRed;
    void OnTriggerEnter(Collider col)
    {
        if (col.transform.tag == "ball")
        {
            if (itsRed)
            {
                mn.FootballGoal(false);
            }
            else
            {
                mn.FootballGoal(true);
            }
            Instantiate(explosion, col.transform.position, Quaternion.identity);
            Destroy(col.gameObject);
        }
    }
}

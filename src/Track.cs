/*
 * Moves this object around a loop of trackline points and turns it to face each next point on
 * arrival.
 */
using UnityEngine;

public class Track : MonoBehaviour
{

    float dist = 1;
    public int index;

    public float speed;

    public Transform[] trackline;
    
    void FixedUpdate()
    {

        // The distance is measured after each move, so an arrival is handled on the next step.
        if (dist > 0.01)
        {
            transform.position = Vector3.MoveTowards(transform.position,trackline[index].position, Time.fixedDeltaTime * speed);
        }
        else
        {
            // The index wraps after Length-2: with five points it runs 0 to 3 and then returns to
            // 0.
            if (trackline.Length - 2 != index)
            {
                index++;
            }
            else
            {
                index = 0;
            }

            transform.LookAt(trackline[index]);
        }

        

        dist = Vector3.Distance(transform.position,trackline[index].position);
    }
}

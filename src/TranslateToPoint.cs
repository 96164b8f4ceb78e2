/*
 * Slides this object toward target at a tenth of speed units per second and destroys it once it is
 * within 2.5 units; with no target it stays where it is.
 */
using UnityEngine;

public class TranslateToPoint : MonoBehaviour
{

    public float speed;
    public Transform target;
    float dist;

    // Update is called once per frame
    void Update()
    {
        if(target != null)
        {
            dist = Vector3.Distance(target.position, transform.position);
            if (dist < 2.5f)
            {
                Destroy(gameObject);
            }

            // Destroy takes effect at the end of the frame, so this last move still runs.
            transform.position = Vector3.MoveTowards(transform.position, target.position, Time.deltaTime * 0.1f * speed);
        }
    }
}

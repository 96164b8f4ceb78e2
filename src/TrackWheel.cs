/*
 * Spins the wheel by -speed degrees about its local x axis on each physics step.
 */
using UnityEngine;

public class TrackWheel : MonoBehaviour
{

    public float speed;

    void FixedUpdate()
    {
        transform.Rotate(Vector3.right * -speed);
    }
}

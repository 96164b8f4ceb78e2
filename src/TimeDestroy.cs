/*
 * Removes its object after time seconds, first spawning objectAfterDestroy at the same spot if one
 * is set.
 */
using UnityEngine;

public class TimeDestroy : MonoBehaviour
{

    public float time;
    public GameObject objectAfterDestroy;

    // Update is called once per frame
    void Update()
    {
        time -= Time.deltaTime;
        if (time <= 0)
        {
            if (objectAfterDestroy != null)
            {
                Instantiate(objectAfterDestroy,transform.position, Quaternion.identity);
            }
            Destroy(gameObject);
        }
    }
}

using UnityEngine;

/// <summary>
/// Swaps between two materials every rate seconds.
/// </summary>
public class MatFresh : MonoBehaviour
{
    public Material one;
    public Material two;
    float t;
    public float rate=0.5f;
    MeshRenderer mr;
    // Start is called before the first frame update
    void Start()
    {
        mr = GetComponent<MeshRenderer>();
    }

    // Update is called once per frame
    void Update()
    {
        t += Time.deltaTime;
        if (t>rate)
        {
            // Leftover time is dropped rather than carried over, so each swap comes slightly later
            // than rate, by under one frame.
            t = 0;
            if (showingOne)
            {
                showingOne = false;
                mr.material = two;
            }
            else
            {
                showingOne = true;
                mr.material = one;
            }
        }
               
    }

    bool showingOne;
}

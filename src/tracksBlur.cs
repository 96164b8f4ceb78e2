using UnityEngine;

public class tracksBlur : MonoBehaviour
{

    SpriteRenderer sr;
    float value;
    // Start is called before the first frame update
    void Start()
    {
        sr = GetComponent<SpriteRenderer>();
        value = sr.color.a;
    }

    // Update is called once per frame
    void Update()
    {
        // Alpha decays exponentially toward zero and never quite reaches it. The object is not
        // removed here.
        value = Mathf.Lerp(value, 0, Time.deltaTime);
        sr.color = new Color(sr.color.r,sr.color.g,sr.color.b, value);
    }
}

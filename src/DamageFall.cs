/*
 * Makes a text rise and fade. It moves up at a speed that shrinks with the remaining time, and its
 * alpha is time/maxT, where Set captures the starting time.
 */
using UnityEngine;
using UnityEngine.UI;

public class DamageFall : MonoBehaviour {
    public float speed = 10f,time = 1f;
    float maxT;
    Text text;
	// Use this for initialization
	void Start () {
        text = GetComponent<Text>();
	}
    public void Set()
    {
        maxT = time;
    }
    // Update is called once per frame
    void Update()
    {
        time -= Time.deltaTime;
        transform.position += transform.up * Time.deltaTime * speed * time;

        text.color = new Color(text.color.r,text.color.g,text.color.b,time/maxT);
    }
}

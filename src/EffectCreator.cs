/*
 * Spawns a random pickup and a creation effect at spawn points taken in turn from a random start.
 * The first spawn comes after 5 seconds and later ones every CreateTime. A cycle is skipped while
 * more than four "upBox" objects exist.
 */
using UnityEngine;

public class EffectCreator : MonoBehaviour {
    public float CreateTime = 10f;
    public GameObject CreateFx;
    float time;
    public GameObject[] EffectObjects;
    public Transform []SpawnPoints;
    int n;

	void Start () {
        time = 5;
        n = Random.Range(0,SpawnPoints.Length);
	}
	
	// Update is called once per frame
	void Update () {
        time -= Time.deltaTime;
        if(time < 0)
        {
            GameObject[] boxes = GameObject.FindGameObjectsWithTag("upBox");
            time = CreateTime;
            if (boxes.Length > 4) return;
            int index = Random.Range(0, EffectObjects.Length);
            ray();
            Instantiate(EffectObjects[index],SpawnPoints[n].position,Quaternion.identity);
            Instantiate(CreateFx,SpawnPoints[n].position,Quaternion.identity);
            n++;
            if (n == SpawnPoints.Length) n = 0;
        }
	}

    void ray()
    {
        RaycastHit hit;
        // A box found directly below the current point moves the index on by one point only; the
        // next point is not checked.
        if(Physics.Raycast(SpawnPoints[n].position,(-SpawnPoints[n].up),out hit))
        {
            if(hit.transform.tag == "upBox")
            {
                n++;
                if (n == SpawnPoints.Length) n = 0;
            }
        }
    }
}

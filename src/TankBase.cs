/*
 * Keeps one tank alive for each prefab in tanks, and respawns each slot on its own timer.
 * FixedUpdate counts a slot's timer down only while its tanksCreated entry is null, which Unity
 * also reports for a destroyed object. It then instantiates the prefab and gives it this base and
 * the base's CommandID. Reset moves the living tanks back to their spawn spots and heals them.
 * Both rely on the arrays that Start sizes.
 */
using UnityEngine;

public class TankBase : MonoBehaviour
{

    public float deathTime = 5;
    public bool child;
    public GameObject[] tanks;
    public Transform SpawnPoint;
    float[] times;
    [SerializeField]
    public GameObject[] tanksCreated;

    // Start is called before the first frame update
    void Start()
    {
        times = new float[tanks.Length];
        tanksCreated = new GameObject[tanks.Length];
        for (int i = 0; i < times.Length; i++)
        {
            // The first spawn comes about 3.1 s after start. Later respawns wait deathTime seconds
            // after a tank's slot becomes empty.
            times[i] = 3.1f;
        }
    }

    void FixedUpdate()
    {
        for (int i = 0; i < times.Length; i++)
        {
            if (tanksCreated[i] == null)
            {
                times[i] -= Time.fixedDeltaTime;
                if (times[i] < 0)
                {
                    times[i] = deathTime;
                    // Tanks stand side by side along world x, 1.3 units apart: slot 2 spawns 2.6
                    // units to the right of SpawnPoint.
                    Vector3 position = new Vector3(SpawnPoint.position.x + i*1.3f, SpawnPoint.position.y, SpawnPoint.position.z);

                    if (child)
                    {
                        // In child mode every slot spawns exactly on SpawnPoint and is parented to
                        // this base's parent.
                        tanksCreated[i] = Instantiate(tanks[i], SpawnPoint.position, SpawnPoint.rotation, transform.parent);
                    }
                    else
                    {
                        tanksCreated[i] = Instantiate(tanks[i], position, SpawnPoint.rotation);
                    }

                    // Both the spawned prefab and this base need a PlayerManager, or these lines
                    // throw.
                    tanksCreated[i].GetComponent<PlayerManager>().myBase = this.gameObject;
                    tanksCreated[i].GetComponent<PlayerManager>().CommandID = GetComponent<PlayerManager>().CommandID;
                }
            }
        }
    }

    public void Reset()
    {
        for (int i = 0; i < times.Length; i++)
        {
            if (tanksCreated[i] == null)
            {
                continue;
            }
            Vector3 position = new Vector3(SpawnPoint.position.x + i * 1.3f, SpawnPoint.position.y, SpawnPoint.position.z);
            tanksCreated[i].transform.position = position;
            tanksCreated[i].transform.rotation = SpawnPoint.rotation;
            // Negative damage heals. TankHealth clamps at maxHealth, so this restores up to 100
            // points.
            tanksCreated[i].GetComponent<TankHealth>().takeDamage(-100);
        }
    }

}

/*
 * Moves a camera rig to frame all tanks, or to follow one tank when autoRotate is set. FixedUpdate
 * refreshes the tank list by tag every half second, with the first refresh after about one second.
 * In framing mode the rig eases toward the tanks' average position, averaged again with the ball
 * in football mode, and raises the child camera as the tanks spread apart.
 */
using UnityEngine;

public class CameraMove : MonoBehaviour {
    public bool football,autoRotate;

    private mobileInput mi;
    [HideInInspector]
    public GameObject tank;
    public float CameraMoveSpeed;
    public float maxUpPos = 20f,maxDownPos = 14f;
    public float min = 6f,max = 20f;
    float t = 1f;

    public GameObject[] tanks;
    Manager manager;
    Vector3 direction;
    float dist1,dist2;
    Transform cam;
	
	void Start () {
        manager = GameObject.FindGameObjectWithTag("GameController").GetComponent<Manager>();
        // The camera that gets raised is the first child of the rig's first child.
        cam = transform.GetChild(0).GetChild(0);
	}
    private void FixedUpdate()
    {
        t -= Time.fixedDeltaTime;
        if (t < 0)
        {
            t = 0.5f;
            tanks = GameObject.FindGameObjectsWithTag("tank");
        }
        if (tanks.Length != 0)
        {
            if (!autoRotate)
            {
                int alive = 0;
                for (int i = 0; i < tanks.Length; i++)
                {
                    if (tanks[i] != null)
                    {
                        direction += tanks[i].transform.position;
                        alive++;
                    }

                }
                // Taking the max with 1 avoids dividing by zero when every entry has been
                // destroyed.
                direction /= Mathf.Max(alive, 1);
                float maxDist = 0;
                for (int i = 0; i < tanks.Length; i++)
                {
                    
                    if (tanks[i] != null)
                        dist1 = Vector3.Distance(direction, tanks[i].transform.position);
                    if (dist1 > maxDist)
                    {
                        maxDist = dist1;
                    }
                    

                }
                dist1 = maxDist;

                if (football)
                {
                    GameObject ball = GameObject.FindGameObjectWithTag("ball");
                    if (ball != null)
                    {
                        direction += ball.transform.position;
                        direction /= 2;
                    }
                }

                transform.position = Vector3.MoveTowards(transform.position, direction, Time.fixedDeltaTime * CameraMoveSpeed);

                // Height scales with spread. With min 6, max 20, maxDownPos 14, maxUpPos 20 and a
                // spread of 7, percent is 50 and ypos is 24.
                float percent = (dist1 * 100f) / (max-min);

                float ypos = maxDownPos + (percent * maxUpPos) / 100;
                cam.position = new Vector3(cam.position.x, Mathf.Lerp(cam.position.y, ypos, Time.fixedDeltaTime*10), cam.position.z);
                // Cleared because the next step adds positions into it with +=.
                direction = Vector3.zero;
            }
            else
            {
                if (tank != null)
                {
                    transform.rotation = Quaternion.RotateTowards(transform.rotation, new Quaternion(transform.rotation.x, tank.transform.rotation.y, transform.rotation.z, tank.transform.rotation.w), Time.fixedDeltaTime * 120f);
                    transform.position = Vector3.MoveTowards(transform.position, tank.transform.position, Time.fixedDeltaTime * CameraMoveSpeed);
                }
            }
        }
    }
}

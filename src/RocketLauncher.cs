/*
 * Once SetId has given it a team, fires a homing rocket every rate seconds from 2 units above
 * itself at the closest enemy tank in range. It finds tanks by the tank tag and tells enemies
 * apart by their PlayerManager's CommandID.
 */
using UnityEngine;

[RequireComponent(typeof(PlayerManager))]
public class RocketLauncher : MonoBehaviour
{

    public GameObject bullet;
    public float rate = 3;
    public float range = 30;

    [Header("Rocket")]
    public int damage = 2;
    public float speed = 100;
    public float explosionRadius = 2;
    public float explosionForce = 1;

    // Stays null until the first owner, so an unowned launcher fires nothing.
    PlayerManager pm;
    float time;

    public void SetId(int id)
    {
        pm = GetComponent<PlayerManager>();
        pm.CommandID = id;
    }

    void Update()
    {
        if (pm == null)
        {
            return;
        }
        // time starts at 0, so the first shot comes on the first Update after SetId. The timer is
        // reset before the search, so a round with no target still waits rate seconds (3 by
        // default).
        time -= Time.deltaTime;
        if (time > 0)
        {
            return;
        }
        time = rate;

        Transform target = null;
        float minDist = range;
        foreach (GameObject tank in GameObject.FindGameObjectsWithTag("tank"))
        {
            float dist = Vector3.Distance(transform.position, tank.transform.position);
            if (dist < minDist && tank.GetComponent<PlayerManager>().CommandID != pm.CommandID)
            {
                minDist = dist;
                target = tank.transform;
            }
        }
        if (target == null)
        {
            return;
        }

        Vector3 position = transform.position + Vector3.up * 2;
        global::bullet rocket = Instantiate(bullet, position, Quaternion.LookRotation(target.position - position)).GetComponent<global::bullet>();
        rocket.autoRocket = true;
        rocket.target = target;
        rocket.Shot(damage, speed, explosionRadius, explosionForce, pm);
    }

}

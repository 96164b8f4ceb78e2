/*
 * Drives an AI tank each frame, using the nearest enemy that PlayerManager reports. Within
 * AngryDistance it first picks a steering target through SearchTheTarget, then turns toward it
 * with RotateToTarget and sets a gear on TankMove. Outside that range it idles or patrols and
 * rerolls its aggressiveness. SetDestination either spawns a navPoint object whose NavMeshAgent
 * walks to the goal, so the bot chases that moving object, or steers at the goal directly. Shot
 * fires through the Fire helper whenever the forward ray meets an enemy tank or base.
 */
using UnityEngine;

public class BotII : MonoBehaviour {
    PlayerManager pm;
    TankMove tm;
    [Space(10)]
    [Header("Helper object")]
    public Fire f;
    [Header("Artificial intelligence settings")]
    [Range(10, 80)]
    public float AngryDistance = 50;
    [Range(10, 35)]
    public float ShotDistance = 20;
    [Range(0, 100)]
    public int Aggressiveness = 25;
    [Range(5, 30)]
    public float MinimumShotingDistance = 15;
    /// <summary>
    /// Start overwrites this from the "delay" PlayerPref, which yields 0 when the key is missing.
    /// It is the Invoke delay before a non-gun shot.
    /// </summary>
    float delay = 0.5f;
    [Space(10)]
    [Header("Peace period behavior")]
    public bool PatrolEnabled;
    public Transform[] IdleNavigationPoints;
    public GameObject navPoint;
    public Transform rayPoint;
    Vector3 r;//right point
    Vector3 l;//left point
    /// <summary>
    /// The previous steering point. SetDestination places each new nav object a quarter unit toward
    /// it.
    /// </summary>
    Vector3 lastPointPos;
    float distL;
    float distR;
    /// <summary>
    /// The current steering target: a spawned nav object, the enemy or the flag. SearchTheTarget
    /// runs only while this is null, which includes after its object is destroyed.
    /// </summary>
    Transform point;
    Transform flag;
    void Start () {
        pm = GetComponent<PlayerManager> ();
        tm = GetComponent<TankMove> ();
        if (GameObject.FindGameObjectWithTag ("flag") != null)
            flag = GameObject.FindGameObjectWithTag ("flag").transform;
        delay = PlayerPrefs.GetFloat ("delay");
    }

    Transform NearestEnemy;
    /// <summary>
    /// When true, the bot drives in gear 2 and skips the close-range stop logic.
    /// </summary>
    bool AggressivenessEnabled;

    void Update () {

        if (pm.nearestTank != null) {

            NearestEnemy = pm.nearestTank.transform;

            if (Vector3.Distance (NearestEnemy.position, transform.position) < AngryDistance) {
                if (point == null) {
                    SearchTheTarget ();
                    Debug.Log ("Bot search the target");
                } else {
                    RotateToTarget ();
                    Debug.Log ("Bot rotate to target (" + NearestEnemy.name + ")");

                    if (!AggressivenessEnabled) {
                        SetGear (1);
                        // When the enemy is close and in line of sight, the bot stops and steers
                        // straight at the enemy instead of the nav object.
                        if (Vector3.Distance (NearestEnemy.position, transform.position) < MinimumShotingDistance &&
                            TargetInView ()) {
                            SetGear (0);
                            point = NearestEnemy;
                            // A shielded base, with a flag present, sends the bot toward the flag
                            // in aggressive mode.
                            if (NearestEnemy.tag == "base" && NearestEnemy.GetComponent<TankHealth> ().shield &&
                                flag != null) {
                                AggressivenessEnabled = true;
                                SetDestination (flag);
                            }
                            if (Vector3.Distance (NearestEnemy.position, transform.position) < 4f) {
                                AggressivenessEnabled = true;
                            }
                        }
                    } else {
                        SetGear (2);
                    }

                }
            } else {
                Debug.Log ("Bot state is peace period");
                if (PatrolEnabled == true) {
                    SetGear (1);
                } else {
                    SetGear (0);
                }
                // This is rerolled every peace frame, so the state on entering range is the last
                // roll; an Aggressiveness of 25 gives a 25% chance.
                if (Random.Range (0, 100) < Aggressiveness) {
                    AggressivenessEnabled = true;
                } else {
                    AggressivenessEnabled = false;
                }

            }
            Shot ();
        }
    }

    void OnDrawGizmos () {
        Gizmos.color = Color.yellow;
        Gizmos.DrawWireSphere (transform.position, AngryDistance);

        Gizmos.color = Color.gray;
        Gizmos.DrawWireSphere (transform.position, MinimumShotingDistance);

        Gizmos.color = Color.red;
        Gizmos.DrawRay (rayPoint.position, rayPoint.forward * ShotDistance);
    }

    void SetGear (int value) {
        tm.SetGearValue (value);
    }

    void SetDestination (Transform target) {
        if (target != null) {
            if (navPoint != null) {
                // The nav object spawns a quarter unit from the bot toward lastPointPos and takes
                // the bot's rotation.
                point = Instantiate (navPoint, transform.position - (transform.position - lastPointPos).normalized / 4, transform.rotation).transform;
                point.GetComponent<UnityEngine.AI.NavMeshAgent> ().SetDestination (target.position);
            } else {
                point = target;
            }
        }
    }

    /// <summary>
    /// Returns true only when the first collider on the line from rayPoint to the enemy belongs to
    /// the enemy.
    /// </summary>
    bool TargetInView () {
        RaycastHit hit;
        if (Physics.Linecast (rayPoint.position, NearestEnemy.position, out hit)) {
            if (hit.transform == NearestEnemy.transform) {
                return true;
            } else {
                return false;
            }
        } else {
            return false;
        }
    }

    void SearchTheTarget () {
        if (NearestEnemy.tag == "base") {
            if (NearestEnemy.GetComponent<TankHealth> ().shield && flag != null) {
                AggressivenessEnabled = true;
                SetDestination (flag);
            } else {
                SetDestination (NearestEnemy);
            }
        } else {
            SetDestination (NearestEnemy);
        }
    }

    /// <summary>
    /// Compares the target's distance from points one unit to the right and left of the tank. The
    /// bot turns with 1 if the right point is closer, otherwise with -1, and a right-side excess
    /// under 0.1 counts as facing the target. For example, distR 5.05 and distL 5.0 set -1, then 0.
    /// </summary>
    void RotateToTarget () {

        r = transform.position + transform.right;
        l = transform.position - transform.right;

        distL = Vector3.Distance (l, point.position);
        distR = Vector3.Distance (r, point.position);

        lastPointPos = point.position;
        if (distR < distL) {
            tm.RotateValueSet (1);
        } else {
            tm.RotateValueSet (-1);
            if (distR - 0.1f < distL) {
                tm.RotateValueSet (0);
            }
        }

    }

    
    /// <summary>
    /// Fires only at tanks or bases whose CommandID differs from this bot's. A gun fires at once;
    /// other weapons fire through a delayed Invoke of "fire".
    /// </summary>
    void Shot () {
        RaycastHit hit;
        if (Physics.Raycast (rayPoint.position, rayPoint.forward, out hit, ShotDistance)) {
            if (hit.transform.tag == "tank") {
                if (hit.transform.GetComponent<PlayerManager> ().CommandID != pm.CommandID) {
                    if (!f.itsGun) {
                        f.Invoke ("fire", delay);
                    } else {
                        f.gunFire ();
                    }
                }
            } else {
                if (hit.transform.tag == "base") {
                    if (hit.transform.GetComponent<PlayerManager> ().CommandID != pm.CommandID) {
                        if (!f.itsGun) {
                            f.Invoke ("fire", delay);
                        } else {
                            f.gunFire ();
                        }
                    }
                }
            }
        }
    }
}

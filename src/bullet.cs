/*
 * Moves and resolves a projectile or mine each physics step. FixedUpdate counts down an optional
 * split timer, steers a homing rocket at its target, moves forward, then raycasts for hits. Shot
 * loads the damage, speed, explosion values and shooter from the firing weapon. A detected tank or
 * base takes direct damage and triggers ExplosionFX, which spawns the effect, pushes and
 * splash-damages objects in the radius, and destroys the bullet. Any other hit explodes the bullet
 * unless it is a mine.
 */
using UnityEngine;

public class bullet : MonoBehaviour {
    public bool autoRocket;
    public bool isMine;
    public bool isFreezer;
    public GameObject ExplosionEffect;
    public GameObject newBullet;
    public float speed;
    public int damage;
    public float explosionRadius;
    public float explosionForce;
    public float DestroyTime;
    bool c;
    [HideInInspector]
    public PlayerManager shooter;
    [Header ("Settings")]
    public bool ExplosionDamage = true;
    [HideInInspector]
    public Transform target;
    public float ExplosionEffectDestroyTime = 3f;
    [Space (10)]
    [Header ("Characteristics")]
    public float colliderRadius = 1.5f;
    public float colliderOffset = 1f;
    public float freezeTime = 4f;
    private RaycastHit hit;
    /// <summary>
    /// The last object damaged. DamageAndTakeEffect skips it, so a tank hit directly is not damaged
    /// again by the same bullet's splash.
    /// </summary>
    private GameObject lastCollisionDetectingObject;
    private Collider[] colliders;

    void Start () {
        // With no shooter set, a PlayerManager is added to the bullet itself so that later shooter
        // checks have an object to compare against.
        if (shooter == null) {
            shooter = this.gameObject.AddComponent<PlayerManager> ();
        }
    }

    void FixedUpdate () {
        if (DestroyTime > 0)
            InstantiateParts ();

        if (autoRocket)
            Rocket ();

        if (speed > 0)
            move ();

        collide ();

    }

    void collide () {
        if (isMine) {//Mine logic
            
            // A mine casts forward, right, left, then back, and stops at the first cast that hits;
            // that result is what the check below reads.
            if (!Physics.Raycast (transform.position, transform.forward, out hit, colliderRadius)) {
                if (!Physics.Raycast (transform.position, transform.right, out hit, colliderRadius)) {
                    if (!Physics.Raycast (transform.position, -transform.right, out hit, colliderRadius)) {
                        if (Physics.Raycast (transform.position, -transform.forward * 2, out hit, colliderRadius)) {

                        }
                    }
                }
            }
        } else {//Shot logic
            // A shot casts two rays that start colliderOffset behind the bullet, angled forward
            // plus or minus right times colliderRadius/2, each colliderRadius times 4 long. With a
            // radius of 1.5 that is forward plus or minus 0.75 right, over 6 units.
            if (Physics.Raycast (transform.position - transform.forward * colliderOffset, transform.forward + transform.right * colliderRadius / 2, out hit, colliderRadius * 4)) {

            } else if (Physics.Raycast (transform.position - transform.forward * colliderOffset, transform.forward - transform.right * colliderRadius / 2, out hit, colliderRadius * 4)) {

            }

        }
        if (hit.transform != null) {
            if (shooter != null) {
                // A bullet never detects the object that fired it.
                if (hit.transform.gameObject != shooter.gameObject) {
                    Detected (hit.transform.gameObject);
                }
            }
        }
    }

    void move () {
        // Each step moves the bullet speed times fixedDeltaTime divided by 5; a speed of 50 at a
        // 0.02 s step moves it 0.2 units.
        transform.Translate (Vector3.forward * speed * Time.fixedDeltaTime / 5f);
    }

    public void Shot (int Damage, float Speed, float ExplosionRadius, float ExplosionForce, PlayerManager ShottingParent) {
        damage = Damage;
        speed = Speed;
        explosionForce = ExplosionForce;
        explosionRadius = ExplosionRadius;
        shooter = ShottingParent;
    }

    void InstantiateParts () {
        // This runs from FixedUpdate, where Time.deltaTime equals the fixed step. When the timer
        // reaches zero, the bullet is replaced by a newBullet whose Parts inherit the shooter.
        DestroyTime -= Time.deltaTime;

        if (DestroyTime <= 0) {
            Instantiate (newBullet, transform.position, transform.rotation).GetComponent<Parts> ().SetParent (shooter);
            Destroy (this.gameObject);
        }
    }

    void Rocket () {
        if (target != null) {
            // Homing only turns the bullet, and move still supplies the forward travel. Losing the
            // target destroys the bullet.
            transform.LookAt (target);
        } else {
            Destroy (this.gameObject);
        }
    }

    public void Detected (GameObject collision) {
        if (collision.transform == shooter.transform) {
            return;
        }

        // Only tanks and bases take direct damage; a mine ignores anything else and keeps waiting.
        if (collision.transform.tag == "tank" || collision.transform.tag == "base") {
            DamageAndTakeEffect (collision, damage);
            ExplosionFX ();
        } else {
            if (!isMine) {
                ExplosionFX ();
            }
        }
    }

    void DamageAndTakeEffect (GameObject collision, int damageValue) {
        // Skips teammates with the same CommandID and the last object damaged. The target must
        // carry both PlayerManager and TankHealth.
        if (lastCollisionDetectingObject != collision && collision.transform.GetComponent<PlayerManager> ().CommandID != shooter.CommandID) {
            collision.transform.GetComponent<TankHealth> ().takeDamage (damageValue);
            if (isFreezer) {
                collision.transform.GetComponent<PlayerManager> ().freeze (freezeTime);
            }
            lastCollisionDetectingObject = collision;
        }
    }

    void ExplosionFX () {
        GameObject fx = Instantiate (ExplosionEffect, transform.position, Quaternion.identity);
        colliders = Physics.OverlapSphere (transform.position, explosionRadius);
        // The inner loop skips a collider already seen earlier in the array, so each collider gets
        // ExplosionPhysics once.
        for (int i = 0; i < colliders.Length; i++) {
            bool exist = false;
            for (int j = 0; j < i; j++) {
                if (colliders[j] == colliders[i]) {
                    exist = true;
                    break;
                }
            }
            if (!exist) {
                ExplosionPhysics (colliders[i].transform);
            }
        }
        Destroy (fx, ExplosionEffectDestroyTime);
        Destroy (this.gameObject);
    }

    void ExplosionPhysics (Transform obj) {

        if (obj != null) {

            print ("Explosion colided. NAME: " + obj.name);

            if (obj.tag == "tank") {//if collider tank
                if (obj.GetComponent<TankPhysics> () != null) {
                    // Pushes the tank away from the blast centre with explosionForce/600. Splash
                    // damage is a third of the damage rounded up, so 10 becomes 4.
                    obj.GetComponent<TankPhysics> ().AddForce (((transform.position - obj.position).normalized * -explosionForce / 600));
                    if (ExplosionDamage) {
                        DamageAndTakeEffect (obj.gameObject, Mathf.CeilToInt (damage / 3f));
                    }
                }
            } else {
                // Other rigidbodies are pushed away from the blast with explosionForce times 10.
                if (obj.GetComponent<Rigidbody> () != null) {
                    obj.GetComponent<Rigidbody> ().AddForce (((transform.position - obj.position).normalized * explosionForce * -10));
                    print (obj.name);
                }
            }
        }

    }

    void OnDrawGizmos () {
        Gizmos.color = Color.red;
        if (isMine) {
            Gizmos.DrawRay (transform.position, transform.forward * colliderRadius);
            Gizmos.DrawRay (transform.position, transform.right * colliderRadius);
            Gizmos.DrawRay (transform.position, -transform.right * colliderRadius);
            Gizmos.DrawRay (transform.position, -transform.forward * colliderRadius);
        } else {
            Gizmos.DrawRay (transform.position - transform.forward * colliderOffset, transform.forward + transform.right * colliderRadius / 2);

            Gizmos.DrawRay (transform.position - transform.forward * colliderOffset, transform.forward - transform.right * colliderRadius / 2);
        }
    }
}

/*
 * On creation, gives every rigidbody with a collider inside explosionRadius an explosion push as
 * an instant velocity change, with no upward lift.
 */
using UnityEngine;

public class boomPhisics : MonoBehaviour {
    public float explosionRadius = 1f;
    public float explosionForce = 1f;

	void Start () {
        Vector3 explosionPos = transform.position;
        Collider[] colliders = Physics.OverlapSphere(explosionPos, explosionRadius);
        foreach (Collider hit in colliders) {
            Rigidbody rb = hit.GetComponent<Rigidbody>();

            // A body with several colliders in range is pushed once per collider.
            if (rb != null)
                rb.AddExplosionForce(explosionForce, explosionPos, explosionRadius, 0.0F, ForceMode.VelocityChange);
        }
    }
	
}

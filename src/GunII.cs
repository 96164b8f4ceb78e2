/*
 * Steers a bot tank toward the nearest enemy within AngryDistance by comparing its distance from
 * points one unit to each side of body. It fires its Fire component whenever an unlimited ray from
 * rayPoint hits an enemy tank or base.
 */
using UnityEngine;

public class GunII : MonoBehaviour {

	Transform NearestEnemy;

	public float AngryDistance = 50;

	public Transform rayPoint;

	public Transform body;

	public Fire f;

	Vector3 r;
	Vector3 l;
	float distL;
	float distR;

	PlayerManager pm;
	TankMove tm;

	void Start() {
		pm = GetComponent<PlayerManager>();
		tm = GetComponent<TankMove>();
	}

	void Update() {	

		if (pm.nearestTank != null) {
			NearestEnemy = pm.nearestTank.transform;

		}
		else {
			NearestEnemy = null;
		}
		if (NearestEnemy != null && Vector3.Distance(NearestEnemy.position, transform.position) < AngryDistance) {
			if (NearestEnemy != null) {
			
				r = body.position + body.right;
				l = body.position - body.right;
				distL = Vector3.Distance(l, NearestEnemy.position);
				distR = Vector3.Distance(r, NearestEnemy.position);

				// A 0.15 dead band stops rotation when both sides are nearly equal; for example,
				// distR 10 and distL 10.1 set the rotation to 0.
				if (distR < distL) {
					tm.RotateValueSet(1);
					if (distL - 0.15f < distR) {
						tm.RotateValueSet(0);
					}
				}
				else {
					tm.RotateValueSet(-1);
					if (distR - 0.15f < distL) {
						tm.RotateValueSet(0);
					}
				}
			}
			
		}
		else {
			tm.RotateValueSet(0);
		}

		RaycastHit hit;

		if (Physics.Raycast(rayPoint.position, rayPoint.forward, out hit)) {
			if (hit.transform.tag == "tank" || hit.transform.tag == "base") {
				if (hit.transform.GetComponent<PlayerManager>().CommandID != pm.CommandID) {

					// This runs every frame, but Fire's own cooldown limits the actual rate of
					// fire.
					if (!f.itsGun)
						f.fire();
					else
						f.gunFire();
				}
			}
		}
	}
}

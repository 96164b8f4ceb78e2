/*
 * Fires a weapon in one of two ways: fire spawns a projectile, and gunFire applies damage
 * instantly along a ray. Both share one cooldown, rateTime, which counts down every frame and is
 * reset to rate after each shot. Player weapons read their key and bullet speed multiplier from
 * the owning tank's components, while bots and GunII call the fire methods directly. A mine
 * creator spawns one mine and then deactivates itself. When an aim object is set, a ray from the
 * spawn point each frame places the reticle and colours it by team.
 */
using UnityEngine;
using UnityEngine.UI;
[RequireComponent (typeof(AudioSource))]
public class Fire : MonoBehaviour {

	[Header("Settings")]
	public bool isBot;
	public bool mineCreator;
	public bool itsGun;
	[HideInInspector]
	public string FireKey;

	[Space(5)]
	[Range(50,300)]
	public float bulletSpeed;

	[Space(5)]
	public int damage;

	[Space(10)]
	[Header("Characteristics")]
	public bool UseBullet = true;
	[Range(0,15)]
	public float explosionRadius = 2;

	[Range(0,10)]
	public float explosionForce = 1;
	[Range(0.04f,20)]
	public float rate = 2;

	[Space(5)]
	[Range(10,100)]
	public float rayLength = 40;

	[Space(10)]
	[Header("Objects")]

	public Transform bulletSpawnPoint;
	public GameObject Particle1;
	public GameObject Particle2;
	public GameObject FireSprite;
	public GameObject Bullet;
	public PlayerManager pm;
	public GameObject aim;

	[Space(10)]
	[Header("Audio FX")]
	public AudioClip shot;
	AudioSource audio;

	[Space(10)]
	[Header("Camera swinging")]
	public bool SwingingEnable;
	public float SwingingRange = 3;
	public float SwingingSpeed = 35;

	[HideInInspector]
	public Image weaponResetingImage;

	float rateTime;

	Color color;

	TankEffects te;
	TankMove tm;
	CameraSwinging cameraSwinging;

	void Start() {

		rateTime = rate;

		// When no owner is assigned, it is found by climbing the hierarchy: two parents up for
		// objects named "base flak" or "base gun", three parents up otherwise.
		if (pm == null) {
			if (name == "base flak" || name == "base gun") {
				pm = transform.parent.parent.GetComponent<PlayerManager>();
			}
			else {
				pm = transform.parent.parent.parent.GetComponent<PlayerManager>();
			}
		}

		// Bots skip this block, so tm and te stay unset for them; fire therefore keeps a
		// multiplier of 1 for bots instead of reading te.
		if (!isBot) {
			tm = pm.GetComponent<TankMove>();
			FireKey = tm.FireKey;

			te = pm.GetComponent<TankEffects>();
		}

		audio = GetComponent<AudioSource>();

		cameraSwinging = Camera.main.GetComponent<CameraSwinging>();

		if (aim != null) {
			aimSR = aim.GetComponent<SpriteRenderer>();
		}
	}

	void Update() {

		// Mine creators never count down, and their branch in fire returns before any cooldown
		// check.
		if (!mineCreator) {
			rateTime -= Time.deltaTime;

			if (weaponResetingImage != null && !itsGun) {
				// The fill goes from 0 just after a shot to 1 when reloaded; for example, rate 2
				// with 0.5 s left gives 1 - 0.25 = 0.75.
				weaponResetingImage.fillAmount = 1 - rateTime / rate;
			}
		}

		// With a desktop key, a cannon fires once per key press, while a gun tries to fire on
		// every frame the key is held, limited by the cooldown.
		if (!Application.isMobilePlatform && !isBot) {
			if (Input.GetKeyDown(FireKey) && !itsGun) {
				fire();
			}
			if (Input.GetKey(FireKey) && itsGun) {
				gunFire();
			}
		}

		// pressed is set from outside this class and triggers gunFire as soon as the cooldown has
		// expired.
		if (pressed && rateTime <= 0) {
			gunFire();
		}

		if (aim != null) {
			if (Physics.Raycast(bulletSpawnPoint.position, bulletSpawnPoint.transform.forward, out hit, rayLength)) {
				aim.SetActive(true);
				// Offsetting the reticle by a tenth of the surface normal keeps it just in front
				// of the surface that was hit.
				aim.transform.position = hit.point + hit.normal/10;
				
				if (hit.transform.tag == "tank" || hit.transform.tag == "base") {
					// Colour is only recomputed when the target changes or the gun is loaded, so the
					// helper that reloading forced off comes back on the same target.
					if (hitLast.transform != hit.transform || rateTime <= 0) {
						if (hit.transform.GetComponent<PlayerManager>().CommandID != pm.CommandID) {
							aimSR.color = Color.red;
							tm.flipHelper(true);
						}
						else {
							aimSR.color = Color.green;
							tm.flipHelper(false);
						}
					}

					aim.transform.Rotate(Vector3.forward * Time.deltaTime * 200);
				}
				else {
					aim.transform.localEulerAngles = Vector3.zero;
					aimSR.color = new Color(0, 0, 0, 0.1f);

					tm.flipHelper(false);
				}

				hitLast = hit;
			}
			else {
				aim.SetActive(false);
				tm.flipHelper(false);
			}

			// This runs after the branches above, so during reload it overrides any
			// flipHelper(true) set earlier in this frame.
			if (rateTime > 0) {
				
				tm.flipHelper(false);
			}
		}
	}

	/// <summary>
	/// In mine mode the cooldown is ignored; the mine gets zero speed and the object deactivates,
	/// so it can fire only once.
	/// </summary>
	public void fire() {

		if (mineCreator) {
			GameObject mine = Instantiate(Bullet, bulletSpawnPoint.position, Quaternion.identity);
			mine.GetComponent<global::bullet>().Shot(damage, 0, explosionRadius, explosionForce, pm);
			gameObject.SetActive(false);	

			return;
	 	}

		if (rateTime > 0) return;

		if (Particle1 != null) {
			MonoBehaviour.Instantiate(Particle1, bulletSpawnPoint.position, bulletSpawnPoint.rotation);
		}
		if (Particle2 != null) {
			MonoBehaviour.Instantiate(Particle2, bulletSpawnPoint.position, bulletSpawnPoint.rotation);
		}
		GameObject bullet = Instantiate(Bullet, bulletSpawnPoint.position, bulletSpawnPoint.rotation);
		float multiplier = 1;
		if (!isBot) {

			multiplier = te.BulletSpeedMultiplier;

		}
		// Projectile speed is bulletSpeed times the tank's multiplier; for example, 100 with a
		// multiplier of 1.5 gives 150.
		bullet.GetComponent<global::bullet>().Shot(damage, bulletSpeed * multiplier, explosionRadius, explosionForce, pm);

		rateTime = rate;

		if (shot != null) {
			audio.clip = shot;
			audio.Play();
		}

		if (SwingingEnable) {
			cameraSwinging.AddSwinging(SwingingRange, SwingingSpeed);
		}
	}

	/// <summary>
	/// Hitscan damages only the first collider on the ray within rayLength, and only when it is
	/// tagged "tank" and has a different CommandID. The cooldown restarts even when nothing is hit.
	/// </summary>
	public void gunFire() {
		if (rateTime > 0) return;

		if (Particle1 != null) {
			MonoBehaviour.Instantiate(Particle1, bulletSpawnPoint.position, bulletSpawnPoint.rotation);
		}
		if (FireSprite != null) {
			FireSprite.SetActive(true);
			// The muzzle sprite stays on for half the fire interval; the shot sound plays only
			// when a sprite is set.
			Invoke("fireOff", rate / 2);

			audio.clip = shot;
			audio.Play();
		}

		if (Physics.Raycast(bulletSpawnPoint.position, bulletSpawnPoint.transform.forward, out hit, rayLength)) {


			if (hit.transform.tag == "tank") {

					PlayerManager pmH = hit.transform.GetComponent<PlayerManager>();
					if (pmH.CommandID != pm.CommandID) {
						pmH.GetComponent<TankHealth>().takeDamage(damage);
					}
			}
		}

		rateTime = rate;
	}

	void fireOff() {
		FireSprite.SetActive(false);
	}

	[HideInInspector]
	public bool pressed;

	RaycastHit hit;
	/// <summary>
	/// hitLast holds the previous frame's hit, so the reticle colour is recomputed only when the
	/// target changes.
	/// </summary>
	RaycastHit hitLast;


	SpriteRenderer aimSR;

}

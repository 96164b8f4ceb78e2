/*
 * Acts as a capture point. Every 0.2 s, Scan counts tanks per team within scanRadius and picks the
 * team that is strictly ahead, and every 0.05 s working moves progress for that team. Progress
 * falls while a team other than the owner holds the platform. When it reaches zero, ownership
 * switches, colours change, and Changing moves shields or retargets the rocket launcher. The new
 * owner then refills progress to 100, and progress is shown as one "I" for each full ten points.
 */
using UnityEngine;
using TMPro;

public class FlagDefend : MonoBehaviour {

	public enum FlagMode {
		Defender,
		RocketLaucher
	}

	public FlagMode currentMode;

	int id;

	/// <summary>
	/// Counts tanks per team, indexed by CommandID and sized for five teams.
	/// </summary>
	int[] teamsInPlatform = new int[5];

	int tankId;

	bool started;

	public float scanRadius = 4;
	public int progress = 20;

	float updateTime = 0.2f;
	float workingTime = 0.05f;

	bool plus;

	PlayerManager tank;

	TankEffects mb;

	public MeshRenderer indicator;

	public ParticleSystem particles;
	public TextMeshPro text;

	public GameObject ChangeFX;

	public Color[] teamColors;

	public AudioClip changingFx;
	public AudioClip changedFx;
	AudioSource audio;

	Manager manager;

	void Start() {
		if (progress == 0)
			progress = 20;

		plus = false;

		started = false;

		tank = null;

		manager = GameObject.FindGameObjectWithTag("GameController").GetComponent<Manager>();

		indicator.material.color = teamColors[id];
		particles.startColor = teamColors[id];

		int bars = Mathf.FloorToInt(progress / 10);

		text.text = "";
		for (int i = 0; i < bars; i++) {
			text.text += "I";
		}

		tankId = -1;
		audio = GetComponent<AudioSource>();

		text.color = teamColors[0];
	}

	void Update() {
		updateTime -= Time.deltaTime;

		workingTime -= Time.deltaTime;

		if (updateTime < 0) {
			updateTime = 0.2f;
			Scan();
		}

		if (workingTime < 0 && tankId >= 0) {

			working();

			workingTime = 0.05f;		
		}

	}

	Collider[] cols;

	void Scan() {
		cols = Physics.OverlapSphere(transform.position, scanRadius);

		teamsInPlatform = new int[5];

		if (cols.Length != 0) {
			foreach (Collider col in cols) {
				if (col.tag == "tank") {
					PlayerManager pm = col.GetComponent<PlayerManager>();
					teamsInPlatform[pm.CommandID] += 1;
				}
			}
		}

		int max = 0;
		int maxId = 0;

		// A tie at the current maximum sets maxId to -1. For example, counts {0,1,1} end with max
		// 1 and maxId -1, so a contested platform pauses, because Update calls working only when
		// tankId is at least 0.
		for (int i = 0; i < teamsInPlatform.Length; i++) {
			if (teamsInPlatform[i] > max) {
				max = teamsInPlatform[i];
				maxId = i;
			}
			else if (teamsInPlatform[i] == max) {
				maxId = -1;
			}
		}

		if (max > 0) {
			tankId = maxId;
			return;
		}


		tankId = -1;
	}

	void Changing() {

		audio.clip = changedFx;
		audio.pitch = 1;
		audio.Play();

		text.color = teamColors[id];

		// In Defender mode, the shields of up to ten base entries move from the previous owner,
		// lastId, to the new owner.
		if (currentMode == FlagMode.Defender) {
			for (int i = 0; i < 10; i++) {
				if (manager.teamBase[lastId, i] != null)
					manager.teamBase[lastId, i].GetComponent<TankEffects>().ShieldOff();
				if (manager.teamBase[id, i] != null)
					manager.teamBase[id, i].GetComponent<TankEffects>().Shield();
			}
		}

		if (currentMode == FlagMode.RocketLaucher) {
			GetComponent<RocketLauncher>().SetId(id);
		}
	}

	void working() {

		if (id != tankId) {

			particles.playbackSpeed = 1;

			progress--;
			if (progress <= 0) {

				plus = true;

				id = tankId;

				indicator.material.color = teamColors[id];
				particles.startColor = teamColors[id];

				GameObject spawn = Instantiate(ChangeFX, transform.position, Quaternion.identity);

				spawn.transform.rotation = ChangeFX.transform.rotation;

				spawn.GetComponent<ParticleSystem>().startColor = teamColors[id];

				Changing();

				lastId = id;

			}
		}
		else {
			// After a capture, plus keeps progress rising until it reaches 100, and then the
			// particles slow to half speed.
			if (plus || progress != 100) {
				particles.playbackSpeed = 1;

				progress++;
				if (progress >= 100) {

					plus = false;

					tank = null;

					particles.playbackSpeed = 0.5f;
				}
			}
		}

		// progress / 10 is integer division, so 47 gives 4 bars.
		int bars = Mathf.FloorToInt(progress / 10);

		text.text = "";
		for (int i = 0; i < bars; i++) {
			text.text += "I";
		}
		// A tick plays only when the bar count changes and no other clip is playing; its pitch
		// rises with the count, so 4 bars gives 0.9.
		if (bars != lastBars && !audio.isPlaying) {
			audio.clip = changingFx;
			audio.Play();

			audio.pitch = 0.5f + bars / 10f;
		}
		lastBars = bars;
	}
	int lastBars;
	int lastId;
}

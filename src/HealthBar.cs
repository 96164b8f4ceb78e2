/*
 * Shows a unit's health bar and spawns a floating number for each health change; it also toggles a
 * protection icon.
 */
using UnityEngine;
using UnityEngine.UI;

public class HealthBar : MonoBehaviour {

	public Image bar;
	public Text healthText;

	public Color RedColor = Color.red;
	public Color GreenColor = Color.green;

	public GameObject protectectImage;


	public GameObject HealthChangePrefab;

	public void Inst(Color IDcolor) {
		bar.color = IDcolor;


	}

	public void ChangeValue(float value, float health, float maxHealth) {

		healthText.text = health.ToString();

		bar.fillAmount = health / maxHealth;

		// The label spawns 1.8 to 2 units above the object, shifted by up to 0.3 units sideways
		// and forward.
		Text spawnText = Instantiate(HealthChangePrefab, transform.position + transform.up * Random.Range(1.8f, 2f) + transform.forward * Random.Range(-0.3f, 0.3f) + transform.right * Random.Range(-0.3f, 0.3f), Quaternion.identity).transform.GetChild(0).GetComponent<Text>();

		spawnText.text = value.ToString();

		// Destruction forces the value to -70, so the label turns red with a font size of 24 + 140
		// = 164 and lasts 1.64 s. A change of -10 instead gives a red label of size 44 that lasts
		// 0.44 s.
		if (health <= 0) {
			spawnText.text = "Destroyed";
			value = -70;
		}

		if (value <= 0) {
			spawnText.color = RedColor;

		}
		else {
			spawnText.color = GreenColor;
		}
		value = Mathf.Abs(value);
		value = 24 + value * 2;
		spawnText.fontSize = Mathf.FloorToInt(value);
		Destroy(spawnText.transform.parent.gameObject, value / 100);
		DamageFall fall = spawnText.GetComponent<DamageFall>();
		fall.time = value / 100;
		fall.Set();

	}

	public void ProtectOn() {
		protectectImage.SetActive(true);
	}

	public void ProtectOff() {
		protectectImage.SetActive(false);
	}
}

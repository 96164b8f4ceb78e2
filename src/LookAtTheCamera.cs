/*
 * Turns the object to face the main camera every frame, whenever one exists.
 */
using UnityEngine;
using UnityEngine.UI;

public class LookAtTheCamera : MonoBehaviour {

	Transform cam;

	void Update() {

		if (Camera.main != null) {
			cam = Camera.main.transform;
		    transform.LookAt(cam);
		}
    }
}

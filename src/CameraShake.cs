/*
 * While shake is positive, jitters the camera randomly around the local position captured in
 * OnEnable and lowers shake by deltaTime times decreaseFactor. At zero or below it snaps back.
 */
using UnityEngine;

public class CameraShake : MonoBehaviour {
	public Transform camTransform;
	public float shake;
	public float shakeAmount = 0.7f;
	public float decreaseFactor = 1.0f;

	Vector3 originalPos;

	void Awake() {
		if (camTransform == null) {
			camTransform = GetComponent<Transform>();
		}
	}

	void OnEnable() {
		originalPos = camTransform.localPosition;
	}

	void Update() {
		if (shake > 0) {
			camTransform.localPosition = originalPos + Random.insideUnitSphere * shakeAmount;
			shake -= Time.deltaTime * decreaseFactor;
		} else {
			shake = 0f;
			camTransform.localPosition = originalPos;
		}
	}
}

/*
 * Sizes an orthographic camera so that its view is targetWidth units wide at any aspect ratio.
 */
using UnityEngine;

public class PositionCamera : MonoBehaviour {

	public float targetWidth = 120.0f;

	void Start() {
		// orthographicSize is half the view height; a width of 120 on a 1080x1920 screen gives
		// 120*1920/1080*0.5 ≈ 106.7.
		this.gameObject.GetComponent<Camera> ().orthographicSize = (targetWidth * Screen.height / Screen.width) * 0.5f;
	}
}

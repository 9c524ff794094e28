/*
 * Shows the level's gravity on the HUD: an arrow image for a direction, or a text when gravity is
 * off.
 */
using UnityEngine;
using UnityEngine.UI;

public class GravityInfoController : MonoBehaviour {

	[RequiredField]
	public Image GravityDirection;
	[RequiredField]
	public Text	 GravityNone;

	public void SetGravity(GameLevel.Gravity gravity) {
		if (gravity == GameLevel.Gravity.OFF) {
			GravityDirection.gameObject.SetActive(false);
			GravityNone.gameObject.SetActive(true);
		} else {
			GravityDirection.gameObject.SetActive(true);
			GravityNone.gameObject.SetActive(false);

			// DOWN turns the arrow by -90 degrees, LEFT by 180 and UP by +90, each relative to its
			// current rotation; any other direction leaves it as placed.
			switch(gravity) {
			case GameLevel.Gravity.DOWN:
				GravityDirection.rectTransform.Rotate(0, 0, -90);
				break;
			case GameLevel.Gravity.LEFT:
				GravityDirection.rectTransform.Rotate(0, 0, +180);
				break;
			case GameLevel.Gravity.UP:
				GravityDirection.rectTransform.Rotate(0, 0, +90);
				break;
			}
		}
	}

}

/*
 * Shows text on a TextMesh at sorting order 9999, shrinks it to a quarter in x and y, and destroys
 * its object when AnimationComplete is called.
 */
using UnityEngine;

public class FloatingPointsController : MonoBehaviour {
	private TextMesh mesh;
	private string _text = "x";

	public string displayText {
		get { return _text; }
		set {
			_text = value;
			mesh.text = _text;
		}
	}

	void Awake () {
		mesh = GetComponent<TextMesh>();
		gameObject.GetComponent<MeshRenderer>().sortingOrder = 9999;
	}

	public void setScale(Vector3 scale) {
		scale.x /= 4;
		scale.y /= 4;
		transform.localScale = scale;
	}
	
	public void AnimationComplete() {
		Object.Destroy(this.gameObject);
	}
}

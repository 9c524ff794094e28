/*
 * Tracks one grid cell's selected state and shows the matching icon. A click toggles the state
 * only when GameState allows selection. It raises OnSelect with this object only when the click
 * selects the cell.
 */
using UnityEngine;

public class FrameController : MonoBehaviour {
	public GameObject SelectedIcon;
	public GameObject UnselectedIcon;
	public int gridX;
	public int gridY;

	private bool _bIsSelected;
	public bool IsSelected { get { return _bIsSelected; } }

	public delegate void OnSelectEvent(GameObject g);
	public event OnSelectEvent OnSelect;

	// Use this for initialization
	void Start () {
		SetSelected (false);
	}

	public void SetSelected(bool bIsSelected) {
		_bIsSelected = bIsSelected;
		SelectedIcon.SetActive (bIsSelected);
		UnselectedIcon.SetActive (!bIsSelected);
	}

	private void OnMouseDown() {
		if (Singleton<GameState>.Instance.CanUserSelect()) {
			SetSelected(!_bIsSelected);
			if (_bIsSelected) {
				OnSelect (gameObject);
			}
		}
	}
}

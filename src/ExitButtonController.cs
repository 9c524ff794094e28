/*
 * Loads the menu scene when clicked or when Escape is pressed.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ExitButtonController : MonoBehaviour {
	public void Clicked() {
		SceneManager.LoadScene("menu");
	}

	void Update() {
		if (Input.GetKeyDown(KeyCode.Escape)) {
			Clicked();
		}
	}
}

/*
 * Returns to the menu scene on Escape or on BackButton. MenuClicked maps the clicked object's name
 * to an external web page or the rate-app scene, and any other name does nothing.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class CreditScreenController : MonoBehaviour {
	void Update() {
		if (Input.GetKeyDown(KeyCode.Escape)) {
			BackButton();
		}
	}

	public void BackButton() {
		SceneManager.LoadScene("menu");
	}

	public void MenuClicked(GameObject g)
	{     
		switch (g.name) {
		case "Icons":
			Application.OpenURL("https://icons-artist.example/");
			break;
		case "Game":
			Application.OpenURL("https://game-studio.example/");
			break;
		case "Other Icons":
			Application.OpenURL("https://other-icons-artist.example/");
			break;
		case "Music":
			Application.OpenURL("https://music-artist.example/sound/");
			break;
		case "RateMe":
			SceneManager.LoadScene("rateapp");
			break;
		}
	}
}

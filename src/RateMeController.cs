/*
 * Runs the rate-this-app screen: it hides the back button until the store page has been opened,
 * hides the social panel when the hide_social preference is set, and marks the prompt as already
 * asked as soon as the screen starts. RATING_COUNT_ID is the play counter that
 * LevelResultController increments.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class RateMeController : MonoBehaviour {

	public	const	string RATING_ID = "rating1.1";
	public	const	string RATING_COUNT_ID = "count1.1";

	GameObject	backbutton;

	[RequiredField]
	public	GameObject	social;

	void Awake() {
		backbutton = GameObject.Find ("BackButton");
		backbutton.SetActive (false);

		if (PlayerPrefs.GetInt ("hide_social", 0) > 0) {
			social.SetActive(false);
		}
	}

	void Start () {
		FlagAsAlreadyAsked ();
	}

	private void FlagAsAlreadyAsked() {
		PlayerPrefs.SetInt (RATING_ID, 1);
		PlayerPrefs.Save ();
	}

	public void NoThanks() {
		SceneManager.LoadScene ("menu");
	}

	public void RateApp() {
		Application.OpenURL ("market://details?id=com.example.puzzlegame/");
		backbutton.SetActive (true);
	}

}

/*
 * Slides a result panel in after a level ends, records hi scores on a win, and sends the player to
 * a retry, the next level in GameState's list, or the menu. Awake stores the panel's home
 * position, parks it at x 300 and bumps the play counter that the rating prompt uses; Start hides
 * the panel until ShowResult runs. isSliding keeps a second ShowResult or a CloseLevel from acting
 * while the slide is in progress.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
public class LevelResultController : MonoBehaviour {

	public Text			TextTitle;
	public Image		nextImage;
	public Image		redoImage;

	private RectTransform rt;

	private float duration = 0.7f;

	void Awake() {
		rt = this.GetComponent<RectTransform> ();
		origAnchoredPosition = rt.anchoredPosition;
		rt.anchoredPosition = new Vector2(300, origAnchoredPosition.y);

		int count = PlayerPrefs.GetInt (RateMeController.RATING_COUNT_ID, 0);
		PlayerPrefs.SetInt (RateMeController.RATING_COUNT_ID, count + 1);
		PlayerPrefs.Save ();
	}

	void Start() {
		Button btn = this.GetComponent<Button> ();
		ColorBlock cb = btn.colors;
		// Copying the normal colour into the highlighted one keeps the panel button from changing
		// tint when highlighted.
		cb.highlightedColor = cb.normalColor;
		btn.colors = cb;

		this.gameObject.SetActive (false);
	}

	private Vector2 origAnchoredPosition;

	private bool isSliding = false;
	private bool didWin;
	public IEnumerator ShowResult(bool win) {
		yield return new WaitForSeconds (1);
		// Start hid the panel, so it is shown again before the slide begins.
		if (this.gameObject.activeSelf == false) {
			this.gameObject.SetActive (true);
		}

		if (isSliding == false) {
			didWin = win;
			string sMessage;

			if (win) {
				sMessage = "You Win!";

				//Check the hiscores, update if better
				Singleton<GameState>.Instance.loadedLevel.UpdateHiScores( Singleton<GameState>.Instance );

				//Let's report progress to gamecenter
				Singleton<GameCentreController>.Instance.UpdateMissedProgress();

			} else {
				sMessage = "You lost. Try again.";
				nextImage.gameObject.SetActive(false);
			}

			TextTitle.text = sMessage;

			isSliding = true;
			float elapsedTime = 0;
			Vector2 startingPos = rt.anchoredPosition;

			while (elapsedTime < duration) {
				rt.anchoredPosition = Vector2.Lerp (startingPos, origAnchoredPosition, (elapsedTime / duration));
				elapsedTime += Time.deltaTime;
				yield return null;
			}

			yield return null;
			rt.anchoredPosition = origAnchoredPosition;
			// Once the panel rests, the blocking count is forced to zero, so CanUserSelect reports
			// true even if tile animations left counts behind.
			Singleton<GameState>.Instance.ClearBlocking ();
			isSliding = false;
		}
	}

	public void RedoLevel() {
		Singleton<BannerAdController> .Instance.ShowInterstitial ();
		SceneManager.LoadScene ("mainlevel");
	}

	public void CloseLevel() {
		if (isSliding == false) {
			string nextLevel = string.Empty;
			if (didWin && Singleton<GameState>.Instance.LevelList != null) {
				// FindIndex returns -1 when the current name is missing, so index + 1 then selects
				// the list's first entry; for the last entry the check leaves nextLevel empty,
				// which sends the player to the menu.
				int index = Singleton<GameState>.Instance.LevelList.FindIndex (a => a == Singleton<GameState>.Instance.nextLevelName);
				if (index + 1 < Singleton<GameState>.Instance.LevelList.Count) {
					nextLevel = Singleton<GameState>.Instance.LevelList[index + 1];
				}
			}
			if (didWin == false) {
				RedoLevel ();
			} else if (nextLevel == string.Empty) {
				Singleton<BannerAdController> .Instance.ShowInterstitial ();
				SceneManager.LoadScene ("menu");
			} else {
				Singleton<GameState>.Instance.nextLevelName = nextLevel;
				Singleton<BannerAdController> .Instance.ShowInterstitial ();
				SceneManager.LoadScene ("mainlevel");
			}
		}
	}
}

/*
 * Singleton that logs a start-up message when StartItUp is called.
 */
using UnityEngine;

public class GameCentreController : Singleton<GameCentreController> {
	public void StartItUp() {
		Debug.Log ("Game Center initializing");
	}

	public void UpdateMissedProgress() {
	}

	public void UpdateAchievement (string achievementName, float progress) {
	}
}

/*
 * Loads the settings scene when the settings button calls SettingsClicked.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SettingsController : MonoBehaviour
{
	public void SettingsClicked () {
		SceneManager.LoadScene("settings");
	}
}

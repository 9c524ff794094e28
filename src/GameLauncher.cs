using UnityEngine;

public class GameLauncher : MonoBehaviour {
	// Use this for initialization
	void Start () {
		// Start the music up
		Singleton<MusicController>.Instance.HereWeGo();
	}
}

/*
 * Plays one looping ambient track that survives scene loads, at one of four volume steps saved in
 * PlayerPrefs; setting volume clamps it to 0–3, stores it and applies it at once.
 */
using UnityEngine;

public class MusicController : Singleton<MusicController> {

	private int _volume = 3;
	public int volume {
		get {
			return _volume;
		}
		set {
			_volume = value;
			if (_volume < 0)
				_volume = 0;
			if (_volume > 3)
				_volume = 3;
			PlayerPrefs.SetInt ("volume", _volume);
			ApplyVolume ();
		}
	}

	AudioSource ambient;

	void Awake() {
		
		DontDestroyOnLoad(this);

		ambient = this.gameObject.AddComponent<AudioSource> ();
		ambient.playOnAwake = false;
		ambient.clip = Resources.Load<AudioClip> ("Canton_Snow-Break-160");

		ambient.dopplerLevel = 0;

		// Assigning through the property rather than the field makes the saved step, or 1 when
		// none exists, take effect immediately.
		volume = PlayerPrefs.GetInt ("volume", 1);
	}

	void Start() {
		ambient.loop = true;
	}


	private void ApplyVolume() {
		
		// Step 0 pauses playback; 1 maps to 0.1, 2 to 0.3 and 3 to full volume, and playback
		// starts if it was stopped.
		if(_volume == 0) {
			if(ambient.isPlaying)
				ambient.Pause();
			
		} else {
			switch(_volume) {
			case 1: ambient.volume = 0.1f; break;
			case 2: ambient.volume = 0.3f; break;
			default: ambient.volume = 1f; break;
			}
			if (ambient.isPlaying == false)
				ambient.Play ();

		}
	}


	public void HereWeGo() {

	}

}

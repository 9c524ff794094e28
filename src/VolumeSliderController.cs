/*
 * Binds a slider either to the music volume or to the saved fx_volume preference, which defaults
 * to 3. On each change it plays any attached AudioSource at the new level.
 */
using UnityEngine;
using UnityEngine.UI;

public class VolumeSliderController : MonoBehaviour
{
	public bool isMusic;
	private Slider slider;
	private AudioSource fx;
	
	void Awake () {
		slider = GetComponent<Slider>();
		if (isMusic) {
			slider.value = Singleton<MusicController>.Instance.volume;
		} else {
			slider.value = PlayerPrefs.GetInt("fx_volume", 3);
		}
		
		fx = GetComponent<AudioSource>();
	}
	
	public void ChangeValue(int increment){
		slider.value += increment;
	}
	
	public void ValueChanged () {
		if(isMusic) {
			Singleton<MusicController>.Instance.volume = Mathf.RoundToInt(slider.value);
		} else {
			PlayerPrefs.SetInt("fx_volume", Mathf.RoundToInt(slider.value));
		}
		
		if(fx != null){
			// Dividing by 3 maps slider value 3 to full volume and 1 to about 0.33.
			fx.volume = slider.value / 3;
			if(fx.isPlaying){
				// The clip is stopped before it is played again, so rapid changes restart the
				// preview instead of layering it.
				fx.Stop();
			}
			fx.Play();
		}
		Debug.Log ("slider: " + Mathf.RoundToInt( slider.value));
	}
}

/*
 * Each press steps the music volume down through 3, 2, 1 and 0, then back to 3, and shows the
 * matching sprite from volumeImages.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class VolumeButtonController : MonoBehaviour
{
	public Sprite[] volumeImages;
	private Image volumeImage;
	
	void Awake () {
		volumeImage = GetComponent<Image>();
		// volumeImages needs at least four entries, indexed by volume 0 to 3.
		volumeImage.overrideSprite = volumeImages[Singleton<MusicController>.Instance.volume];
	}
	
	public void VolumeChange () {
		if(Singleton<MusicController>.Instance.volume == 0){
			Singleton<MusicController>.Instance.volume = 3;
			// Only the wrap from 0 back to 3 reloads the scene, and only when the active scene is
			// "menu".
			if(SceneManager.GetActiveScene().name == "menu"){
				SceneManager.LoadScene("menu");
			}
		} else {
			Singleton<MusicController>.Instance.volume--;
		}
		volumeImage.overrideSprite = volumeImages[Singleton<MusicController>.Instance.volume];
	}
}

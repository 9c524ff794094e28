/*
 * One entry in a theme list. It shows a theme name, tints its child RawImages with that theme's
 * colours, and shows a mark when it is the current theme. A click makes its theme current,
 * refreshes every ColourSchemeController, and resets the mark on every selector.
 */
using UnityEngine;
using UnityEngine.UI;

public class ThemeSelectorController : MonoBehaviour
{	
	private string _themeName = "[unset]";
	private bool _isCurrent = false;
	private Text textThemeName;
	private Image selectedImage;
	
	void Awake () {
		// The property setters use these child lookups, so themeName and isCurrent must be set
		// only after Awake has run.
		textThemeName = transform.Find("ThemeName").GetComponent<Text>();
		selectedImage = transform.Find("SelectedImage").GetComponent<Image>();
	}
	
	public void ThemeClicked () {
		Singleton<ColourScheme>.Instance.currentScheme = _themeName;
		ColourSchemeController[] cScheme = FindObjectsOfType<ColourSchemeController>();
		for (int i = 0; i < cScheme.Length; i++) {
			cScheme[i].RefreshColours();
		}
		
		ThemeSelectorController[] schemes = FindObjectsOfType<ThemeSelectorController>();
		for (int i = 0; i < schemes.Length; i++) {
			// Selectors are matched by theme name, so each one whose name equals the clicked theme
			// shows the mark and the rest hide it.
			schemes[i].isCurrent = (_themeName == schemes[i].themeName);
		}
	}
	
	public string themeName{
		get {
			return _themeName;
		}
		set {
			_themeName = value;
			DisplayTheme();
		}
	}
	
	public bool isCurrent{
		get {
			return _isCurrent;
		}
		set {
			_isCurrent = value;
			
			selectedImage.gameObject.SetActive(_isCurrent);
		}
	}
	
	private void DisplayTheme() {
		textThemeName.text = _themeName;
		RawImage[] images = GetComponentsInChildren<RawImage>();
		for (int i = 0; i < images.Length; i++) {
			// Each RawImage's GameObject name is the key passed to GetColor32 together with the
			// theme name.
			images[i].color = Singleton<ColourScheme>.Instance.GetColor32(images[i].name, _themeName);
		}
	}
}

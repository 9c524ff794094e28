/*
 * Builds the theme list in Awake. It clears the placeholder children of menuContent, then adds one
 * ThemeSelectorController for each scheme, with "default" always first and marked if it is the
 * current scheme.
 */
using UnityEngine;
using UnityEngine.UI;

public class ThemesMenuController : MonoBehaviour
{
	[RequiredField]
	public Transform menuContent;
	[RequiredField]
	public ThemeSelectorController buttonPrefab;
	protected ScrollRect scrollRect;
	protected RectTransform contentPanel;
	
	void Awake () {
	
		contentPanel = (RectTransform)menuContent;
		scrollRect = GetComponent<ScrollRect>();
		
		// remove existing children (sample items)
		foreach (Transform child in menuContent)
		{
			// Destroy takes effect at the end of the frame, so the old children remain briefly
			// beside the new buttons.
			Destroy(child.gameObject);
		}
		
		ThemeSelectorController newTheme = Instantiate(buttonPrefab);
		// Passing false keeps the prefab's local layout instead of its world position.
		newTheme.transform.SetParent(menuContent, false);
		newTheme.themeName = "default";
		newTheme.isCurrent = (Singleton<ColourScheme>.Instance.currentScheme == "default");
		
		foreach( string key in Singleton<ColourScheme>.Instance.schemes)
		{
			// The "default" theme was already added at the top, so it is skipped here to avoid
			// listing it twice.
			if(key != "default") {
				newTheme = Instantiate(buttonPrefab);
				newTheme.transform.SetParent(menuContent, false);
				newTheme.themeName = key;
				newTheme.isCurrent = (Singleton<ColourScheme>.Instance.currentScheme == key);
			}
		}
	}
}

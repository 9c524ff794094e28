/*
 * Fills a text with completed/total levels for one level file, such as 3/20, using counts from
 * CompletedLevelInfo.
 */
using UnityEngine;
using UnityEngine.UI;


public class LevelsCompletedController : MonoBehaviour {
	public string levelFile;

	[SerializeField]
	[RequiredField]
	private Text textField;

	void Start()
	{
		int allLevels = 0;
		int levelsComplete = 0;
		CompletedLevelInfo.GetCompletedLevelInfo (levelFile, out allLevels, out levelsComplete);
		textField.text = (levelsComplete + "/" + allLevels);
	}
}

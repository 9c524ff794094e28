using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Lists the levels of one level file as menu buttons; choosing one opens it, with the file's
/// levels as the list that follows it.
/// </summary>
public class LevelsMenuController : MonoBehaviour
{
	public string levelFile;
	[RequiredField]
	public Transform menuContent;
	[RequiredField]
	public MenuButtonController buttonPrefab;

	private List<string> levels = new List<string>();

	void Awake () {
		XmlDocument xml = new XmlDocument();
		xml.LoadXml(Resources.Load<TextAsset>("levels/" + levelFile).ToString());

		// As CompletedLevelInfo counts them, only levels with a file are listed.
		foreach (XmlNode levelNode in xml.GetElementsByTagName ("level")) {
			string levelFileName = levelNode.Attributes ["file"].Value;
			if (levelFileName.Length > 0) {
				levels.Add(levelFileName);
				GameLevel level = GameLevel.BuildLevel(Resources.Load<TextAsset>("levels/" + levelFileName).ToString(), levelFileName, levelFile);

				MenuButtonController newButton = Instantiate(buttonPrefab);
				newButton.transform.SetParent(menuContent, false);
				newButton.xmlFile = levelFileName;
				newButton.displayName = level.displayName;
				newButton.displayDesc = level.displayDescription;
				newButton.OnSelect += new MenuButtonController.OnSelectEvent(LevelSelected);
			}
		}
	}

	private void LevelSelected(MenuButtonController button) {
		Singleton<GameState>.Instance.LevelList = levels;
		Singleton<GameState>.Instance.nextLevelName = button.xmlFile;
		Singleton<GameState>.Instance.nextLevelAchievementGroup = levelFile;
		SceneManager.LoadScene("mainlevel");
	}
}

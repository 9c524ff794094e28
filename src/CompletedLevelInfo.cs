/*
 * Counts the levels listed in a level-group XML resource and how many of them have a positive high
 * score saved in player preferences. Both counts stay zero if the resource is missing.
 */
using System.Xml;
using UnityEngine;

public class CompletedLevelInfo {
	public static void GetCompletedLevelInfo(string levelGroupName, out int levelMaxCount, out int levelCompletedCount) {
		TextAsset xmlAsset = Resources.Load<TextAsset>("levels/" + levelGroupName);
		levelMaxCount = 0;
		levelCompletedCount = 0;
		if (xmlAsset == null) {
			Debug.Log ("xml file:" + levelGroupName + " not found");
			return;
		}
		var xml = new XmlDocument();
		xml.LoadXml(xmlAsset.ToString());
		XmlNodeList levelList = xml.GetElementsByTagName ("level");
		string levelFileName;
		foreach (XmlNode levelNode in levelList)
		{
			levelFileName = levelNode.Attributes ["file"].Value;
			// Entries with an empty file attribute are not counted at all.
			if (levelFileName.Length > 0) {
				levelMaxCount++;
				if (PlayerPrefs.GetInt (GameLevel.HISCORE_PREFS + levelFileName, 0) > 0) {
					levelCompletedCount++;
				}
			}
		}
	}
}

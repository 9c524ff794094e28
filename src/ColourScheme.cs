/*
 * Loads every named colour scheme from the config/colours XML resource on Awake, storing each
 * scheme's colours and three frame indices, and tracks the active scheme name. Colour and frame
 * lookups use the active scheme unless another is given. An unknown scheme, or an entry missing
 * from the scheme, falls back to "default". ReloadScheme reads the "scheme" player preference and
 * the currentScheme setter writes it, and both substitute "default" for an unknown name. The
 * object survives scene loads, so later scenes keep using the same instance.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public class ColourScheme : Singleton<ColourScheme> {
	private Dictionary<string, Dictionary<string, Color32>> _schemes;
	private Dictionary<string, Dictionary<string, int>> _frames;
	public List<string> schemes;
	private string _currentScheme = "default";

	void Awake() {
		DontDestroyOnLoad (this);
		TextAsset xmlAsset = Resources.Load<TextAsset>("config/colours");
		XmlDocument xml = new XmlDocument();
		xml.LoadXml(xmlAsset.ToString());
		_schemes = new Dictionary<string, Dictionary<string, Color32>>();
		schemes = new List<string>();
		_frames = new Dictionary<string, Dictionary<string, int>>();

		XmlNodeList scheme_list = xml.GetElementsByTagName ("scheme");
		for (int i = 0; i < scheme_list.Count; ++i) {
			string schemeName = scheme_list[i].Attributes["name"].Value;
			// Dictionary.Add throws on a repeated key, so scheme names in the XML must be unique.
			_schemes.Add(schemeName, new Dictionary<string, Color32>());
			schemes.Add (schemeName);
			// Frame indices default to the board's own unless the scheme element overrides them.
			int upframe = GameLayoutBuilder.DEFAULTFRAME, selectframe = GameLayoutBuilder.DEFAULTSELFRAME, hintframe = GameLayoutBuilder.DEFAULTHINT;
			if (scheme_list[i].Attributes["frame"] != null) {
				upframe = int.Parse (scheme_list[i].Attributes["frame"].Value);
			}
			if (scheme_list[i].Attributes["selected_frame"] != null) {
				selectframe = int.Parse (scheme_list[i].Attributes["selected_frame"].Value);
			}
			if (scheme_list[i].Attributes["hint_frame"] != null) {
				hintframe = int.Parse (scheme_list[i].Attributes["hint_frame"].Value);
			}
			_frames.Add(schemeName, new Dictionary<string, int>());
			_frames[schemeName].Add("frame", upframe);
			_frames[schemeName].Add("selected_frame", selectframe);
			_frames[schemeName].Add("hint_frame", hintframe);

			// Every child node is read as a colour with a name and r, g, b, a attributes.
			// byte.Parse throws on values outside 0 to 255.
			XmlNodeList c_list = scheme_list[i].ChildNodes;
			for (int j = 0; j < c_list.Count; ++j) {
				Color32 newColour = new Color32(
					byte.Parse (c_list[j].Attributes["r"].Value),
					byte.Parse (c_list[j].Attributes["g"].Value),
					byte.Parse (c_list[j].Attributes["b"].Value),
					byte.Parse (c_list[j].Attributes["a"].Value));
				_schemes[schemeName].Add(c_list[j].Attributes["name"].Value, newColour);
			}
		}
		// Runs after the scheme list is filled, since ReloadScheme checks the saved name against
		// it.
		ReloadScheme ();
	}
	
	public void ReloadScheme() {
		_currentScheme = PlayerPrefs.GetString ("scheme", "default");
		if (!schemes.Contains(_currentScheme)) {
			_currentScheme = "default";
		}
	}

	public string currentScheme {
		get { return _currentScheme; }
		set {
			_currentScheme = value;
			if (!_schemes.ContainsKey(_currentScheme)) {
				_currentScheme = "default";
			}
			// Saved at once, so a later ReloadScheme restores this choice.
			PlayerPrefs.SetString("scheme", _currentScheme);
		}
	}

	public int GetFrameIndex(string frameName) {
		return GetFrameIndex (frameName, _currentScheme);
	}
	
	public int GetFrameIndex(string frameName, string schemeName) {
		// ensure name is valid, otherwise get fallback
		if (!_frames.ContainsKey (schemeName)) {
			schemeName = "default";
		}
		if (_frames[schemeName].ContainsKey (frameName)) {
			return _frames[schemeName][frameName];
		}
		return _frames["default"][frameName];
	}
	
	public Color32 GetColor32 (string colourName) {
		return GetColor32 (colourName, _currentScheme);
	}

	public Color32 GetColor32(string colourName, string schemeName) {
		// ensure name is valid, otherwise get fallback
		if (!_schemes.ContainsKey (schemeName)) {
			schemeName = "default";
		}
		if (_schemes[schemeName].ContainsKey (colourName)) {
			return _schemes[schemeName][colourName];
		}
		// A scheme need only list the colours it changes, and the rest come from the default
		// scheme.
		return _schemes["default"][colourName];
	}
}

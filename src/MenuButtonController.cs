/*
 * Backs one level-select button: setting xmlFile loads that level's saved best score and move
 * count from PlayerPrefs into its texts, and the name and description setters write straight into
 * their labels. Selected forwards a click to the OnSelect listeners, passing the button itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuButtonController : MonoBehaviour {

	public	Text		textName;
	public	Text		textDesc;
	[RequiredField]
	public	Text		textScore;
	[RequiredField]
	public	Text		textMoves;

	[RequiredField]
	public	Text		textScoreLabel;
	[RequiredField]
	public	Text		textMovesLabel;


	public delegate	void OnSelectEvent(MenuButtonController button);
	public	event	OnSelectEvent	OnSelect;

	private string _xmlFile;
	private string _displayName = "[unset]";
	private string _displayDesc = "[unset]";

	public	void	Selected() {
		// OnSelect is invoked without a null check, so a listener must be attached before the
		// button is clicked.
		OnSelect(this);
	}

	public string xmlFile {
		get {
			return _xmlFile;
		}
		set {
			_xmlFile = value;
			UpdateScores();
		}
	}
	private void UpdateScores() {
		if (_xmlFile != string.Empty) {
			int score = PlayerPrefs.GetInt (GameLevel.HISCORE_PREFS + _xmlFile, -1);
			// -1 is the default for a missing key, so a level never finished shows no number and
			// its label is hidden.
			if (score > -1) {
				textScore.text = score.ToString ();
				textScoreLabel.gameObject.SetActive (true);
			} else {
				textScore.text = string.Empty;
				textScoreLabel.gameObject.SetActive (false);
			}
			score = PlayerPrefs.GetInt (GameLevel.MOVESTAKEN_PREFS + _xmlFile, -1);
			if (score > -1) {
				textMoves.text = score.ToString ();
				textMovesLabel.gameObject.SetActive (true);
			} else {
				textMoves.text = string.Empty;
				textMovesLabel.gameObject.SetActive (false);
			}
		} else {
			textScore.text = string.Empty;
			textMoves.text = string.Empty;
		}

	}

	public	string	displayName {
		get {
			return _displayName;
		}
		set {
			_displayName = value;
			textName.text = _displayName;
		}
	}

	public	string	displayDesc {
		get {
			return _displayDesc;
		}
		set {
			_displayDesc = value;
			textDesc.text = _displayDesc;
		}
	}


}

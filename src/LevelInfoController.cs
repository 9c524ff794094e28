using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Panel shown when a level opens: loads the chosen level, shows its name, description and
/// gravity, and holds input until the player taps it to start the board.
/// </summary>
public class LevelInfoController : MonoBehaviour {

	[RequiredField]
	public Text levelName;
	[RequiredField]
	public Text levelDescription;
	[RequiredField]
	public GravityInfoController gravityInfo;

	public delegate void OnIsCompleteEvent();
	public event OnIsCompleteEvent IsComplete;

	void Awake() {
		GameState state = Singleton<GameState>.Instance;
		TextAsset levelAsset = Resources.Load<TextAsset>("levels/" + state.nextLevelName);
		state.loadedLevel = GameLevel.BuildLevel(levelAsset.ToString(), state.nextLevelName, state.nextLevelAchievementGroup);

		levelName.text = state.loadedLevel.displayName;
		levelDescription.text = state.loadedLevel.displayDescription;
		gravityInfo.SetGravity(state.loadedLevel.gravity);

		// Nothing is judged or selected until the board has been drawn.
		state.AddBlocking();
	}

	/// <summary>
	/// Wired to the panel's button. Clearing also drops blocking left behind by a level that was
	/// left mid-animation.
	/// </summary>
	public void Clicked() {
		Singleton<GameState>.Instance.ClearBlocking();
		gameObject.SetActive(false);
		IsComplete();
	}
}

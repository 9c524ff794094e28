/*
 * Shows the game score in this object's Text and counts up toward each new value sent by
 * GameState's ScoreChange event instead of jumping to it. The isTicking flag makes sure only one
 * counting coroutine runs at a time.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class ScoreBoardController : MonoBehaviour {
	
	/// <summary>
	/// Starts at -1 so that the ScoreUpdates(0) call in Start differs from it and draws the first
	/// 0.
	/// </summary>
	private long displayedScore = -1;
	private Text scoreBoard;
	private long actualScore;
	private bool isTicking;
	
	private const float TICKSPEED = 0.05f;
	
	void Start () {
		scoreBoard = GetComponent<Text>();
		Singleton<GameState>.Instance.ScoreChange += ScoreUpdates;
		ScoreUpdates(0L);
	}
	
	void OnDestroy () {
		if(Singleton<GameState>.Instance){
			Singleton<GameState>.Instance.ScoreChange -= ScoreUpdates;
		}
	}
	
	private void ScoreUpdates(long score) {
		actualScore = score;
		if(actualScore != displayedScore && !isTicking){
			isTicking = true;
			// The running coroutine reads actualScore on every pass, so updates that arrive
			// mid-count only change its target.
			StartCoroutine("MatchScoreBoard");
		}
	}
	
	private IEnumerator MatchScoreBoard() {
		while(actualScore != displayedScore){
			// It steps by 20, then by 10, then snaps to the target. Going from -1 to 35, the text
			// shows 19, 29 and then 35. A lower score falls to the else branch and snaps at once.
			if(actualScore > 20 + displayedScore){
				displayedScore += 20;
			} else if (actualScore > 10 + displayedScore){
				displayedScore += 10;
			} else {
				displayedScore = actualScore;
			}
			
			scoreBoard.text = displayedScore.ToString();
			yield return new WaitForSeconds(TICKSPEED);
		}
		isTicking = false;
	}
}

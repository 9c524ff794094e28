/*
 * Holds the shared play state as a singleton: the level to load next, the level list, score and
 * move counters whose setters notify listeners, and a count of running animations. Animations call
 * AddBlocking when they start and RemoveBlocking when they end, and the player may select only
 * while that count is zero.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameState : Singleton<GameState> {

	public string nextLevelName;
	public string nextLevelAchievementGroup;

	public List<string> LevelList;
	public GameLevel loadedLevel;

	public delegate void OnScoreChangeEvent(long score);
	public delegate void OnMovesChangeEvent(long moveCount);

	public event OnScoreChangeEvent	ScoreChange;
	public event OnMovesChangeEvent MovesChange;

	private bool _enableMusic = true;

	public bool enableMusic { get { return _enableMusic; } set { _enableMusic = value; } }

	/// <summary>
	/// Counts animations in flight; CanUserSelect treats zero as idle.
	/// </summary>
	private int _blockingItems = 0;
	private int _gameScore = 0;
	private int _moveCount = 0;

	public long cascadeChain = 0;

	public int moveCount {
		get {
			return this._moveCount;
		}
		set {
			this._moveCount = value;

			if (MovesChange != null){
				MovesChange(_moveCount);
			}
		}
	}

	public int gameScore {
		get {
			return this._gameScore;
		}
		set {
			// Every assignment raises ScoreChange, even one that keeps the same value, so the `+=`
			// in IconController updates listeners at once.
			this._gameScore = value;

			if (ScoreChange != null){
				ScoreChange(_gameScore);
			}
		}
	}

	public bool CanUserSelect() {
		return _blockingItems == 0;
	}
	/// <summary>
	/// Resets the counter outright; an animation still running then stops its decrement at zero.
	/// </summary>
	public void ClearBlocking() {
		_blockingItems = 0;
	}

	public void AddBlocking() {
		_blockingItems++;
	}

	public void RemoveBlocking() {
		// The guard stops the count going below zero when ClearBlocking has already reset it while
		// an animation was still running.
		if (_blockingItems > 0) {
			_blockingItems--;
		}
	}


}

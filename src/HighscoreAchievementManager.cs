/*
 * Sends scores and achievements to Google Play Games. One persistent instance maps each score
 * type to the leaderboard the trophy screen reads and each achievement type to its achievement.
 * Callers submit scores only when connected or when the player has just agreed to sign in, so a
 * score submitted while disconnected signs in first and is submitted once that succeeds.
 * Achievements are reported whatever the player chose, so they are unlocked only while connected.
 */
using UnityEngine;
using System;

public class HighscoreAchievementManager : MonoBehaviour {
	public static HighscoreAchievementManager Instance { get; private set; }

	public enum ScoreType {
		Total,
		Potion,
		Tasks
	}

	public enum AchievementType {
		business,
		recipes,
		completionist
	}

	void Awake() {
		if(Instance != null && Instance != this) {
			Destroy(gameObject);
			return;
		}

		DontDestroyOnLoad(gameObject);
		Instance = this;
	}

	void OnDestroy() {
		if(Instance == this) {
			Instance = null;
		}
	}

	public void SubmitScore(int score, ScoreType type) {
		string leaderBoardID = GetLeaderBoardID(type);

		if(GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED) {
			GooglePlayManager.Instance.SubmitScore(leaderBoardID, score);
			return;
		}

		Action<GooglePlayConnectionResult> onConnected = null;
		onConnected = result => {
			GooglePlayConnection.ActionConnectionResultReceived -= onConnected;
			if(result.IsSuccess) {
				GooglePlayManager.Instance.SubmitScore(leaderBoardID, score);
			} else {
				Debug.Log("Score not submitted, sign-in failed: " + leaderBoardID);
			}
		};
		GooglePlayConnection.ActionConnectionResultReceived += onConnected;
		GooglePlayConnection.Instance.Connect();
	}

	public void ReportAchievement(AchievementType type) {
		if(GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED) {
			GooglePlayManager.Instance.UnlockAchievement(GetAchievementID(type));
		} else {
			Debug.Log("Achievement not reported, not connected: " + type);
		}
	}

	private static string GetLeaderBoardID(ScoreType type) {
		switch(type) {
		case ScoreType.Total:
			return "YOUR_TOTAL_LEADERBOARD_ID";
		case ScoreType.Potion:
			return "YOUR_POTION_LEADERBOARD_ID";
		default:
			return "YOUR_TASKS_LEADERBOARD_ID";
		}
	}

	private static string GetAchievementID(AchievementType type) {
		switch(type) {
		case AchievementType.business:
			return "YOUR_BUSINESS_ACHIEVEMENT_ID";
		case AchievementType.recipes:
			return "YOUR_RECIPES_ACHIEVEMENT_ID";
		default:
			return "YOUR_COMPLETIONIST_ACHIEVEMENT_ID";
		}
	}
}

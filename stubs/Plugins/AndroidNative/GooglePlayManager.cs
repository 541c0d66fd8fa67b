// Stand-in for the Android plugin's Google Play Games services (GooglePlayManager, leaderboards,
// scores, achievements): a plain leaderboard service kept in memory. Each leaderboard keeps the
// best submitted score per player and ranks them, highest first. The achievements and
// leaderboards screens log what they would show.
using System;
using System.Collections.Generic;
using System.Linq;
using SA.Common.Pattern;
using UnityEngine;

public enum GPBoardTimeSpan
{
	ALL_TIME
}

public enum GPCollectionType
{
	GLOBAL
}

public class GooglePlayResult
{
	public bool IsSucceeded { get; private set; }

	internal GooglePlayResult(bool isSucceeded) { IsSucceeded = isSucceeded; }
}

public class GPScore
{
	public long LongScore { get; private set; }
	public GPPlayer Player { get; private set; }

	internal GPScore(long score, GPPlayer player)
	{
		LongScore = score;
		Player = player;
	}
}

public class GPLeaderBoard
{
	internal readonly string id;

	// Best score per player name, in order of first submission (the order of ties).
	internal readonly Dictionary<string, long> best = new Dictionary<string, long>();

	internal GPLeaderBoard(string id) { this.id = id; }

	internal IEnumerable<KeyValuePair<string, long>> Ranked() { return best.OrderByDescending(pair => pair.Value); }

	/// <summary>The score at a 1-based rank, or null past the end. Every time span and collection
	/// answers from the same list.</summary>
	public GPScore GetScore(int rank, GPBoardTimeSpan timeSpan, GPCollectionType collection)
	{
		if (rank > best.Count) return null;
		KeyValuePair<string, long> entry = Ranked().ElementAt(rank - 1);
		return new GPScore(entry.Value, new GPPlayer(entry.Key));
	}
}

public class GooglePlayManager : Singleton<GooglePlayManager>
{
	public static event Action<GooglePlayResult> ActionScoresListLoaded;

	readonly Dictionary<string, GPLeaderBoard> leaderBoards = new Dictionary<string, GPLeaderBoard>();
	readonly List<string> unlockedAchievements = new List<string>();

	static GooglePlayManager()
	{
		Engine.OnReset += () => ActionScoresListLoaded = null;
	}

	public GPLeaderBoard GetLeaderBoard(string leaderboardId)
	{
		GPLeaderBoard board;
		if (!leaderBoards.TryGetValue(leaderboardId, out board)) leaderBoards[leaderboardId] = board = new GPLeaderBoard(leaderboardId);
		return board;
	}

	public void LoadTopScores(string leaderboardId, GPBoardTimeSpan timeSpan, GPCollectionType collection, int maxResults)
	{
		GetLeaderBoard(leaderboardId);
		ActionScoresListLoaded?.Invoke(new GooglePlayResult(true));
	}

	/// <summary>Keeps the score for the signed-in player when it beats their best.</summary>
	public void SubmitScore(string leaderboardId, long score)
	{
		string player = GooglePlayConnection.Player.name;
		Dictionary<string, long> best = GetLeaderBoard(leaderboardId).best;
		long old;
		if (!best.TryGetValue(player, out old) || score > old) best[player] = score;
		Debug.Log("[google play] score " + score + " submitted to " + leaderboardId);
	}

	public void UnlockAchievement(string achievementId)
	{
		if (unlockedAchievements.Contains(achievementId)) return;
		unlockedAchievements.Add(achievementId);
		Debug.Log("[google play] achievement unlocked: " + achievementId);
	}

	public void ShowAchievementsUI()
	{
		Debug.Log("[google play] achievements screen: " + (unlockedAchievements.Count == 0 ? "none unlocked" : string.Join(", ", unlockedAchievements.ToArray())));
	}

	public void ShowLeaderBoardsUI()
	{
		Debug.Log("[google play] leaderboards screen" + (leaderBoards.Count == 0 ? ": no leaderboards" : string.Empty));
		foreach (GPLeaderBoard board in leaderBoards.Values)
		{
			string[] lines = board.Ranked().Select((pair, i) => (i + 1) + ". " + pair.Key + " " + pair.Value).ToArray();
			Debug.Log("[google play] " + board.id + ": " + (lines.Length == 0 ? "no scores" : string.Join(", ", lines)));
		}
	}
}

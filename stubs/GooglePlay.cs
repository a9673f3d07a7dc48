// Stand-in for the Google Play games plug-in and the sharing utility: sign-in is whatever the host sets,
// leaderboards live in memory and answer at once, achievements and screens are only recorded.
using System;
using System.Collections.Generic;

/// <summary>
/// SubmitScore records the player's name and keeps each player's best score on a board that is
/// created on first use; when a score rises, the board is re-sorted and ranks are renumbered from
/// 1. LoadTopScores creates the board if needed and raises ActionScoreRequestReceived inside the
/// call. After that, GetLeaderBoard, GetScore and GetCurrentPlayerScore read the board and ignore
/// span and collection. Reset puts a new singleton instance in place.
/// </summary>
public enum GPConnectionState
{
	STATE_DISCONNECTED,
	STATE_CONNECTED,
}

public enum GPBoardTimeSpan
{
	ALL_TIME,
	WEEK,
}

public enum GPCollectionType
{
	GLOBAL,
}

public static class GooglePlayConnection
{
	public static GPConnectionState state = GPConnectionState.STATE_DISCONNECTED;
}

public class SA_Singleton<T> where T : new()
{
	public static T instance = new T();
}

public static class SA_StatusBar
{
	public static string text = "";
}

public class GooglePlayResult
{
}

public class GooglePlayerTemplate
{
	public string name;
}

public class GPScore
{
	public int rank;
	public long score;
	public string playerId;
}

public class GPLeaderBoard
{
	// Best score per player, highest first; the same board serves every time span.
	public List<GPScore> scores = new List<GPScore>();

	public GPScore GetScore(int rank, GPBoardTimeSpan span, GPCollectionType collection)
	{
		if (rank < 1 || rank > scores.Count)
			return null;
		return scores[rank - 1];
	}

	public GPScore GetCurrentPlayerScore(GPBoardTimeSpan span, GPCollectionType collection)
	{
		return scores.Find(s => s.playerId == SA_Singleton<GooglePlayManager>.instance.playerId);
	}

	public void Submit(string playerId, long score)
	{
		GPScore old = scores.Find(s => s.playerId == playerId);
		if (old != null && old.score >= score)
			return;
		if (old == null)
			scores.Add(old = new GPScore { playerId = playerId });
		old.score = score;
		scores.Sort((a, b) => b.score.CompareTo(a.score));
		for (int i = 0; i < scores.Count; i++)
			scores[i].rank = i + 1;
	}
}

public class GooglePlayManager
{
	public static event Action<GooglePlayResult> ActionScoreRequestReceived;

	// The signed-in player; the host may change them.
	public string playerId = "me";
	public string playerName = "Player";

	public Dictionary<string, GPLeaderBoard> leaderBoards = new Dictionary<string, GPLeaderBoard>();
	public Dictionary<string, string> playerNames = new Dictionary<string, string>();
	public HashSet<string> unlockedAchievements = new HashSet<string>();
	public Dictionary<string, int> achievementSteps = new Dictionary<string, int>();
	public int leaderBoardsShown;
	public int achievementsShown;

	public void LoadTopScores(string leaderboardId, GPBoardTimeSpan span, GPCollectionType collection, int maxResults)
	{
		Board(leaderboardId);
		if (ActionScoreRequestReceived != null)
			ActionScoreRequestReceived(new GooglePlayResult());
	}

	public GPLeaderBoard GetLeaderBoard(string leaderboardId)
	{
		GPLeaderBoard board;
		leaderBoards.TryGetValue(leaderboardId, out board);
		return board;
	}

	public GooglePlayerTemplate GetPlayerById(string id)
	{
		string name;
		playerNames.TryGetValue(id, out name);
		return new GooglePlayerTemplate { name = name };
	}

	public void SubmitScore(string leaderboardId, long score)
	{
		SubmitScore(leaderboardId, playerId, playerName, score);
	}

	// Host side: another player's score.
	public void SubmitScore(string leaderboardId, string id, string name, long score)
	{
		playerNames[id] = name;
		Board(leaderboardId).Submit(id, score);
	}

	public void UnlockAchievement(string achievementId)
	{
		unlockedAchievements.Add(achievementId);
	}

	public void IncrementAchievement(string achievementId, int steps)
	{
		int cur;
		achievementSteps.TryGetValue(achievementId, out cur);
		achievementSteps[achievementId] = cur + steps;
	}

	public void ShowLeaderBoardsUI()
	{
		leaderBoardsShown++;
	}

	public void ShowAchievementsUI()
	{
		achievementsShown++;
	}

	// Host side: a fresh plug-in, signed out, with no listeners.
	public static void Reset()
	{
		ActionScoreRequestReceived = null;
		SA_Singleton<GooglePlayManager>.instance = new GooglePlayManager();
		GooglePlayConnection.state = GPConnectionState.STATE_DISCONNECTED;
	}

	GPLeaderBoard Board(string leaderboardId)
	{
		if (!leaderBoards.ContainsKey(leaderboardId))
			leaderBoards[leaderboardId] = new GPLeaderBoard();
		return leaderBoards[leaderboardId];
	}
}

public static class UM_ShareUtility
{
	public static string lastCaption;
	public static string lastMessage;

	public static void ShareMedia(string caption, string message)
	{
		lastCaption = caption;
		lastMessage = message;
	}
}

/// <summary>
/// Leaderboard and achievements through Google Play.
/// </summary>
public static class CLBnAM
{
	/// <summary>
	/// The one leaderboard id behind every score this game submits; the example also reads and
	/// seeds the board under this id.
	/// </summary>
	public const string leaderboardId = "YOUR_LEADERBOARD_ID";

	public static void UnlockAchievement(enumAchievement achievement)
	{
		// The id sent is the enum member's name, for example "KillBoss2000".
		SA_Singleton<GooglePlayManager>.instance.UnlockAchievement(achievement.ToString());
	}

	public static void IncreaseAchievement(enumAchievement achievement, int count)
	{
		SA_Singleton<GooglePlayManager>.instance.IncrementAchievement(achievement.ToString(), count);
	}

	public static void SubmitScore(int score)
	{
		// Submits under the signed-in player of the Google Play manager singleton.
		SA_Singleton<GooglePlayManager>.instance.SubmitScore(leaderboardId, score);
	}

	public static void ShowLeaderboard()
	{
		SA_Singleton<GooglePlayManager>.instance.ShowLeaderBoardsUI();
	}

	public static void ShowAchievement()
	{
		SA_Singleton<GooglePlayManager>.instance.ShowAchievementsUI();
	}
}

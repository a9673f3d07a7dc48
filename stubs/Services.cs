// Stand-ins for the game's ad service (CADManager) and real-time ranking server (CRealTimeRank): they record what
// the game asks of them and show or send nothing.

public enum enumBannerMode
{
	none,
	pause,
}

public class CADManager
{
	public static enumBannerMode mode = enumBannerMode.none;
	public static CADManager instance = new CADManager();

	// How many times the game asked for an interstitial ad.
	public int requestCount;

	public void ShowCount(int count)
	{
		requestCount++;
	}
}

public static class CRealTimeRank
{
	public static int score;
	public static bool forcePush;
}

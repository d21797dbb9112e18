/// <summary>
/// Statistics of one round, logged when the round ends.
/// </summary>
public class RoundStatsTracker
{
	public static RoundStatsTracker instance = new RoundStatsTracker();

	private static readonly int[] scoreBuckets = new int[] { 0, 100, 500, 1000, 2500, 5000, 10000, 25000, 50000, 100000 };
	private static readonly int[] coinBuckets = new int[] { 0, 1, 25, 50, 100, 250, 500, 1000, 2500 };

	/// <summary>
	/// Running total of IncrementEarnedCoins since the last StartNewGame; nothing else resets it,
	/// so each round must begin with StartNewGame.
	/// </summary>
	private int coinsEarned;

	public void StartNewGame()
	{
		coinsEarned = 0;
	}

	public void IncrementEarnedCoins(int amt)
	{
		coinsEarned += amt;
	}

	public void FinishedGame(int score, int distance, int completedMissions)
	{
		// Sends bucket labels rather than raw numbers: a score of 750 gives "500-999", 30 coins
		// give "25-49" and 0 coins give "0"; missions go as the exact count.
		StatsTracking.logEvent("RoundFinished", new string[] { "Score", "Meters", "Coins", "MissionsCompleted" }, new string[] {
			StatsTracking.ToRange(score, scoreBuckets),
			StatsTracking.ToRange(distance, StatsTracking.metersPlayedBuckets),
			StatsTracking.ToRange(coinsEarned, coinBuckets),
			completedMissions.ToString() });
	}
}

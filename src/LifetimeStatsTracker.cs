using UnityEngine;

/// <summary>
/// The player's lifetime totals (games, meters, score, coins earned, goods bought), kept in
/// KeychainPrefs.
/// </summary>
public class LifetimeStatsTracker
{
	public static LifetimeStatsTracker instance = new LifetimeStatsTracker();

	private const string GAMES_KEY = "LifetimeGamesPlayed";
	private const string METERS_KEY = "LifetimeMetersPlayed";
	private const string SCORE_KEY = "LifetimeScorePlayed";
	private const string COINS_KEY = "LifetimeCoinsEarned";
	private const string GOODS_KEY = "LifetimeGoodsPurchased";

	private static void Add(string key, int amount)
	{
		KeychainPrefs.SetInt(key, KeychainPrefs.GetInt(key, 0) + amount);
	}

	public void IncrementGamesPlayed()
	{
		Add(GAMES_KEY, 1);
	}

	public void IncrementMetersPlayed(int distance)
	{
		Add(METERS_KEY, distance);
	}

	public void IncrementScorePlayed(int score)
	{
		Add(SCORE_KEY, score);
	}

	public void IncrementEarnedCoins(int amt)
	{
		Add(COINS_KEY, amt);
	}

	public void IncrementGoodsPurchased()
	{
		Add(GOODS_KEY, 1);
	}

	public double GetGamesPlayed()
	{
		return KeychainPrefs.GetInt(GAMES_KEY, 0);
	}

	public double GetMetersPlayed()
	{
		return KeychainPrefs.GetInt(METERS_KEY, 0);
	}

	public int GetCoinsEarned()
	{
		return KeychainPrefs.GetInt(COINS_KEY, 0);
	}

	/// <summary>
	/// Logs eventName with the lifetime games and meters buckets; earned is false when the
	/// milestone was bought rather than played for.
	/// </summary>
	public void LogLifetimeEvent(string eventName, bool earned)
	{
		StatsTracking.logEvent(eventName, new string[] { "GamesPlayed", "MetersToDate", "Earned" }, new string[] {
			StatsTracking.ToRange(GetGamesPlayed(), StatsTracking.gamesPlayedBuckets),
			StatsTracking.ToRange(GetMetersPlayed(), StatsTracking.metersPlayedBuckets),
			earned ? "Yes" : "No" });
	}
}

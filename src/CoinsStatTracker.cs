/// <summary>
/// Counts the coins collected from the start of a run to its end and logs the total.
/// </summary>
public class CoinsStatTracker
{
	public static CoinsStatTracker instance = new CoinsStatTracker();

	private static readonly int[] coinBuckets = new int[] { 0, 1, 25, 50, 100, 250, 500, 1000, 2500 };

	private bool tracking;
	private int coins;

	public void StartTracking()
	{
		tracking = true;
		coins = 0;
	}

	public void AddCoins(int amount)
	{
		if (tracking)
		{
			coins += amount;
		}
	}

	/// <summary>
	/// Logs the run's coins once; a second call without a new start does nothing.
	/// </summary>
	public void EndTracking()
	{
		if (!tracking)
		{
			return;
		}
		tracking = false;
		StatsTracking.logEvent("CoinsCollected", "Coins", StatsTracking.ToRange(coins, coinBuckets));
	}
}

using System.Text;
using UnityEngine;

/// <summary>
/// Analytics events: each event is written to the log with its parameters, and numbers are sent
/// as bucket ranges (ToRange) so they group well.
/// </summary>
public class StatsTracking
{
	public static int[] gamesPlayedBuckets = new int[] { 0, 1, 2, 3, 5, 10, 20, 50, 100, 250, 500, 1000 };
	public static int[] metersPlayedBuckets = new int[] { 0, 1000, 5000, 10000, 25000, 50000, 100000, 250000, 500000, 1000000 };
	public static int[] ratioBuckets = new int[] { 0, 1, 2, 3, 4, 5, 10 };

	private static int eventsSinceCommit;

	public static void logEvent(string eventName)
	{
		logEvent(eventName, new string[0], new string[0]);
	}

	public static void logEvent(string eventName, string key, string value)
	{
		logEvent(eventName, new string[] { key }, new string[] { value });
	}

	/// <summary>
	/// keys[i] is sent with values[i].
	/// </summary>
	public static void logEvent(string eventName, string[] keys, string[] values)
	{
		StringBuilder line = new StringBuilder("Event: ").Append(eventName);
		for (int i = 0; i < keys.Length && i < values.Length; i++)
		{
			line.Append(i == 0 ? " " : ", ").Append(keys[i]).Append('=').Append(values[i]);
		}
		Debug.Log(line.ToString());
		eventsSinceCommit++;
	}

	/// <summary>
	/// Closes the batch of events logged since the last commit.
	/// </summary>
	public static void CommitLogTransaction()
	{
		Debug.Log("Events committed: " + eventsSinceCommit);
		eventsSinceCommit = 0;
	}

	/// <summary>
	/// The bucket holding value, e.g. 7 in {0,1,5,10} gives "5-9"; a one-wide bucket gives its
	/// number, below the first bound "&lt;0", from the last bound on "10+".
	/// </summary>
	public static string ToRange(double value, int[] buckets)
	{
		if (value < buckets[0])
		{
			return "<" + buckets[0];
		}
		for (int i = 0; i < buckets.Length - 1; i++)
		{
			if (value < buckets[i + 1])
			{
				int last = buckets[i + 1] - 1;
				return last <= buckets[i] ? buckets[i].ToString() : buckets[i] + "-" + last;
			}
		}
		return buckets[buckets.Length - 1] + "+";
	}
}

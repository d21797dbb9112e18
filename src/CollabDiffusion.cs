using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Collaborative diffusion over a grid that trails the truck: columns of cellLength units behind
/// it, lanes of laneWidth units across the road. The goal cell, at the truck in the middle lane,
/// spreads a value that fades by decay per step. Every pursuing agent blocks its own cell and the
/// cells at its block offsets (x in lanes, y in columns toward the truck) for the others, so the
/// agents steer around each other while each climbs to the best neighbouring cell.
/// </summary>
public class CollabDiffusion : MonoBehaviour
{
	public static CollabDiffusion instance;

	public int columns = 15;
	public int lanes = 5;
	public float cellLength = 4f;
	public float laneWidth = 2f;
	public float decay = 0.8f;

	private Dictionary<GameObject, Vector2[]> agents = new Dictionary<GameObject, Vector2[]>();

	void Awake()
	{
		instance = this;
	}

	/// <summary>
	/// Registers or refreshes the agent and returns the centre of the cell it should head for, at
	/// its own height; Vector3.zero when there is no truck to chase.
	/// </summary>
	public Vector3 UpdatePursuingAgent(GameObject pursuer, Vector2[] blockOffsetSquares)
	{
		agents[pursuer] = blockOffsetSquares ?? new Vector2[0];
		if (Truck.instance == null)
		{
			return Vector3.zero;
		}
		Vector3 truckPos = Truck.instance.transform.position;

		bool[,] blocked = new bool[columns, lanes];
		foreach (KeyValuePair<GameObject, Vector2[]> agent in agents)
		{
			if (agent.Key == pursuer || agent.Key == null || !agent.Key.activeInHierarchy)
			{
				continue;
			}
			int col = Column(agent.Key.transform.position, truckPos);
			int lane = Lane(agent.Key.transform.position);
			Block(blocked, col, lane);
			foreach (Vector2 offset in agent.Value)
			{
				Block(blocked, col - (int)offset.y, lane + (int)offset.x);
			}
		}

		float[,] value = Diffuse(blocked);

		Vector3 myPos = pursuer.transform.position;
		int bestCol = Column(myPos, truckPos);
		int bestLane = Lane(myPos);
		int myCol = bestCol;
		int myLane = bestLane;
		for (int c = myCol - 1; c <= myCol + 1; c++)
		{
			for (int l = myLane - 1; l <= myLane + 1; l++)
			{
				if (c >= 0 && c < columns && l >= 0 && l < lanes && value[c, l] > value[bestCol, bestLane])
				{
					bestCol = c;
					bestLane = l;
				}
			}
		}
		return new Vector3(truckPos.x - bestCol * cellLength, myPos.y, (bestLane - lanes / 2) * laneWidth);
	}

	public void RemovePursuingAgent(GameObject pursuer)
	{
		agents.Remove(pursuer);
	}

	public void Reset()
	{
		agents.Clear();
	}

	private int Column(Vector3 pos, Vector3 truckPos)
	{
		return Mathf.Clamp(Mathf.RoundToInt((truckPos.x - pos.x) / cellLength), 0, columns - 1);
	}

	private int Lane(Vector3 pos)
	{
		return Mathf.Clamp(Mathf.RoundToInt(pos.z / laneWidth) + lanes / 2, 0, lanes - 1);
	}

	private void Block(bool[,] blocked, int col, int lane)
	{
		if (col >= 0 && col < columns && lane >= 0 && lane < lanes)
		{
			blocked[col, lane] = true;
		}
	}

	/// <summary>
	/// Spreads the goal's value through the free cells; each free cell ends up with decay raised to
	/// its step distance from the goal, and a blocked cell with 0.
	/// </summary>
	private float[,] Diffuse(bool[,] blocked)
	{
		float[,] value = new float[columns, lanes];
		value[0, lanes / 2] = 1f;
		for (int pass = 0; pass < columns + lanes; pass++)
		{
			for (int c = 0; c < columns; c++)
			{
				for (int l = 0; l < lanes; l++)
				{
					if (blocked[c, l] || (c == 0 && l == lanes / 2))
					{
						continue;
					}
					float best = 0f;
					if (c > 0) best = Mathf.Max(best, value[c - 1, l]);
					if (c < columns - 1) best = Mathf.Max(best, value[c + 1, l]);
					if (l > 0) best = Mathf.Max(best, value[c, l - 1]);
					if (l < lanes - 1) best = Mathf.Max(best, value[c, l + 1]);
					value[c, l] = best * decay;
				}
			}
		}
		return value;
	}
}

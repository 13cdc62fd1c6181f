using UnityEngine;

/// <summary>Trigonometry by whole degrees, and the lane choices a rider makes from the road's matrices (tile + lane * length).</summary>
public static class PhysicsHelpers
{
	public static float[] TrigonometrySineCache = new float[360];
	public static float[] TrigonometryCosineCache = new float[360];

	static PhysicsHelpers()
	{
		for (int i = 0; i < 360; i++)
		{
			TrigonometrySineCache[i] = Mathf.Sin(i * Mathf.Deg2Rad);
			TrigonometryCosineCache[i] = Mathf.Cos(i * Mathf.Deg2Rad);
		}
	}

	/// <summary>The lane, up to range lanes aside, with the fewest riders on this tile; the nearest one on a tie.</summary>
	public static int WhichRoadLaneIsLessCrowded(int roadLane, int tile, int mapLength, int[] blockage, int range)
	{
		return BestLane(roadLane, tile, mapLength, blockage, range, -1);
	}

	/// <summary>The lane, up to range lanes aside, most in the other riders' slipstream on this tile.</summary>
	public static int WhichRoadLaneHasLowestAirResistance(int roadLane, int tile, int mapLength, int[] airResistanceBubble, int range)
	{
		return BestLane(roadLane, tile, mapLength, airResistanceBubble, range, 1);
	}

	private static int BestLane(int roadLane, int tile, int mapLength, int[] matrix, int range, int sign)
	{
		int best = roadLane;
		for (int distance = 1; distance <= range; distance++)
		{
			for (int side = -1; side <= 1; side += 2)
			{
				int lane = roadLane + side * distance;
				if (lane >= 0 && lane < 9 && sign * matrix[tile + lane * mapLength] > sign * matrix[tile + best * mapLength])
				{
					best = lane;
				}
			}
		}
		return best;
	}
}

using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A stage's road: one road element per TMX tile, each climbing, descending or flat. Positions along the road are in scene
/// values; the gameplay works on half elements (GetRoadTileForGameplay), the gates and the ranking on whole ones.
/// </summary>
public class Map
{
	/// <summary>The rise of a light slope over one road element (a hard slope rises twice as much), in scene values.</summary>
	public const float HEIGHT_UNIT = 0.09f;

	public EtapeData EtapeData;
	public float RoadElementWidthInSceneValues = 1.28f;
	public List<Gate> Gates = new List<Gate>();
	public List<Gate> SprintGates = new List<Gate>();
	public List<Gate> MountainGates = new List<Gate>();
	public Gate FinishingLine;
	public GameObject RoadParent;
	public GameObject FirstPlaneParent;

	private MapRoadType[] roadTypes;
	private int[] heights;

	public Map(EtapeData etapeData, MapRoadType[] roadTypes)
	{
		EtapeData = etapeData;
		this.roadTypes = roadTypes;
		heights = new int[roadTypes.Length + 1];
		for (int i = 0; i < roadTypes.Length; i++)
		{
			heights[i + 1] = heights[i] + HeightStep(roadTypes[i]);
		}
		foreach (EtapeGateData gateData in etapeData.EtapeGatesData)
		{
			Gate gate = new Gate(gateData, new Vector2(gateData.StaticData.TilePosition * RoadElementWidthInSceneValues, 0f));
			Gates.Add(gate);
			if (gateData.StaticData.IsSprintGate())
			{
				SprintGates.Add(gate);
			}
			if (gateData.StaticData.IsMountainGate())
			{
				MountainGates.Add(gate);
			}
		}
		FinishingLine = Gates[Gates.Count - 1];
	}

	public int LengthInTiles
	{
		get { return roadTypes.Length; }
	}

	public float LengthInSceneValue
	{
		get { return LengthInTiles * RoadElementWidthInSceneValues; }
	}

	public EtapeGateData LastGateData
	{
		get { return FinishingLine.Data; }
	}

	public static int HeightStep(MapRoadType type)
	{
		if (MapBuilder.IsTileAscending(type))
		{
			return type == MapRoadType.HARD_ASC || type == MapRoadType.HARD_ASC_BEGIN || type == MapRoadType.HARD_ASC_END ? 2 : 1;
		}
		if (MapBuilder.IsTileDescending(type))
		{
			return type == MapRoadType.HARD_DESC || type == MapRoadType.HARD_DESC_BEGIN || type == MapRoadType.HARD_DESC_END ? -2 : -1;
		}
		return 0;
	}

	public MapRoadType GetRoadType(int roadElement)
	{
		return roadTypes[Mathf.Clamp(roadElement, 0, roadTypes.Length - 1)];
	}

	/// <summary>The road's type over the five elements around this one, by their average slope.</summary>
	public MapRoadType GetAverageRoadType(int roadElement)
	{
		int from = Mathf.Clamp(roadElement - 2, 0, roadTypes.Length - 1);
		int to = Mathf.Clamp(roadElement + 3, 0, roadTypes.Length);
		float slope = to > from ? (heights[to] - heights[from]) / (float)(to - from) : 0f;
		if (slope >= 1.5f)
		{
			return MapRoadType.HARD_ASC;
		}
		if (slope >= 0.5f)
		{
			return MapRoadType.LIGHT_ASC;
		}
		if (slope <= -1.5f)
		{
			return MapRoadType.HARD_DESC;
		}
		return slope <= -0.5f ? MapRoadType.LIGHT_DESC : MapRoadType.FLAT;
	}

	public int GetRoadTileForGameplay(float position)
	{
		return Mathf.Max(0, (int)(position / (RoadElementWidthInSceneValues * 0.5f)));
	}

	public float GetRoadHeight(float position)
	{
		int element = Mathf.Clamp((int)(position / RoadElementWidthInSceneValues), 0, roadTypes.Length - 1);
		float inElement = Mathf.Clamp01(position / RoadElementWidthInSceneValues - element);
		return (heights[element] + HeightStep(roadTypes[element]) * inElement) * HEIGHT_UNIT;
	}

	/// <summary>The road's slope at this position, in degrees (climbing is positive).</summary>
	public float GetRoadTilt(float position)
	{
		MapRoadType type = GetRoadType((int)(position / RoadElementWidthInSceneValues));
		return Mathf.Atan2(HeightStep(type) * HEIGHT_UNIT, RoadElementWidthInSceneValues) * Mathf.Rad2Deg;
	}

	public EtapeGateData GetGate(int tile)
	{
		for (int i = 0; i < Gates.Count; i++)
		{
			if (Gates[i].Data.StaticData.TilePosition == tile)
			{
				return Gates[i].Data;
			}
		}
		return null;
	}

	public void ResetGates()
	{
		EtapeData.Reset();
	}
}

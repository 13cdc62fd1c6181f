/*
 * Converts road types to and from the tile values used in TMX map data.
 */
using System;

public static class MapRoadType_TMXMapping
{
	public static string[] tmxValues = new string[] { "2", "4", "12", "6", "14", "40", "41" };

	public static MapRoadType GetMapRoadType(string tmx_value)
	{
		for(int i = 0; i < tmxValues.Length; ++i)
		{
			if (tmx_value.Equals(tmxValues[i]))
			{
				// The position of the match becomes the enum value, so tmxValues must follow
				// MapRoadType order. An unknown string gives FLAT.
				return (MapRoadType)i;
			}
		}
		return MapRoadType.FLAT;
	}

	public static string GetMapRoadString(MapRoadType type)
	{
		switch (type)
		{
		default:
		case MapRoadType.FLAT:
			return "2";
		case MapRoadType.LIGHT_ASC:
			return "4";
		case MapRoadType.LIGHT_DESC:
			return "12";
		case MapRoadType.HARD_ASC:
			return "6";
		case MapRoadType.HARD_DESC:
			return "14";
		}
	}
}

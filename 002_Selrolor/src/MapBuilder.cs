using System.Xml;
using UnityEngine;

/// <summary>
/// Builds a stage's map from its TMX (Tiled) file: the "Road" layer is one row of tiles, each gid a road type as
/// MapRoadType_TMXMapping names them; the scene gets the map's road and first-plane parents.
/// </summary>
public static class MapBuilder
{
	public static Map CreateMap(EtapeData etapeData, string tmxText)
	{
		XmlDocument tmx = new XmlDocument();
		tmx.LoadXml(tmxText);
		XmlNode data = tmx.SelectSingleNode("/map/layer[@name='Road']/data");
		string[] gids = data.InnerText.Split(new char[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries);
		MapRoadType[] roadTypes = new MapRoadType[gids.Length];
		for (int i = 0; i < gids.Length; i++)
		{
			roadTypes[i] = MapRoadType_TMXMapping.GetMapRoadType(gids[i].Trim());
		}

		Map map = new Map(etapeData, roadTypes);
		Singleton<PrefabDatabase>.Instance.GetPrefab("MapSpritesReferences_" + Singleton<GameDataManager>.Instance.AvailableEnvironments[0]);
		GameObject root = new GameObject("Map");
		map.RoadParent = new GameObject("Road");
		map.RoadParent.transform.SetParent(root.transform, false);
		map.FirstPlaneParent = new GameObject("FirstPlane");
		map.FirstPlaneParent.transform.SetParent(root.transform, false);
		return map;
	}

	public static bool IsTileAscending(MapRoadType type)
	{
		return type == MapRoadType.LIGHT_ASC || type == MapRoadType.HARD_ASC || type == MapRoadType.LIGHT_ASC_BEGIN || type == MapRoadType.LIGHT_ASC_END || type == MapRoadType.HARD_ASC_BEGIN || type == MapRoadType.HARD_ASC_END;
	}

	public static bool IsTileDescending(MapRoadType type)
	{
		return type == MapRoadType.LIGHT_DESC || type == MapRoadType.HARD_DESC || type == MapRoadType.LIGHT_DESC_BEGIN || type == MapRoadType.LIGHT_DESC_END || type == MapRoadType.HARD_DESC_BEGIN || type == MapRoadType.HARD_DESC_END;
	}
}

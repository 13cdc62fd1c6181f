using System.Collections.Generic;
using UnityEngine;

public class JerseyStaticData
{
	public int JerseyDataId;
	public int Cost;
	public string Name;
	public LeagueCategory League;
	public int JerseyPatternId;
	public Color[] JerseyColors = new Color[] { Color.white, Color.white, Color.white };
}

/// <summary>A rider: his kind, weight (kg) and skills on flat roads and in the mountains (0 to MAX_CYCLIST_SKILL_RATING).</summary>
public class CyclistStaticData
{
	public int CyclistId;
	public string Name;
	public CyclistType Type;
	public float Weight = 70f;
	public LeagueCategory LeagueLevel;
	public float StatFlatEase;
	public float StatMountainEase;
	public string Nationality;
	public string Portrait;
	public int Cost;
}

public class TeamStaticData
{
	public int TeamId;
	public string Name;
	public JerseyStaticData Jersey;
	public List<CyclistStaticData> Cyclists = new List<CyclistStaticData>();
}

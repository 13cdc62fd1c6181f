using System.Collections.Generic;

public class JerseyStaticData
{
	public int JerseyDataId;
	public int Cost;
	public string Name;
	public LeagueCategory League;
}

public class CyclistStaticData
{
	public int CyclistId;
	public string Name;
	public CyclistType Type;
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

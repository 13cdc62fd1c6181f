using System.Collections.Generic;

public class CareerStaticData
{
	public List<CompetitionStaticData> Competitions = new List<CompetitionStaticData>();
}

public class CompetitionStaticData
{
	public int CompetitionId;
	public string Name;
	public string NameLocalizationId;
	public int Order;
	public int MaxReplacementsAllowed;
	public List<EtapeStaticData> EtapeStaticDataList = new List<EtapeStaticData>();
	public int NumberOfEtapes;
	public List<int> RestDaysList = new List<int>();
	public List<int> ParticipatingTeamsIdList = new List<int>();
	public List<float> ParticipatingTeamsOverridenStrengthsList = new List<float>();
	public bool IsActive;
	public List<LeagueCategory> AllowedRiders = new List<LeagueCategory>();
	public int RecommendedTeamRating;
	public int RecommendedBikeLevel;
	public string LogoImageAssetBundle;
	public string LogoImageName;
	public string BoxImageName;

	public void InitializeDependencies()
	{
		EtapeStaticDataList.Sort((a, b) => a.EtapeNumber.CompareTo(b.EtapeNumber));
		NumberOfEtapes = EtapeStaticDataList.Count;
	}
}

public class EtapeStaticData
{
	public long EtapeId;
	public int EtapeNumber;
	public EtapeGateStaticData[] EtapeGatesStaticData = new EtapeGateStaticData[0];
}

public class EtapeGateStaticData
{
}

public class EtapeGateTypeStaticData
{
}

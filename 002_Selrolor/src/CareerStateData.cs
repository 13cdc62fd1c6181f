using System.Collections.Generic;
using System.Linq;
using TdF.Player;

/// <summary>The state of every career competition, and the one the player has selected.</summary>
public class CareerStateData
{
	public List<CompetitionStateData> Competitions = new List<CompetitionStateData>();

	private int selectedCompetitionId = -1;
	private int stagesPlayed;
	private int stagesWon;

	public CareerStateData(CareerStaticData staticData)
	{
		foreach (CompetitionStaticData competition in staticData.Competitions.OrderBy(c => c.Order))
		{
			Competitions.Add(new CompetitionStateData(competition));
		}
	}

	public void Init()
	{
		for (int i = 0; i < Competitions.Count; i++)
		{
			Competitions[i].Init();
		}
	}

	public void SetAsSaved()
	{
		for (int i = 0; i < Competitions.Count; i++)
		{
			Competitions[i].SetAsSaved();
		}
	}

	/// <summary>Reads every competition's saved progress from the profile.</summary>
	public void InitInside()
	{
		for (int i = 0; i < Competitions.Count; i++)
		{
			Competitions[i].LoadDynamicData(null);
		}
	}

	public CompetitionStateData FindCompetition(int competitionId)
	{
		return Competitions.Find(c => c.StaticData.CompetitionId == competitionId);
	}

	public CompetitionStaticData FindCompetitionStaticData(int competitionId)
	{
		CompetitionStateData competition = FindCompetition(competitionId);
		return competition != null ? competition.StaticData : null;
	}

	/// <summary>How much harder the career is in the player's season: the season's row of the difficulties sheet, the last row after it.</summary>
	public static float GetSeasonDifficultyMultiplier()
	{
		List<float> difficulties = Singleton<GameDataManager>.Instance.CareerSeasonsDifficultiesList;
		if (difficulties == null || difficulties.Count == 0)
		{
			return 1f;
		}
		int season = Singleton<PlayerProfile>.Instance.GetSeasonNumber();
		return difficulties[System.Math.Min(season, difficulties.Count) - 1];
	}

	/// <summary>The competition after the given one in the season; after the last one, the first one (a new season).</summary>
	public CompetitionStateData FindNextCompetition(int competitionId)
	{
		int index = Competitions.FindIndex(c => c.StaticData.CompetitionId == competitionId);
		return Competitions[(index + 1) % Competitions.Count];
	}

	public void SetSelectedCompetition(int competitionId)
	{
		selectedCompetitionId = competitionId;
	}

	public CompetitionStateData GetSelectedCompetition()
	{
		return FindCompetition(selectedCompetitionId);
	}

	/// <summary>The share of the season's stages the player has reached, in percent.</summary>
	public float GetOverallProgressionPercentage()
	{
		LVL1ProgressData progress = Singleton<PlayerProfile>.Instance.PlayerProgress.GetLVL1ProgressData();
		int reached = 0;
		int total = 0;
		for (int i = 0; i < Competitions.Count; i++)
		{
			long furthest = progress.GetFurthestEtapeId(Competitions[i].StaticData.CompetitionId);
			reached += Competitions[i].EtapesDataList.FindIndex(e => e.StaticData.EtapeId == furthest) + 1;
			total += Competitions[i].EtapesDataList.Count;
		}
		return total > 0 ? 100f * reached / total : 0f;
	}

	public void HandleWinRatioAnalytics(bool won)
	{
		stagesPlayed++;
		if (won)
		{
			stagesWon++;
		}
	}

	/// <summary>Reports the share of stages won since the last report.</summary>
	public void SendWinRatioAnalytics(bool resetCounters = true)
	{
		if (stagesPlayed > 0)
		{
			GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Career:WinRatio", 100f * stagesWon / stagesPlayed);
		}
		if (resetCounters)
		{
			stagesPlayed = 0;
			stagesWon = 0;
		}
	}
}

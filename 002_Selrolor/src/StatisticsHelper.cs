using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The race's statistics: the points each gate gives by rank under the competition's rules, and the rankings of the
/// race's riders (time, sprint and mountain), kept across the race.
/// </summary>
public class StatisticsHelper : Singleton<StatisticsHelper>
{
	public Cyclist[] TimeRanking = new Cyclist[0];
	public Cyclist[] SprintRanking = new Cyclist[0];
	public Cyclist[] MountainRanking = new Cyclist[0];

	/// <summary>The rankings at the start of a race, from the riders' competition so far.</summary>
	public void Init(List<Cyclist> cyclists)
	{
		TimeRanking = cyclists.OrderBy(c => c.Data.TotalTime).ToArray();
		SprintRanking = cyclists.OrderByDescending(c => c.Data.SprintPoints).ToArray();
		MountainRanking = cyclists.OrderByDescending(c => c.Data.MountainPoints).ToArray();
	}

	public void ReorderTimeRanking()
	{
		TimeRanking = TimeRanking.OrderBy(c => c.VirtualTotalTime).ToArray();
	}

	public void ReorderSprintRanking(Cyclist cyclist)
	{
		SprintRanking = SprintRanking.OrderByDescending(c => c.VirtualSprintPoints).ToArray();
	}

	public void ReorderMountainRanking(Cyclist cyclist)
	{
		MountainRanking = MountainRanking.OrderByDescending(c => c.VirtualMountainPoints).ToArray();
	}

	public int GetMainRankingIndex(Cyclist cyclist)
	{
		return Array.IndexOf(TimeRanking, cyclist);
	}

	/// <summary>The sprint points for that rank at the gate (rank 1 is the first; -1 asks for the first's points).</summary>
	public static int SprintPointForGate(EtapeStaticData etape, EtapeGateStaticData gate, int rank, int rawType)
	{
		EtapeGateTypeStaticData points = GetGateTypeData(rawType);
		if (points == null)
		{
			return 0;
		}
		if (gate.IsSprintGate())
		{
			return PointsForRank(points.SprintPoints, rank);
		}
		bool timeTrial = etape.Type == EtapeType.ETAPE_TIME_TRIAL || etape.Type == EtapeType.ETAPE_TEAM_TIME_TRIAL;
		return gate.IsFinishLine && !timeTrial ? PointsForRank(points.FinishLineSprintPoints, rank) : 0;
	}

	/// <summary>The mountain points for that rank at the gate, by its mountain category.</summary>
	public static int MountainPointForGate(EtapeStaticData etape, EtapeGateStaticData gate, int rank, int rawType)
	{
		EtapeGateTypeStaticData points = GetGateTypeData(rawType);
		int category = gate.Type - EtapeGateType.GATE_TYPE_MOUNTAIN_CATEGORY_4;
		if (points == null || !gate.IsMountainGate() || category >= points.MountainPoints.Length)
		{
			return 0;
		}
		return PointsForRank(points.MountainPoints[category], rank);
	}

	private static EtapeGateTypeStaticData GetGateTypeData(int rawType)
	{
		EtapeGateTypeStaticData data;
		return Singleton<GameDataManager>.Instance.EtapeGateTypeStaticDataDictionary.TryGetValue(rawType, out data) ? data : null;
	}

	private static int PointsForRank(int[] points, int rank)
	{
		int index = rank <= 0 ? 0 : rank - 1;
		return index < points.Length ? points[index] : 0;
	}
}

/// <summary>
/// The race's statistics: the points each gate gives by rank under the competition's rules, and the rankings of the
/// race's riders (time, sprint and mountain), kept across the race.
/// </summary>
public class StatisticsHelper : Singleton<StatisticsHelper>
{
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

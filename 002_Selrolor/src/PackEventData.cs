using System;
using System.Collections;
using System.Collections.Generic;
using TdF.ResourcesManagement;

/// <summary>
/// The player in a pack event: the points his races scored, which decide the pack he wins when the event ends, and the
/// teams of his last race in their finishing order.
/// </summary>
public class PackEventData
{
	public PackEventStaticData StaticData;
	public int CurrentScore;
	public List<string> LastRaceTeams = new List<string>();
	public List<int> LastRaceTeamsPositions = new List<int>();

	public PackEventData(PackEventStaticData staticData)
	{
		StaticData = staticData;
	}

	/// <summary>A race's points: those of the best finish rank (RankPoints) and the riders' sprint and mountain points.</summary>
	public void AchievedScore(int rank, int sprintPoints, int mountainPoints)
	{
		CurrentScore += StagePoints(StaticData.RankPoints, rank, sprintPoints, mountainPoints);
		Singleton<TdF.Player.PlayerProfile>.Instance.SaveMultiplayerStateData(null, true);
	}

	public static int StagePoints(int[] rankPoints, int rank, int sprintPoints, int mountainPoints)
	{
		return (rank >= 1 && rank <= rankPoints.Length ? rankPoints[rank - 1] : 0) + sprintPoints + mountainPoints;
	}

	/// <summary>The best pack whose points the score reached; null below the first.</summary>
	public ShopPackItem GetWonPack()
	{
		PackEventPackStaticData won = null;
		foreach (PackEventPackStaticData pack in StaticData.Packs)
		{
			if (CurrentScore >= pack.ScoreNeeded && (won == null || pack.ScoreNeeded > won.ScoreNeeded))
				won = pack;
		}
		return won != null ? Singleton<ItemDatabase>.Instance.GetItem(won.PackLabel) as ShopPackItem : null;
	}

	public string SaveToJSON()
	{
		Hashtable data = new Hashtable();
		data["EventID"] = StaticData.EventID;
		data["Score"] = CurrentScore;
		data["Teams"] = new ArrayList(LastRaceTeams);
		data["Positions"] = new ArrayList(LastRaceTeamsPositions);
		return MiniJSON.JsonEncode(data);
	}

	/// <summary>The saved event; null if none was saved or the event is gone from the static data.</summary>
	public static PackEventData FromJSON(string json)
	{
		Hashtable data = json != null ? MiniJSON.JsonDecode(json) as Hashtable : null;
		PackEventStaticData staticData = data != null ? Singleton<GameDataManager>.Instance.PackEventsStaticDataList.Find(e => e.EventID == data["EventID"].ToString()) : null;
		if (staticData == null)
			return null;
		PackEventData eventData = new PackEventData(staticData);
		eventData.CurrentScore = Convert.ToInt32(data["Score"]);
		foreach (object team in (IList)data["Teams"])
			eventData.LastRaceTeams.Add(team.ToString());
		foreach (object position in (IList)data["Positions"])
			eventData.LastRaceTeamsPositions.Add(Convert.ToInt32(position));
		return eventData;
	}
}

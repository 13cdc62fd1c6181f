using System;
using System.Collections.Generic;

namespace TdF.Player
{
	/// <summary>
	/// The player's career progress, kept in the profile: one LVL3 record per competition ("LVL3_id") and the
	/// LVL1 summary of all competitions ("LVL1").
	/// </summary>
	public class PlayerProgress
	{
		private const string LVL1_KEY = "LVL1";
		private const string LVL3_KEY_PREFIX = "LVL3_";

		private LVL1ProgressData lvl1ProgressData;
		private Dictionary<int, LVL3ProgressData> lvl3ProgressData = new Dictionary<int, LVL3ProgressData>();

		public LVL1ProgressData GetLVL1ProgressData()
		{
			if (lvl1ProgressData == null)
			{
				lvl1ProgressData = new LVL1ProgressData();
				lvl1ProgressData.LoadFromJSON(Singleton<PlayerProfile>.Instance.GetPropertyAsString(LVL1_KEY));
			}
			return lvl1ProgressData;
		}

		public void GetLVL3ProgressData(int competitionId, Action<LVL3ProgressData> callback)
		{
			LVL3ProgressData data;
			if (!lvl3ProgressData.TryGetValue(competitionId, out data))
			{
				data = new LVL3ProgressData(competitionId);
				// The objectives are the competition's; the profile keeps how far the player got with them.
				CompetitionStateData competition = Singleton<GameDataManager>.Instance.CareerStateData.FindCompetition(competitionId);
				data.ObjectivesData = competition.Objectives;
				data.StageObjectivesData = competition.StageObjectives;
				data.LoadFromJSON(Singleton<PlayerProfile>.Instance.GetPropertyAsString(LVL3_KEY_PREFIX + competitionId));
				lvl3ProgressData[competitionId] = data;
			}
			callback(data);
		}

		public void SaveLVL3ProgressData(LVL3ProgressData data, int competitionId, Action callback, bool saveOnlyLvl3)
		{
			lvl3ProgressData[competitionId] = data;
			data.ShouldBeSaved = false;
			PlayerProfile profile = Singleton<PlayerProfile>.Instance;
			profile.SetProperty(LVL3_KEY_PREFIX + competitionId, data.SaveToJSON());
			if (!saveOnlyLvl3)
			{
				GetLVL1ProgressData().Update(data);
				profile.SetProperty(LVL1_KEY, GetLVL1ProgressData().SaveToJSON());
			}
			profile.UpdateProfile(callback);
		}
	}
}

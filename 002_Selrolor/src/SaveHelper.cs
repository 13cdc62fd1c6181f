using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using FenvaLin.ResourcesManagement;
using Selrolor.TdF;
using Selrolor.WheelOfFortune;

/// <summary>
/// Reads the downloaded sheets (rows of column -> value) into the static-data classes.
/// A row fills the public fields and properties named like its columns; a sheet that was not downloaded gives null.
/// </summary>
public static class SaveHelper
{
	#region Teams, riders, career

	public static List<string> LoadStaticAvailableEnvironmentsNames()
	{
		return LoadColumn<string>("tdf_static_environments", "Name");
	}

	public static List<JerseyStaticData> LoadStaticJerseysData()
	{
		return LoadList<JerseyStaticData>("tdf_static_jerseys");
	}

	public static List<CyclistStaticData> LoadStaticCyclistsData()
	{
		return LoadList<CyclistStaticData>("tdf_static_cyclists");
	}

	/// <summary>Team rows name their jersey ("JerseyId") and riders ("CyclistsIds").</summary>
	public static List<TeamStaticData> LoadStaticTeamsData(List<CyclistStaticData> cyclists, List<JerseyStaticData> jerseys)
	{
		List<IDictionary<string, object>> rows = Rows("tdf_static_teams");
		if (rows == null)
			return null;

		List<TeamStaticData> teams = new List<TeamStaticData>();
		foreach (IDictionary<string, object> row in rows)
		{
			TeamStaticData team = MapRow<TeamStaticData>(row);
			int jerseyId = ToInt(row["JerseyId"]);
			team.Jersey = jerseys.Find(j => j.JerseyDataId == jerseyId);
			foreach (object id in (IList)row["CyclistsIds"])
			{
				int cyclistId = ToInt(id);
				team.Cyclists.Add(cyclists.Find(c => c.CyclistId == cyclistId));
			}
			teams.Add(team);
		}
		return teams;
	}

	/// <summary>Rows: "GateType" (the key) and the gate type's fields.</summary>
	public static Dictionary<int, EtapeGateTypeStaticData> LoadStaticEtapeGateTypesData()
	{
		List<IDictionary<string, object>> rows = Rows("tdf_static_etape_gate_types");
		if (rows == null)
			return null;

		Dictionary<int, EtapeGateTypeStaticData> gateTypes = new Dictionary<int, EtapeGateTypeStaticData>();
		foreach (IDictionary<string, object> row in rows)
			gateTypes[ToInt(row["GateType"])] = MapRow<EtapeGateTypeStaticData>(row);
		return gateTypes;
	}

	public static List<CyclistAIObjectiveStaticData> LoadCyclistAIObjectiveStaticDataList()
	{
		return LoadList<CyclistAIObjectiveStaticData>("tdf_static_ai_objectives");
	}

	/// <summary>One row per competition; its stages and their gates are nested in the row.</summary>
	public static CareerStaticData LoadStaticCareerData()
	{
		List<CompetitionStaticData> competitions = LoadList<CompetitionStaticData>("tdf_static_career");
		if (competitions == null)
			return null;

		CareerStaticData career = new CareerStaticData();
		career.Competitions = competitions;
		return career;
	}

	public static List<float> LoadCareerSeasonsDifficulties()
	{
		return LoadColumn<float>("tdf_static_career_seasons_difficulties", "Difficulty");
	}

	public static List<MultiplayerPlayerStaticData> LoadStaticTournamentsFakePlayersData()
	{
		return LoadList<MultiplayerPlayerStaticData>("tdf_static_fake_players");
	}

	/// <summary>One row per level, in order: "Level", "ExpRequiredForNextLevel", "Unlocks" naming what opens at that level (Clubs, OneOnOne, Staff),
	/// and what reaching it gives ("TrainingSlots", "TeamSlots", "HardCurrency").</summary>
	public static LevelStaticData LoadLevelStaticData()
	{
		List<IDictionary<string, object>> rows = Rows("tdf_static_levels");
		if (rows == null)
			return null;

		LevelStaticData levels = new LevelStaticData();
		levels.ExpRequiredForNextLevel = new int[rows.Count];
		levels.RewardsForLevels = new LevelStaticData.LevelRewards[Math.Max(0, rows.Count - 1)];
		for (int i = 0; i < rows.Count; i++)
		{
			if (i > 0)
				levels.RewardsForLevels[i - 1] = MapRow<LevelStaticData.LevelRewards>(rows[i]);
			levels.ExpRequiredForNextLevel[i] = ToInt(rows[i]["ExpRequiredForNextLevel"]);
			object unlocks;
			if (rows[i].TryGetValue("Unlocks", out unlocks) && !string.IsNullOrEmpty(unlocks as string))
				SetMember(levels, "LevelRequiredFor" + unlocks, rows[i]["Level"]);
		}
		return levels;
	}

	public static TicketsStaticData LoadTicketsStaticData()
	{
		return LoadSingle<TicketsStaticData>("tdf_static_tickets");
	}

	#endregion

	#region Events and multiplayer

	public static List<MultiRewardsConfig> LoadMultiRewardsConfig()
	{
		return LoadList<MultiRewardsConfig>("tdf_static_multi_rewards_config");
	}

	public static List<MultiEventStaticData> LoadEventsStaticData(string sheetLabel)
	{
		return LoadList<MultiEventStaticData>(sheetLabel);
	}

	public static List<CompetitionEventStaticData> LoadCompetitionEventsStaticData()
	{
		return LoadList<CompetitionEventStaticData>("tdf_static_competition_events");
	}

	public static List<PackEventStaticData> LoadPackEventsStaticData()
	{
		return LoadList<PackEventStaticData>("tdf_static_pack_events");
	}

	/// <summary>Rows: "EventId" and "EtapeId"; gives the stage ids of each event.</summary>
	public static Dictionary<string, List<long>> LoadBikePartsEventsStagesData()
	{
		List<IDictionary<string, object>> rows = Rows("tdf_static_bike_parts_events_stages");
		if (rows == null)
			return null;

		Dictionary<string, List<long>> stages = new Dictionary<string, List<long>>();
		foreach (IDictionary<string, object> row in rows)
		{
			string eventId = row["EventId"].ToString();
			if (!stages.ContainsKey(eventId))
				stages[eventId] = new List<long>();
			stages[eventId].Add(Convert.ToInt64(row["EtapeId"], CultureInfo.InvariantCulture));
		}
		return stages;
	}

	public static List<BikePartsEventPackStaticData> LoadBikePartsEventsPacksStaticData()
	{
		return LoadList<BikePartsEventPackStaticData>("tdf_static_bike_parts_events_packs");
	}

	public static List<BikePartsEventStaticData> LoadBikePartsEventsStaticData(List<BikePartsEventPackStaticData> packs, Dictionary<string, List<long>> stages)
	{
		return LoadList<BikePartsEventStaticData>("tdf_static_bike_parts_events");
	}

	public static List<DailyChallengeStaticData> LoadDailyChallengesStaticData()
	{
		return LoadList<DailyChallengeStaticData>("tdf_static_daily_challenges");
	}

	public static HeadToHeadStaticData LoadHeadToHeadStaticData()
	{
		return LoadSingle<HeadToHeadStaticData>("tdf_static_head_to_head");
	}

	public static List<BelviniaLeagueStaticData> LoadLeagueStaticDataList()
	{
		return LoadList<BelviniaLeagueStaticData>("tdf_static_leagues");
	}

	public static List<string> LoadFlagsStaticDataList()
	{
		return LoadColumn<string>("tdf_static_flags", "Name");
	}

	#endregion

	#region Tutorials, clans, shop, upgrades

	/// <summary>Rows are tutorial steps; the steps of one TutorialType, ordered by StepNumber, make one tutorial.</summary>
	public static List<TutorialStaticData> LoadTutorialsStaticDataList()
	{
		List<TutorialStepStaticData> steps = LoadList<TutorialStepStaticData>("tdf_static_tutorials");
		if (steps == null)
			return null;

		steps.Sort((a, b) => a.StepNumber.CompareTo(b.StepNumber));
		List<TutorialStaticData> tutorials = new List<TutorialStaticData>();
		foreach (TutorialStepStaticData step in steps)
		{
			TutorialStaticData tutorial = tutorials.Find(t => t.TutorialType == step.TutorialType);
			if (tutorial == null)
			{
				tutorial = new TutorialStaticData();
				tutorials.Add(tutorial);
			}
			tutorial.Steps.Add(step);
		}
		return tutorials;
	}

	/// <summary>Rows: "EtapeId" and "LocalizationId".</summary>
	public static TutorialAdvicesData LoadTutorialAdvicesData()
	{
		List<IDictionary<string, object>> rows = Rows("tdf_static_tutorial_advices");
		if (rows == null)
			return null;

		TutorialAdvicesData advices = new TutorialAdvicesData();
		foreach (IDictionary<string, object> row in rows)
			advices.AddEtape(ToInt(row["EtapeId"]), row["LocalizationId"].ToString());
		return advices;
	}

	public static List<CareerTweetData> LoadTweetsStaticData()
	{
		return LoadList<CareerTweetData>("tdf_static_tweets");
	}

	public static List<ClanRewardStaticData> LoadClanRewardData()
	{
		return LoadList<ClanRewardStaticData>("tdf_static_clan_rewards");
	}

	public static List<BikePartMarketData> LoadAmountOfMarketBikepartsPerRequest()
	{
		return LoadList<BikePartMarketData>("tdf_static_market_bikeparts");
	}

	public static MarketTimeLimitations LoadMarketTimeLimitations()
	{
		return LoadSingle<MarketTimeLimitations>("tdf_static_market_time_limitations");
	}

	public static List<CustomMessageData> LoadCustomMessages()
	{
		return LoadList<CustomMessageData>("tdf_static_custom_messages");
	}

	public static List<DailyRewardData> LoadDailyRewardList()
	{
		return LoadList<DailyRewardData>("tdf_static_daily_rewards");
	}

	public static List<WoFConfiguration> LoadWheelOfFortuneConfigs()
	{
		return LoadList<WoFConfiguration>("tdf_static_wheel_of_fortune");
	}

	public static List<PromotionTriggerStaticData> LoadPromotionsTriggersData()
	{
		return LoadList<PromotionTriggerStaticData>("tdf_static_promotions_triggers");
	}

	public static List<PromotionStaticData> LoadPromotionsData()
	{
		return LoadList<PromotionStaticData>("tdf_static_promotions");
	}

	public static List<StaffLevelingStaticData> LoadStaffLevelingStaticData()
	{
		return LoadList<StaffLevelingStaticData>("tdf_static_staff_leveling");
	}

	public static List<ActionLevelingStaticData> LoadActionLevelingStaticData()
	{
		return LoadList<ActionLevelingStaticData>("tdf_static_action_leveling");
	}

	public static List<BoosterStaticData> LoadBoostersStaticData()
	{
		return LoadList<BoosterStaticData>("tdf_static_boosters");
	}

	public static List<UpgradeSlotRequirementsStaticData> LoadUpgradeSlotsRequirementsStaticData()
	{
		return LoadList<UpgradeSlotRequirementsStaticData>("tdf_static_upgrade_slots_requirements");
	}

	/// <summary>Rows: "Upgrade" ("Rider" or "Bike") and the requirement's fields.</summary>
	public static void LoadUpgradeRequirements(List<UpgradeRequirementsListData> riderList, List<UpgradeRequirementsListData> bikeList)
	{
		List<IDictionary<string, object>> rows = Rows("tdf_static_upgrade_requirements");
		if (rows == null)
			return;

		foreach (IDictionary<string, object> row in rows)
		{
			if (row["Upgrade"].ToString() == "Rider")
				riderList.Add(MapRow<UpgradeRequirementsListData>(row));
			else
				bikeList.Add(MapRow<UpgradeRequirementsListData>(row));
		}
	}

	#endregion

	#region Configuration

	public static List<string> LoadLoadingHints()
	{
		return LoadColumn<string>("tdf_static_loading_hints", "LocalizationId");
	}

	public static List<float> LoadCyclistActionGearscore()
	{
		return LoadColumn<float>("tdf_static_action_gearscores", "Value");
	}

	public static List<MatchmakingSystemStaticData> LoadMatchmakingSystemsDataList()
	{
		return LoadList<MatchmakingSystemStaticData>("tdf_static_matchmaking");
	}

	public static List<RewardsConfigStaticData> LoadRewardsConfigDataList()
	{
		return LoadList<RewardsConfigStaticData>("tdf_static_rewards_config");
	}

	public static List<DailyTasksStaticData> LoadDailyTasksDataList()
	{
		return LoadList<DailyTasksStaticData>("tdf_static_daily_tasks");
	}

	public static List<RateAppConditionStaticData> LoadRateAppConditions()
	{
		return LoadList<RateAppConditionStaticData>("tdf_static_rate_app_conditions");
	}

	public static List<SimpleDataStaticData> LoadSimpleDataList()
	{
		return LoadList<SimpleDataStaticData>("tdf_static_simple_data");
	}

	/// <summary>The "Value" of each row, in row order (GameDataManager reads them by index).</summary>
	public static List<float> LoadGameConfigParams()
	{
		return LoadColumn<float>("tdf_static_game_config", "Value");
	}

	#endregion

	#region Row mapping

	/// <summary>N from an item label "Name_N".</summary>
	public static int NumberFromLabel(string label)
	{
		return int.Parse(label.Substring(label.LastIndexOf('_') + 1), CultureInfo.InvariantCulture);
	}

	static List<IDictionary<string, object>> Rows(string label)
	{
		List<object> sheet = DownloadedSpreadsheetData.LoadSpreadsheet(label);
		if (sheet == null)
		{
			UnityEngine.Debug.LogWarning("SaveHelper - sheet not downloaded: " + label);
			return null;
		}
		return sheet.ConvertAll(r => (IDictionary<string, object>)r);
	}

	static List<T> LoadList<T>(string label) where T : new()
	{
		List<IDictionary<string, object>> rows = Rows(label);
		return rows != null ? rows.ConvertAll(r => MapRow<T>(r)) : null;
	}

	static T LoadSingle<T>(string label) where T : class, new()
	{
		List<T> list = LoadList<T>(label);
		return list != null && list.Count > 0 ? list[0] : null;
	}

	static List<T> LoadColumn<T>(string label, string column)
	{
		List<IDictionary<string, object>> rows = Rows(label);
		return rows != null ? rows.ConvertAll(r => (T)ConvertValue(r[column], typeof(T))) : null;
	}

	static T MapRow<T>(IDictionary<string, object> row) where T : new()
	{
		T target = new T();
		foreach (KeyValuePair<string, object> cell in row)
			SetMember(target, cell.Key, cell.Value);
		return target;
	}

	/// <summary>Sets the public field or property of that name; columns without a member are skipped.</summary>
	static void SetMember(object target, string name, object value)
	{
		FieldInfo field = target.GetType().GetField(name);
		if (field != null)
		{
			field.SetValue(target, ConvertValue(value, field.FieldType));
			return;
		}
		PropertyInfo property = target.GetType().GetProperty(name);
		if (property != null && property.CanWrite)
			property.SetValue(target, ConvertValue(value, property.PropertyType), null);
	}

	static object ConvertValue(object value, Type type)
	{
		if (value == null)
			return type.IsValueType ? Activator.CreateInstance(type) : null;
		if (type.IsEnum)
			return value is string ? Enum.Parse(type, (string)value) : Enum.ToObject(type, Convert.ToInt32(value, CultureInfo.InvariantCulture));
		if (type.IsArray)
		{
			IList items = (IList)value;
			Array array = Array.CreateInstance(type.GetElementType(), items.Count);
			for (int i = 0; i < items.Count; i++)
				array.SetValue(ConvertValue(items[i], type.GetElementType()), i);
			return array;
		}
		if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
		{
			IList list = (IList)Activator.CreateInstance(type);
			foreach (object item in (IList)value)
				list.Add(ConvertValue(item, type.GetGenericArguments()[0]));
			return list;
		}
		if (value is IDictionary<string, object> && typeof(IDictionary).IsAssignableFrom(type))
		{
			IDictionary map = (IDictionary)Activator.CreateInstance(type);
			Type valueType = type.GetInterface("IDictionary`2").GetGenericArguments()[1];
			foreach (KeyValuePair<string, object> cell in (IDictionary<string, object>)value)
				map[cell.Key] = ConvertValue(cell.Value, valueType);
			return map;
		}
		if (value is IDictionary<string, object>)
		{
			object nested = Activator.CreateInstance(type);
			foreach (KeyValuePair<string, object> cell in (IDictionary<string, object>)value)
				SetMember(nested, cell.Key, cell.Value);
			return nested;
		}
		return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
	}

	static int ToInt(object value)
	{
		return Convert.ToInt32(value, CultureInfo.InvariantCulture);
	}

	#endregion
}

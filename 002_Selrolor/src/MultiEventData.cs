/*
 * Tracks one player's progress in a multi-stage tournament event: whether it has started, how many
 * stages were entered, how many participation tiers were claimed, and the player's entry on three
 * jersey leaderboards (yellow for time, green for sprint, polka for mountain). Init or the JSON
 * loaders set the static event data and tournament type first. FetchCurrentLeaderboardsAndRanks
 * then fills the leaderboard and score fields through chained asynchronous requests, and the
 * submit and score-listing methods do nothing until those fields are set. LaunchStage counts
 * stages up to the static limit, and the claim methods turn ranks and participation counts into
 * inventory items using the static reward tables.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Selrolor.TdF;
using Selrolor.Belvinia.Entities;
using Selrolor.Belvinia.Services;
using GameAnalyticsSDK;

using Random = UnityEngine.Random;
using TdF.Player;

[System.Serializable]
public class MultiEventData
{
    public TournamentType TournamentType;
    public MultiEventStaticData StaticData;

    /// <summary>
    /// Set by FetchLeaderboards and null until that chain has run or after its request failed;
    /// every submit and score-listing method skips a jersey whose leaderboard is null.
    /// </summary>
    private Leaderboard YellowJerseyLeaderboard;
    private Leaderboard GreenJerseyLeaderboard;
    private Leaderboard PolkaDotJerseyLeaderboard;

    private static Leaderboard ChancesToWinCyclistTimeRankingLeaderboard;
    private static Leaderboard ChancesToWinCyclistSprintRankingLeaderboard;
    private static Leaderboard ChancesToWinCyclistMountainRankingLeaderboard;

    /// <summary>
    /// The player's last known entry on each jersey leaderboard, replaced by the rank fetch chain
    /// and by the callback of each score submission; null means no entry is known.
    /// </summary>
    private Score yellowRank;
    private Score greenRank;
    private Score polkaRank;

    public MultiEventData()
    {
        IsStarted = false;
    }

    public bool IsStarted { get; private set; }
    public int StageParticipations { get; private set; }
    public int ParticipationRewardsClaimed { get; private set; }

    /// <summary>
    /// Equal to StageParticipations; the participation reward thresholds are compared against this
    /// value.
    /// </summary>
    public int ParticipationsInTotal
    {
        get
        {
            return StageParticipations;
        }
    }

    /// <summary>
    /// Returns 0 when no entry or rank is known, so callers can't tell "unranked" from a real rank
    /// by sign.
    /// </summary>
    public int YellowRank
    {
        get
        {
            return GetPlayerRank(yellowRank);
        }
    }

    public int GreenRank
    {
        get
        {
            return GetPlayerRank(greenRank);
        }
    }

    public int PolkaRank
    {
        get
        {
            return GetPlayerRank(polkaRank);
        }
    }

    /// <summary>
    /// Returns -1 when no entry or value is known; SubmitScores and SubmitZeroScores use that sign
    /// to decide which jerseys to send.
    /// </summary>
    public int YellowScore
    {
        get
        {
            return GetPlayerScore(yellowRank);
        }
    }

    public int GreenScore
    {
        get
        {
            return GetPlayerScore(greenRank);
        }
    }

    public int PolkaScore
    {
        get
        {
            return GetPlayerScore(polkaRank);
        }
    }

    /// <summary>
    /// The default label shares the STANDARD branch, so any tournament type not listed here
    /// resolves to the weekly leaderboard names.
    /// </summary>
    string LEADERBOARD_YELLOW_NAME
    {
        get
        {
            switch (TournamentType)
            {
                case TournamentType.STANDARD:
                default:
                    return "LB_WEEKLY_EVENT_YELLOW";
                case TournamentType.BRONZE_ONLY:
                    return "LB_BRONZE_EVENT_YELLOW";
                case TournamentType.SILVER_ONLY:
                    return "LB_SILVER_EVENT_YELLOW";
                case TournamentType.GOLD_ONLY:
                    return "LB_GOLD_EVENT_YELLOW";
                case TournamentType.ONE_DAY_EVENT:
                    return "LB_ONE_DAY_EVENT_YELLOW";
            }
        }
    }

    string LEADERBOARD_GREEN_NAME
    {
        get
        {
            switch (TournamentType)
            {
                case TournamentType.STANDARD:
                default:
                    return "LB_WEEKLY_EVENT_GREEN";
                case TournamentType.BRONZE_ONLY:
                    return "LB_BRONZE_EVENT_GREEN";
                case TournamentType.SILVER_ONLY:
                    return "LB_SILVER_EVENT_GREEN";
                case TournamentType.GOLD_ONLY:
                    return "LB_GOLD_EVENT_GREEN";
                case TournamentType.ONE_DAY_EVENT:
                    return "LB_ONE_DAY_EVENT_GREEN";
            }
        }
    }

    string LEADERBOARD_POLKA_NAME
    {
        get
        {
            switch (TournamentType)
            {
                case TournamentType.STANDARD:
                default:
                    return "LB_WEEKLY_EVENT_POLKA";
                case TournamentType.BRONZE_ONLY:
                    return "LB_BRONZE_EVENT_POLKA";
                case TournamentType.SILVER_ONLY:
                    return "LB_SILVER_EVENT_POLKA";
                case TournamentType.GOLD_ONLY:
                    return "LB_GOLD_EVENT_POLKA";
                case TournamentType.ONE_DAY_EVENT:
                    return "LB_ONE_DAY_EVENT_POLKA";
            }
        }
    }

    /// <summary>
    /// A null staticData is logged but still stored, so later calls that read StaticData
    /// (CanLaunchStage, the reward getters, saving) would then throw. Progress counters are reset
    /// to zero here.
    /// </summary>
    public void Init(MultiEventStaticData staticData, TournamentType tournamentType)
    {
        if (staticData == null)
            Debug.LogError("Weekly event static data is null! This should never be the case!");

        StaticData = staticData;
        TournamentType = tournamentType;

        IsStarted = false;
        StageParticipations = 0;
        ParticipationRewardsClaimed = 0;
    }

    // SerializationChapter -----------------

    public string SaveToJSON()
    {
        // MiniJSON is given a Hashtable copy of the same dictionary that SaveToJSONObject returns.
        return MiniJSON.JsonEncode(new Hashtable(SaveToJSONInternal(false)));
    }

    public Dictionary<string, object> SaveToJSONObject()
    {
        return SaveToJSONInternal(true);
    }

    /// <summary>
    /// Every value is stored as a string, and LoadFromJSONInternal parses each one back with
    /// bool.Parse, int.Parse or Enum.Parse. The key "RightStageParticipations" does not match the
    /// property name and must stay identical on both sides, or saved progress would load as zero.
    /// </summary>
    public Dictionary<string, object> SaveToJSONInternal(bool asObject)
    {
        return new Dictionary<string, object>
    {
        {"EventID",                     StaticData.EventID},
        {"TournamentType",              TournamentType.ToString()},
        {"IsStarted",                   IsStarted.ToString()},
        {"RightStageParticipations",    StageParticipations.ToString()},
        {"ParticipationRewardsClaimed", ParticipationRewardsClaimed.ToString()},
    };
    }

    /// <summary>
    /// A null string or a payload that decodes to null leaves the current state untouched. A
    /// payload whose top level is not a JSON object makes the Hashtable cast throw.
    /// </summary>
    public void LoadFromJSON(string json)
    {
        if (json != null)
        {

            Hashtable data = (Hashtable)MiniJSON.JsonDecode(json);

            if (data != null)
            {
                LoadFromJSONInternal(data);
            }
        }
    }

    /// <summary>
    /// Any object that is not a Dictionary&lt;string, object&gt; is ignored without an error.
    /// </summary>
    public void LoadFromJSONObject(object json)
    {
        if (json != null)
        {
            if (json is Dictionary<string, object>)
            {
                Dictionary<string, object> dict = json as Dictionary<string, object>;

                LoadFromJSONInternal(new Hashtable(dict));
            }
        }
    }

    /// <summary>
    /// Missing keys leave the matching field as it was, so a partial payload only overwrites what
    /// it contains.
    /// </summary>
    void LoadFromJSONInternal(Hashtable data)
    {
        if (data != null)
        {
            // TournamentType has to be restored before EventID, because the type decides which
            // static list the event id is looked up in. The parse ignores case and throws on an
            // unknown name.
            if (data.ContainsKey("TournamentType"))
                TournamentType = (TournamentType)System.Enum.Parse(typeof(TournamentType), data["TournamentType"].ToString(), true);

            if (data.ContainsKey("EventID"))
            {
                string eventId = data["EventID"].ToString();

                // BRONZE_ONLY, SILVER_ONLY and GOLD_ONLY fall into the default branch and search
                // the weekly list. List.Find returns null when no event id matches, which leaves
                // StaticData null.
                switch (TournamentType)
                {
                    case TournamentType.STANDARD:
                    default:
                        StaticData = Singleton<GameDataManager>.Instance.WeeklyEventStaticDataList.Find(ev => ev.EventID == eventId);
                        break;
                    case TournamentType.ONE_DAY_EVENT:
                        StaticData = Singleton<GameDataManager>.Instance.OneDayEventsStaticDataList.Find(ev => ev.EventID == eventId);
                        break;
                }
            }

            if (data.ContainsKey("IsStarted"))
                IsStarted = bool.Parse(data["IsStarted"].ToString());

            if (data.ContainsKey("RightStageParticipations"))
                StageParticipations = int.Parse(data["RightStageParticipations"].ToString());

            if (data.ContainsKey("ParticipationRewardsClaimed"))
                ParticipationRewardsClaimed = int.Parse(data["ParticipationRewardsClaimed"].ToString());
        }
    }

    // MethodChapter ----------------------

    public void StartEvent()
    {
        IsStarted = true;
    }

    /// <summary>
    /// Calls past the limit are ignored without an error, so the counter never goes above
    /// StaticData.MaxStageParticipations unless CheckExploitPossibility sets it there directly.
    /// </summary>
    public void LaunchStage()
    {
        if (CanLaunchStage())
            ++StageParticipations;
    }

    public bool CanLaunchStage()
    {
        return StageParticipations < StaticData.MaxStageParticipations;
    }

    public static int GetPlayerRank(Score score)
    {
        if (score == null || !score.Rank.HasValue)
            return 0;

        return score.Rank.Value;
    }

    public static int GetPlayerScore(Score score)
    {
        if (score == null || !score.Value.HasValue)
            return -1;

        return score.Value.Value;
    }

    /// <summary>
    /// The arguments are per-stage gains added to the last known totals. For example, with a stored
    /// yellow value of 120 and yellowScore 30, the value sent is 150. Jerseys with no known entry
    /// (value -1) are skipped, so SubmitZeroScores or the rank fetch has to create or load the
    /// entry first. Each callback replaces the stored Score with the server's reply. Nothing is
    /// sent for an event that MultiplayerStateData reports as outdated.
    /// </summary>
    public void SubmitScores(int yellowScore, int greenScore, int polkaScore)
    {
        if (Singleton<GameDataManager>.Instance.MultiplayerStateData.IsPlayerEventOutdated(TournamentType))
            return;

        if (YellowScore >= 0 && YellowJerseyLeaderboard != null)
        {
            SubmitScoreToLeaderboard(YellowJerseyLeaderboard, YellowScore + yellowScore, (score => yellowRank = score));
        }

        if (GreenScore >= 0 && GreenJerseyLeaderboard != null)
        {
            SubmitScoreToLeaderboard(GreenJerseyLeaderboard, GreenScore + greenScore, (score => greenRank = score));
        }

        if (PolkaScore >= 0 && PolkaDotJerseyLeaderboard != null)
        {
            SubmitScoreToLeaderboard(PolkaDotJerseyLeaderboard, PolkaScore + polkaScore, (score => polkaRank = score));
        }
    }

    /// <summary>
    /// The counterpart of SubmitScores: it sends 0 only for jerseys with no known entry (value -1),
    /// so the player appears on those leaderboards and later gains can be added to that 0.
    /// </summary>
    public void SubmitZeroScores()
    {
        if (Singleton<GameDataManager>.Instance.MultiplayerStateData.IsPlayerEventOutdated(TournamentType))
            return;

        if (YellowScore < 0 && YellowJerseyLeaderboard != null)
        {
            SubmitScoreToLeaderboard(YellowJerseyLeaderboard, 0, (score => yellowRank = score));
        }

        if (GreenScore < 0 && GreenJerseyLeaderboard != null)
        {
            SubmitScoreToLeaderboard(GreenJerseyLeaderboard, 0, (score => greenRank = score));
        }

        if (PolkaScore < 0 && PolkaDotJerseyLeaderboard != null)
        {
            SubmitScoreToLeaderboard(PolkaDotJerseyLeaderboard, 0, (score => polkaRank = score));
        }
    }

    /// <summary>
    /// The submission is always made under the id of the current player profile.
    /// </summary>
    public static void SubmitScoreToLeaderboard(Leaderboard leaderboard, int score, System.Action<Score> callback)
    {
        BelviniaLeaderboardsRequests.SubmitLeaderboardScore(leaderboard, score, Singleton<PlayerProfile>.Instance.GetProfile().Id, callback);
    }

    public void GetYellowScores(int limit, int offset, System.Action<List<Score>> callback)
    {
        if (YellowJerseyLeaderboard == null)
            return;

        GetScores(YellowJerseyLeaderboard, limit, offset, callback);
    }

    public void GetGreenScores(int limit, int offset, System.Action<List<Score>> callback)
    {
        if (GreenJerseyLeaderboard == null)
            return;

        GetScores(GreenJerseyLeaderboard, limit, offset, callback);
    }

    public void GetPolkaScores(int limit, int offset, System.Action<List<Score>> callback)
    {
        if (PolkaDotJerseyLeaderboard == null)
            return;

        GetScores(PolkaDotJerseyLeaderboard, limit, offset, callback);
    }

    /// <summary>
    /// Asks the server to attach four profile fields to each returned score. The limit and offset
    /// are cast to uint, so they must be non-negative; a negative value would wrap to a very large
    /// number.
    /// </summary>
    public static void GetScores(Leaderboard leaderboard, int limit, int offset, System.Action<List<Score>> callback)
    {
        List<string> withProfile = new List<string>();
        withProfile.Add("Nationality");
        withProfile.Add("Jersey");
        withProfile.Add("UniqueTeamName");
        withProfile.Add("FacebookId");

        BelviniaLeaderboardsRequests.GetLeaderboardScores(new ScoreFilteringParameters() { LeaderboardId = leaderboard.Id, Limit = (uint)limit, Offset = (uint)offset, WithProfileData = withProfile }, callback);
    }

    /// <summary>
    /// Unlike FetchCurrentLeaderboards, the names are built from the static event's start and end
    /// times combined with the base names, which selects the leaderboards of that particular event
    /// instance. It does not load the player's ranks.
    /// </summary>
    public void FetchLeaderboardsFromStaticData(System.Action callback, System.Action<System.Exception> errorCallback)
    {
        string yellowLeaderBoardName = BelviniaManager.GetLeaderBoardNameFromDates(StaticData.StartTime, StaticData.EndTime, LEADERBOARD_YELLOW_NAME);
        string greenLeaderBoardName = BelviniaManager.GetLeaderBoardNameFromDates(StaticData.StartTime, StaticData.EndTime, LEADERBOARD_GREEN_NAME);
        string polkaLeaderBoardName = BelviniaManager.GetLeaderBoardNameFromDates(StaticData.StartTime, StaticData.EndTime, LEADERBOARD_POLKA_NAME);

        FetchLeaderboards(yellowLeaderBoardName, greenLeaderBoardName, polkaLeaderBoardName, () =>
        {
            if (callback != null)
            callback();
        }, errorCallback);
    }

    /// <summary>
    /// When the event is outdated, no request is made and the callback runs at once, so the
    /// leaderboard and score fields keep whatever values they already had.
    /// </summary>
    public void FetchCurrentLeaderboardsAndRanks(System.Action callback, System.Action<System.Exception> errorCallback = null)
    {
        if (!Singleton<GameDataManager>.Instance.MultiplayerStateData.IsPlayerEventOutdated(TournamentType))
        {
            FetchCurrentLeaderboards(() =>
            {
                FetchCurrentLeaderboardsRanks(() =>
                {
                    if (callback != null)
                        callback();
                });
            }, errorCallback);
        }
        else
        {
            if (callback != null)
                callback();
        }
    }

    void FetchCurrentLeaderboards(System.Action callback, System.Action<System.Exception> errorCallback)
    {
        FetchLeaderboards(LEADERBOARD_YELLOW_NAME, LEADERBOARD_GREEN_NAME, LEADERBOARD_POLKA_NAME, callback, errorCallback);
    }

    /// <summary>
    /// The three lookups run one after another: yellow, then green, then polka, and each one starts
    /// inside the previous one's handler. A failed lookup reports its exception and then continues
    /// with a null leaderboard, so the chain always reaches the final callback exactly once.
    /// errorCallback can therefore fire up to three times before that.
    /// </summary>
    private void FetchLeaderboards(string yellowName, string greenName, string polkaName, System.Action callback, System.Action<System.Exception> errorCallback)
    {
        System.Action<Leaderboard> OnGetPolkaLB = (Leaderboard lb) =>
        {
            PolkaDotJerseyLeaderboard = lb;

            if (callback != null)
                callback();
        };

        System.Action<Leaderboard> OnGetGreenLB = (Leaderboard lb) =>
        {
            GreenJerseyLeaderboard = lb;

            BelviniaLeaderboardsRequests.GetLeaderboard(polkaName, OnGetPolkaLB, ex =>
            {
                if (errorCallback != null)
                    errorCallback(ex);

                OnGetPolkaLB(null);
            });
        };

        System.Action<Leaderboard> OnGetYellowLB = (Leaderboard lb) =>
        {
            YellowJerseyLeaderboard = lb;

            BelviniaLeaderboardsRequests.GetLeaderboard(greenName, OnGetGreenLB, ex =>
            {
                if (errorCallback != null)
                    errorCallback(ex);

                OnGetGreenLB(null);
            });
        };

        BelviniaLeaderboardsRequests.GetLeaderboard(yellowName, OnGetYellowLB, ex =>
        {
            if (errorCallback != null)
                errorCallback(ex);

            OnGetYellowLB(null);
        });
    }

    /// <summary>
    /// Loads the player's own entry on each leaderboard in the same yellow, green, polka order as
    /// FetchLeaderboards, so it needs those leaderboard fields to be set first. A missing
    /// leaderboard or a failed request stores null for that jersey and moves on to the next. Each
    /// positive value is passed to CheckExploitPossibility before the chain continues.
    /// </summary>
    public void FetchCurrentLeaderboardsRanks(System.Action callback)
    {
        System.Action<Score> OnGetPolkaRank = (Score score) =>
        {
            polkaRank = score;
            if (polkaRank != null && polkaRank.Value.HasValue)
            {
                if (polkaRank.Value.Value > 0)
                {
                    CheckExploitPossibility(polkaRank.Value.Value, JerseyType.MOUNTAIN_RANKING_JERSEY);
                }
            }

            if (callback != null)
                callback();
        };

        System.Action<Score> OnGetGreenRank = (Score score) =>
        {
            greenRank = score;
            if (greenRank != null && greenRank.Value.HasValue)
            {
                if (greenRank.Value.Value > 0)
                {
                    CheckExploitPossibility(greenRank.Value.Value, JerseyType.SPRINT_RANKING_JERSEY);
                }
            }

            if (PolkaDotJerseyLeaderboard != null)
            {
                BelviniaLeaderboardsRequests.GetScoreOfPlayer(PolkaDotJerseyLeaderboard, Singleton<PlayerProfile>.Instance.GetProfile().Id, OnGetPolkaRank, ex =>
                {
                    OnGetPolkaRank(null);
                });
            }
            else
                OnGetPolkaRank(null);
        };

        System.Action<Score> OnGetYellowRank = (Score score) =>
        {
            yellowRank = score;
            if (yellowRank != null && yellowRank.Value.HasValue)
            {
                if (yellowRank.Value.Value > 0)
                {
                    CheckExploitPossibility(yellowRank.Value.Value, JerseyType.TIME_RANKING_JERSEY);
                }
            }

            if (GreenJerseyLeaderboard != null)
            {
                BelviniaLeaderboardsRequests.GetScoreOfPlayer(GreenJerseyLeaderboard, Singleton<PlayerProfile>.Instance.GetProfile().Id, OnGetGreenRank, ex =>
                {
                    OnGetGreenRank(null);
                });
            }
            else
                OnGetGreenRank(null);
        };

        if (YellowJerseyLeaderboard != null)
        {
            BelviniaLeaderboardsRequests.GetScoreOfPlayer(YellowJerseyLeaderboard, Singleton<PlayerProfile>.Instance.GetProfile().Id, OnGetYellowRank, ex =>
            {
                OnGetYellowRank(null);
            });
        }
        else
            OnGetYellowRank(null);
    }

    /// <summary>
    /// Compares a server-side total with the highest total the event allows. If the total reaches
    /// that cap, stage participations are set to the maximum and CanLaunchStage returns false from
    /// then on.
    /// </summary>
    void CheckExploitPossibility(int points, JerseyType jersey)
    {
        bool exploitPossible = false;

        if (jersey == JerseyType.TIME_RANKING_JERSEY)
        {
            // For the time jersey the cap is the static MaxtotalParticipations value itself.
            exploitPossible = points >= StaticData.MaxtotalParticipations;
        }
        else if (jersey == JerseyType.SPRINT_RANKING_JERSEY || jersey == JerseyType.MOUNTAIN_RANKING_JERSEY)
        {
            // For sprint and mountain the cap is the best possible gain in one stage times the
            // stage limit. For example, 40 points per stage with 5 stages gives 200, and any total
            // of 200 or more hits the cap.
            int maxScoreForStage = Singleton<GameDataManager>.Instance.MultiplayerStateData.MaxGainedPointsInStage(this, jersey);
            int maxScoreForEvent = maxScoreForStage * StaticData.MaxStageParticipations;

            exploitPossible = points >= maxScoreForEvent;
        }

        if (exploitPossible)
        {
            StageParticipations = StaticData.MaxStageParticipations;
        }
    }

    /// <summary>
    /// The analytics events record the reward amounts before the manager staff modifier is applied.
    /// The callback gets false when there is nothing to grant; otherwise it gets the inventory
    /// result.
    /// </summary>
    void ClaimJerseyRewards(int yellowRank, int greenRank, int polkaDotRank, System.Action<bool> callback)
    {
        ItemsCollection reward = GetJerseyRewards(yellowRank, greenRank, polkaDotRank);

        if (reward.Count > 0)
        {
            foreach (KeyValuePair<string, uint> item in reward)
            {
                GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, item.Key.Replace("_", string.Empty), (float)item.Value, "Reward", "WeeklyEventMainReward");
                GameAnalytics.NewDesignEvent("MultiEvent:Rewards:" + item.Key.Replace("_", string.Empty), (float)item.Value);
            }
        }

        //FAME STAFF modifier
        float famePointsModifier = Singleton<ServiceLocator>.Instance.Staff.GetCurrentStaffEffect(StaffType.MANAGER, false);

        if (reward.Count > 0)
        {
            // Only C_SOFT is scaled by (1 + modifier) and rounded up; other items are copied
            // unchanged and entries with a null key are dropped. For example, 101 with a modifier
            // of 0.2 gives 121.2, which becomes 122.
            ItemsCollection newReward = new ItemsCollection();

            foreach (KeyValuePair<string, uint> item in reward)
            {
                if (item.Key != null && item.Key.Equals("C_SOFT", System.StringComparison.Ordinal))
                    newReward.Add(item.Key, (uint)Mathf.CeilToInt(item.Value * (1 + famePointsModifier)));
                else if (item.Key != null)
                    newReward.Add(item.Key, item.Value);
            }

            reward = newReward;
        }

        if (reward.Count > 0)
        {
            Singleton<PlayerInventory>.Instance.AddItems(reward, (bool success) =>
            {
                if (callback != null)
                    callback(success);
            });
        }
        else
        {
            if (callback != null)
                callback(false);
        }
    }

    /// <summary>
    /// Merges the three jersey rewards for the given ranks into one collection, so an item that
    /// appears in more than one jersey's reward is combined by Helpers.AddItemsToItemCollection.
    /// </summary>
    public ItemsCollection GetJerseyRewards(int yellowRank, int greenRank, int polkaDotRank)
    {
        ItemsCollection reward = new ItemsCollection();

        Helpers.AddItemsToItemCollection(ref reward, StaticData.GetYellowJerseyRewardForRank(yellowRank, TournamentType));
        Helpers.AddItemsToItemCollection(ref reward, StaticData.GetGreenJerseyRewardForRank(greenRank, TournamentType));
        Helpers.AddItemsToItemCollection(ref reward, StaticData.GetPolkaDotJerseyRewardForRank(polkaDotRank, TournamentType));

        return reward;
    }

    public uint GetMyYellowJerseyCurrencyReward(string rewardType)
    {
        return GetMyJerseyCurrencyReward(StaticData.GetYellowJerseyRewardForRank(YellowRank, TournamentType), rewardType);
    }

    public uint GetMyYellowJerseyChancesReward()
    {
        return GetMyJerseyCurrencyReward(StaticData.GetYellowJerseyRewardForRank(YellowRank, TournamentType), "CHANCE_LV_T");
    }

    public uint GetMyGreenJerseyCurrencyReward(string rewardType)
    {
        return GetMyJerseyCurrencyReward(StaticData.GetGreenJerseyRewardForRank(GreenRank, TournamentType), rewardType);
    }

    public uint GetMyGreenJerseyChancesReward()
    {
        return GetMyJerseyCurrencyReward(StaticData.GetGreenJerseyRewardForRank(GreenRank, TournamentType), "CHANCE_LV_S");
    }

    public uint GetMyPolkaJerseyCurrencyReward(string rewardType)
    {
        return GetMyJerseyCurrencyReward(StaticData.GetPolkaDotJerseyRewardForRank(PolkaRank, TournamentType), rewardType);
    }

    public uint GetMyPolkaJerseyChancesReward()
    {
        return GetMyJerseyCurrencyReward(StaticData.GetPolkaDotJerseyRewardForRank(PolkaRank, TournamentType), "CHANCE_LV_M");
    }

    /// <summary>
    /// Returns the amount of the first entry whose key matches rewardType, or 0 when the collection
    /// is null or has no such key. Matching uses string equality, so the case must match exactly.
    /// </summary>
    public static uint GetMyJerseyCurrencyReward(ItemsCollection reward, string rewardType)
    {
        uint rewardTotal = 0;

        if (reward != null)
        {
            foreach (var entry in reward)
            {
                if (entry.Key == rewardType)
                {
                    rewardTotal = entry.Value;
                    break;
                }
            }
        }

        return rewardTotal;
    }

    /// <summary>
    /// Uses the ranks from the last fetch or submission; a jersey with no known rank is passed as
    /// rank 0.
    /// </summary>
    public void ClaimRewardsAndFinish(System.Action<bool> callback)
    {
        ClaimJerseyRewards(YellowRank, GreenRank, PolkaRank, callback);
    }

    /// <summary>
    /// indexOfReward ends as the highest 1-based tier that is unclaimed and whose threshold is
    /// reached. Every tier after the already claimed ones, up to that index, is then added. For
    /// example, with 1 tier claimed, thresholds [2, 5, 10] and 6 participations, the index is 2 and
    /// only tier 2 is granted. If no tier is due, the reward stays empty and neither the inventory
    /// nor the callback is called.
    /// </summary>
    public void ClaimParticipationReward(System.Action callback)
    {
        int indexOfReward = -1;

        for (int i = 1; i <= StaticData.ParticipationRewards.Length; i++)
        {
            if (i > ParticipationRewardsClaimed && ParticipationsInTotal >= StaticData.ParticipationRewards[i - 1].participationsNeeded)
            {
                indexOfReward = i;
            }
        }

        ItemsCollection reward = new ItemsCollection();

        for (int i = 1; i <= indexOfReward; i++)
        {
            if (i > ParticipationRewardsClaimed)
                Helpers.AddItemsToItemCollection(ref reward, StaticData.ParticipationRewards[i - 1].reward);
        }

        if (reward.Count > 0)
        {
            Singleton<PlayerInventory>.Instance.AddItems(reward, (bool success) =>
            {
                if (success)
                {
                    // The claimed count only moves forward when the inventory reports success, so
                    // a failed grant can be claimed again later.
                    ParticipationRewardsClaimed = indexOfReward;
                    Singleton<PlayerProfile>.Instance.SaveMultiplayerStateData(callback, true);
                }

                if (callback != null)
                    callback();
            });

            // The analytics events run right after the inventory request is sent, without waiting
            // for its result.
            foreach (KeyValuePair<string, uint> item in reward)
            {
                GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, item.Key.Replace("_", string.Empty), (float)item.Value, "Reward", "WeeklyEventParticipationReward");
            }
        }
    }

    /// <summary>
    /// Returns the first unclaimed tier (0-based index not below the claimed count) whose threshold
    /// is met, or null when none is due. For example, with 1 tier claimed, thresholds [2, 5, 10]
    /// and 6 participations, it returns the tier at index 1.
    /// </summary>
    public ParticipationReward GetParticipationRewardToClaim()
    {
        for (int i = 0; i < StaticData.ParticipationRewards.Length; i++)
        {
            if (i >= ParticipationRewardsClaimed && ParticipationsInTotal >= StaticData.ParticipationRewards[i].participationsNeeded)
            {
                return StaticData.ParticipationRewards[i];
            }
        }

        return null;
    }

    public static void SubmitCurrentChancesToLeaderboards()
    {}
}

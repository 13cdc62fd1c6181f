/*
 * Tracks one clan goal sprint: a whole-clan fan target, a personal target, progress toward both,
 * and whether the reward was claimed. The main constructor derives the sprint end and both targets
 * from the chosen reward. The empty constructor is meant to be followed by LoadFromJSON or
 * LoadFromJSONObject to restore saved state. Both save paths share SaveToJSONInternal and both
 * load paths share LoadFromJSONInternal, so they use the same keys. AddFans raises both progress
 * counters together, and the goal checks compare them with the targets.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ClanGoalData
{
    public DateTime CurrentSprintEndTime;
    public int GoalFansToReachWholeClan;
    public ClanRewardStaticData SelectedReward;

    public int CurrentFansThisSprintWholeClan;
    public int GoalFansToReachPersonal;
    public int CurrentFansThisSprintPersonal;

    public bool RewardClaimed;
    public bool JoinedClanAfterGoalDefined;


    public ClanGoalData(ClanRewardStaticData selectedReward, DateTime lastClanGoalDate, List<int> allClanMembersSingleMatchFansStake, bool excludeCurrentPlayerFromParticipating)
    {
        // The end time is stepped forward in whole sprints from lastClanGoalDate until it is no
        // longer in the past.
        CurrentSprintEndTime = GetCurrentClanGoalDate(selectedReward.ClanRewardLengthInMinutes, lastClanGoalDate);
        GoalFansToReachWholeClan = 0;

        for (int i = 0; i < allClanMembersSingleMatchFansStake.Count; i++)
        {
            // Each member's single-match stake is scaled by the reward's multiplier and summed.
            GoalFansToReachWholeClan += allClanMembersSingleMatchFansStake[i] * selectedReward.PlayerFansGoalMultiplier;
        }

        // The result is 70% of the sum, rounded down to a multiple of 100. For example, stakes 50
        // and 80 with multiplier 3 give 390; 0.7 times that rounds to 273, which becomes 200. Any
        // sum under 143 ends at 0 and falls to the fallback below.
        GoalFansToReachWholeClan = (Mathf.RoundToInt(GoalFansToReachWholeClan * 0.7f ) / 100) * 100;

        if (GoalFansToReachWholeClan <= 0)
        {
            Debug.LogError("ClanGoalData::ClanGoalData - wrong goal calculated: " + GoalFansToReachWholeClan + ", members list has: " + (allClanMembersSingleMatchFansStake != null ? allClanMembersSingleMatchFansStake.Count.ToString() : "NULL"));
            GoalFansToReachWholeClan = 100;
        }

        SelectedReward = selectedReward;

        CurrentFansThisSprintWholeClan = 0;
        // The personal target is the player's current league stake times the same multiplier, with
        // no 70% scaling or rounding.
        GoalFansToReachPersonal = BelviniaHeadToHeadManager.GetFansAtStakeInHeadToHeadMatchInLeague(Singleton<TdF.Player.PlayerProfile>.Instance.GetLeagueInternalName()) * selectedReward.PlayerFansGoalMultiplier;
        CurrentFansThisSprintPersonal = 0;
        RewardClaimed = false;
        // While this flag is set, AddFans ignores every amount.
        JoinedClanAfterGoalDefined = excludeCurrentPlayerFromParticipating;
    }

    public ClanGoalData()
    {
    }

    public string SaveToJSON()
    {
        return MiniJSON.JsonEncode(new Hashtable(SaveToJSONInternal(false)));
    }

    public Dictionary<string, object> SaveToJSONObject()
    {
        return SaveToJSONInternal(true);
    }

    /// <summary>
    /// Optional keys are written only when nonzero or true, and loading reads a missing key as 0 or
    /// false, so the values survive the round trip. Whole-clan progress is not written.
    /// </summary>
    public Dictionary<string, object> SaveToJSONInternal(bool asObject)
    {
        Dictionary<string, object> json = new Dictionary<string, object>();

        json.Add("date", CurrentSprintEndTime.ToString());
        json.Add("goalG", GoalFansToReachWholeClan.ToString());
        json.Add("rewardName", SelectedReward.PackRewardName);

        if (CurrentFansThisSprintPersonal > 0)
        {
            json.Add("reachedP", CurrentFansThisSprintPersonal.ToString());
        }

        if (GoalFansToReachPersonal > 0)
        {
            json.Add("goalP", GoalFansToReachPersonal.ToString());
        }

        if (RewardClaimed)
        {
            json.Add("claimedP", "1");
        }

        if (JoinedClanAfterGoalDefined)
        {
            json.Add("joinedLateP", "1");
        }

        return json;
    }

    public void LoadFromJSON(string json)
    {
        if (json != null)
        {
            Hashtable savedData = (Hashtable)MiniJSON.JsonDecode(json);

            if (savedData != null)
            {
                LoadFromJSONInternal(savedData);
            }
        }
    }

    public void LoadFromJSONObject(object json)
    {
        if (json != null && json is Dictionary<string, object>)
        {
            LoadFromJSONInternal(new Hashtable(json as Dictionary<string, object>));
        }
    }

    void LoadFromJSONInternal(Hashtable data)
    {
        if (data != null)
        {
            // These three keys are written on every save, so they are read without a ContainsKey
            // check.
            CurrentSprintEndTime = Helpers.DateTimeParseFromStringSavedAsUniversalTime(data["date"].ToString());
            GoalFansToReachWholeClan = int.Parse(data["goalG"].ToString());

            // The reward is matched by PackRewardName. An unknown name falls back to the first
            // entry in the static list.
            SelectedReward = Singleton<GameDataManager>.Instance.ClanRewardStaticDataList.Find(r => r.PackRewardName.Equals(data["rewardName"].ToString()));

            if (SelectedReward == null)
            {
                SelectedReward = Singleton<GameDataManager>.Instance.ClanRewardStaticDataList[0];
            }

            if (data.ContainsKey("reachedP"))
            {
                CurrentFansThisSprintPersonal = int.Parse(data["reachedP"].ToString());
            }
            else
            {
                CurrentFansThisSprintPersonal = 0;
            }

            if (data.ContainsKey("goalP"))
            {
                GoalFansToReachPersonal = int.Parse(data["goalP"].ToString());
            }
            else
            {
                GoalFansToReachPersonal = 0;
            }

            if (data.ContainsKey("claimedP"))
            {
                // Flags are saved as "1", and any other number reads as false.
                RewardClaimed = (int.Parse(data["claimedP"].ToString()) == 1);
            }
            else
            {
                RewardClaimed = false;
            }

            if (data.ContainsKey("joinedLateP"))
            {
                JoinedClanAfterGoalDefined = (int.Parse(data["joinedLateP"].ToString()) == 1);
            }
            else
            {
                JoinedClanAfterGoalDefined = false;
            }
        }
    }

    public bool IsGoalReached()
    {
        // Both targets must be met. A personal target of 0 counts as met from the start.
        return (CurrentFansThisSprintWholeClan >= GoalFansToReachWholeClan && CurrentFansThisSprintPersonal >= GoalFansToReachPersonal);
    }

    public bool IsPersonalGoalReached()
    {
        return CurrentFansThisSprintPersonal >= GoalFansToReachPersonal;
    }

    public void AddFans(int fans)
    {
        // Amounts of zero or less are dropped, and each accepted amount goes to both the personal
        // and the clan counter.
        if (fans > 0 && !JoinedClanAfterGoalDefined)
        {
            CurrentFansThisSprintPersonal += fans;
            CurrentFansThisSprintWholeClan += fans;
        }
    }

    /// <summary>
    /// The first candidate is always one full sprint after lastClanGoalDate, even when that date is
    /// in the future. For example, with a last date of 10:00, a 60-minute sprint and a current time
    /// of 12:30, the candidates are 11:00, 12:00 and then 13:00, which is returned.
    /// </summary>
    public static DateTime GetCurrentClanGoalDate(int lengthInMinutes, DateTime lastClanGoalDate)
    {
        TimeSpan sprintLength = GetLengthAsTimeSpan(lengthInMinutes);
        DateTime retVal = lastClanGoalDate + sprintLength;

        while (retVal < ServerTime.Now)
        {
            retVal = retVal + sprintLength;
        }

        return retVal;
    }

    public static TimeSpan GetLengthAsTimeSpan(int lengthInMinutes)
    {
        // Minutes are split into days, hours and minutes. For example, 1500 gives 1 day
        // (1500/24/60), 1 hour (25 % 24) and 0 minutes.
        return new TimeSpan(lengthInMinutes / 24 / 60, (lengthInMinutes / 60) % 24, lengthInMinutes % 60, 0);
    }
}

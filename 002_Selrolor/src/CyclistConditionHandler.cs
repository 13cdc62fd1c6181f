/*
 * Tracks a race cyclist's in-race energy and also hands out energy points to team riders between
 * races. The constructor copies tuning values from GameDataManager into static fields, so all
 * handlers share them and each new handler overwrites them, and it sets a supplies multiplier for
 * player riders. Reset seeds the energy from saved data, then Update runs each frame: first a
 * one-time refill for AI riders, then the drain or regeneration step. The static helpers work on
 * CyclistData rather than on a live rider, converting missing energy into 1000-energy points and
 * giving them out one at a time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Selrolor.TdF;
using Selrolor.Belvinia.Common;
using Selrolor.Belvinia.Entities;
using Selrolor.Belvinia.Logging;
using Tutorial;

/// <summary>
/// Class responsible for all logic related to the condition point of cyclist (tiredness and his heartbeat and along them effected stat).
/// Min value: 0, Max value: 10000.
/// </summary>
public class CyclistConditionHandler
{

    private Cyclist cyclist;

    /// <summary>
    /// Energy used during the race. The per-frame step clamps it to 0..CyclistData.FULL_ENERGY, and
    /// GiveSupplies and the AI refill cap it at FULL_ENERGY.
    /// </summary>
    public float VirtualEnergy;

    /// <summary>
    /// Set once the AI refill has fired, so that refill happens at most once per handler. Reset
    /// does not clear it.
    /// </summary>
    public bool RefilledEnergyAlready;


    /// <summary>
    /// Multiplier on the GiveSupplies amount. It stays 1 for AI riders; for the player it is 1 plus
    /// the ratio of the current supply upgrade effect to its total, e.g. effect 2 of 4 gives 1.5.
    /// </summary>
    private float suppliesModifier = 1.0f;

    /// <summary>
    /// Static tuning shared by every handler, refreshed from GameDataManager by each constructor.
    /// </summary>
    private static float genericEnergyModifier;
    private static float energyRegenerationModifierFlat;
    private static float energyRegenerationModifierHardAsc;
    private static float energyRegenerationModifierHardDesc;
    private static float energyRegenerationModifierLightAsc;
    private static float energyRegenerationModifierLightDesc;
    private static float ingameClimbersEnergyImpactOnFlat;


    public CyclistConditionHandler(Cyclist _cyclist)
    {
        this.cyclist = _cyclist;

        genericEnergyModifier = Singleton<GameDataManager>.Instance.EnergyConsumationModifier;
		// Regeneration is divided by this value, so the 0.05 floor keeps it from ever being zero
		// and caps that gain at 20 times.
		genericEnergyModifier = genericEnergyModifier < 0.05f ? 0.05f : genericEnergyModifier;

        energyRegenerationModifierFlat = Singleton<GameDataManager>.Instance.EnergyRegenerationModifierFlat;
        energyRegenerationModifierHardAsc = Singleton<GameDataManager>.Instance.EnergyRegenerationModifierHardAsc;
        energyRegenerationModifierHardDesc = Singleton<GameDataManager>.Instance.EnergyRegenerationModifierHardDesc;
        energyRegenerationModifierLightAsc = Singleton<GameDataManager>.Instance.EnergyRegenerationModifierLightAsc;
        energyRegenerationModifierLightDesc = Singleton<GameDataManager>.Instance.EnergyRegenerationModifierLightDesc;
        ingameClimbersEnergyImpactOnFlat = Singleton<GameDataManager>.Instance.IngameClimbersEnergyImpactOnFlat;

        suppliesModifier = 1.0f;
        if (cyclist.IsPlayerCyclist)
        {
            Selrolor.TdF.ActionLevelingData data = Singleton<ActionsLevelingManager>.Instance.GetActionData_AllowNull(CyclistActionType.RECOVER_BRING_SUPPLIES);
            // Example: a current effect of 3 out of a total of 6 gives 0.5 + 1 = 1.5, so supplies
            // add 5250 instead of 3500.
            suppliesModifier = data != null ? (float)data.GetCurrentEffect(3) / (float)data.GetTotalEffectValue(3) + 1 : 1.0f;
        }

        
    }

    public float MaxPossibleForce
    {
        get { return 1f ; }
    }

    public void Setup()
    {
        
    }

    public void Reset(CyclistData data)
    {
        if (data != null)
        {
            // Tutorials always start full; otherwise the saved energy is taken as is.
            VirtualEnergy = (GameplayController.Instance.IsTutorial) ? CyclistData.FULL_ENERGY : data.Energy;

            /// Hack that quickly becomes messy
            /// Randomize energy moderately
            if (GameplayController.Instance.IsMultiplayer)
            {
                // Head-to-head and daily challenge modes replace the saved energy with a random
                // fraction of full, drawn between a lower bound and 0.35.
                if (Singleton<GameDataManager>.Instance.MultiplayerStateData.IsPlayingHeadToHeadMode ||
                    Singleton<GameDataManager>.Instance.MultiplayerStateData.IsPlayingDailyChallengeMode)
                {
                    
                    bool isTutorial = false;
                    bool isMountain = false;
                    // isTutorial and isMountain are only set for head-to-head, so daily challenge
                    // always draws from 0.12 to 0.35.
                    if (Singleton<GameDataManager>.Instance.MultiplayerStateData.IsPlayingHeadToHeadMode)
                    {
                        HeadToHeadRivalData rivalData = Singleton<BelviniaManager>.Instance.GetCurrentHeadToHeadRival();

                        if (rivalData != null && rivalData.MatchData != null)
                        {
                            isMountain = rivalData.MatchData.GameplaySetupIsMountain;
                        }

                        TutorialData td = Singleton<TutorialController>.Instance.CurrentTutorialData;
                        // The raised lower bound applies only during the first 15 steps of a
                        // one-on-one tutorial.
                        isTutorial = td != null && td.StaticData.TutorialType == TutorialType.ONE_ON_ONE && td.CurrentStep <= 15;
                    }

                    // Lower bound picked in order: 0.25 for that tutorial, else 0.3 on a mountain
                    // match, else 0.12.
                    VirtualEnergy = CyclistData.FULL_ENERGY * UnityEngine.Random.Range(isTutorial ? .25f : isMountain ? .3f : .12f , .35f);
                }
            }
            
        }
    }

    public void Update()
    {
        // The refill runs before the drain, so its 65% check sees the energy left after the
        // previous frame.
        UpdateDrinkingAndEating();
        UpdateHeartbeatAndEnergyConsumption();
    }

    private void UpdateDrinkingAndEating()
    {
        // AI riders only, and only until the refill has fired once.
        if (!cyclist.IsPlayerCyclist && !RefilledEnergyAlready)
        {
            // The refill needs energy below 65% of full and a team objective of
            // LowerTimeDifferenceAfterToday.
            if (VirtualEnergy < CyclistData.FULL_ENERGY * 0.65f && cyclist != null && cyclist.Team != null && cyclist.Team.StrategyExecutor != null &&
                cyclist.Team.StrategyExecutor.ExecutorStrategy != null && cyclist.Team.StrategyExecutor.ExecutorStrategy.Objective != null &&
                cyclist.Team.StrategyExecutor.ExecutorStrategy.Objective.Type == GoalType.LowerTimeDifferenceAfterToday)
            {
                RefilledEnergyAlready = true;
                // Adds 35% of full with a cap, e.g. 60% of full becomes 95%, and 80% would become
                // 100%.
                VirtualEnergy = Mathf.Min(VirtualEnergy + (CyclistData.FULL_ENERGY * 0.35f), CyclistData.FULL_ENERGY);
            }
        }
    }

    private void UpdateHeartbeatAndEnergyConsumption()
    {
        /// Player - Booster that nulls energy consumption
        bool isAlbertoBooster = cyclist.IsPlayerCyclist && GameplayController.Instance.Adaptee.IsBoosterTypeOngoing(BoosterType.BOOSTER_TYPE_6_ALBERTO_SPIN) && cyclist.IsGoingUpHill() && !cyclist.IsNotInMainPlayerGroup();

        // While this booster runs, a player rider going uphill inside the main player group spends
        // and regains nothing.
        if (!isAlbertoBooster)
        {
            // Scaling by the fast-forward speed keeps energy change in step with simulated time.
            var deltaTime = Time.deltaTime * GameplayController.Instance.GetFastForwardingSpeed();
            var energyActionMultiply = cyclist.IsPlayerCyclist ? GetActionUpgradeInflucence(cyclist) : 1f;

            // A larger action upgrade value lowers the correction, which lowers drain and raises
            // regeneration. The 0.05 floor below bounds the opposite effect, since regeneration is
            // later divided by it.
            var energyCorrection = Helpers.GetCorrectSkillSetEnergyModificator(cyclist) / energyActionMultiply;

            if (energyCorrection < 0.05f)
            {
                energyCorrection = 0.05f;
            }

            // Change the energy consumation when cyclist is refilling his energy or not.
            float currentEnergyForce = 0;

            // Regeneration only happens in the peloton at or behind its starting x, and never in
            // short gameplay mode.
            if (cyclist.Group.Type == GroupType.PELOTON && cyclist.Position.x <= cyclist.Group.GroupBegining && !GameplayController.Instance.IsPlayingShortGameplayMode)
            {
                float energyRegenModifier = 0f;
                switch (cyclist.GetCurrentRoadType())
                {
                    case MapRoadType.FLAT:
                    default:
                        energyRegenModifier = energyRegenerationModifierFlat;
                        break;
                    case MapRoadType.HARD_ASC:
                        energyRegenModifier = energyRegenerationModifierHardAsc;
                        break;
                    case MapRoadType.HARD_DESC:
                        energyRegenModifier = energyRegenerationModifierHardDesc;
                        break;
                    case MapRoadType.LIGHT_ASC:
                        energyRegenModifier = energyRegenerationModifierLightAsc;
                        break;
                    case MapRoadType.LIGHT_DESC:
                        energyRegenModifier = energyRegenerationModifierLightDesc;
                        break;
                }


                // Negated and doubled, e.g. a modifier of 3 gives -6. A negative modifier would
                // drain, so it is clamped to 0 and the peloton never costs energy.
                currentEnergyForce = -energyRegenModifier * 2;
                if (currentEnergyForce > 0)
                {
                    currentEnergyForce = 0;
                }
            }
            else
            {
                // The effort above 200 drains energy, e.g. force 300 gives 150 and force 100 gives
                // -150. Waiting for the next group regains nothing.
                currentEnergyForce = (cyclist.ForceCurrentlyBeingApplied - 200) * 1.5f;
                if (currentEnergyForce < 0 && cyclist.State.GetActionType() == CyclistActionType.RECOVER_AWAIT_NEXT_GROUP)
                {
                    currentEnergyForce = 0;
                }
            }

            currentEnergyForce = currentEnergyForce * deltaTime * 0.5f / 1f;

            // Drain is multiplied by both factors while regeneration is divided by them, so higher
            // factors both drain faster and recover slower.
            if (currentEnergyForce > 0)
            {
                currentEnergyForce = currentEnergyForce * energyCorrection * genericEnergyModifier;
            }
            else
            {
                currentEnergyForce = currentEnergyForce / energyCorrection / genericEnergyModifier;
            }

            // Climbers spend more energy on flat roads
            if (cyclist.Data.StaticData.Type == CyclistType.CLIMBER && cyclist.Group.Type != GroupType.PELOTON && cyclist.ForceCurrentlyBeingAppliedPercent > 0.7f && 
                cyclist.GetCurrentRoadType() == MapRoadType.FLAT && currentEnergyForce > 0)
            {
                // Climbers away from the peloton on flat roads pay extra in proportion to their
                // effort, e.g. 0.8 effort with an impact of 0.5 adds 40%.
                currentEnergyForce += currentEnergyForce* cyclist.ForceCurrentlyBeingAppliedPercent * ingameClimbersEnergyImpactOnFlat;
            }

            if (currentEnergyForce < 0)
            {
                // Regeneration is halved; drain instead gets the discounts below, which stack,
                // e.g. 0.65 × 0.75 = 0.4875.
                currentEnergyForce /= 2;
            }
            else
            {
                if (cyclist.IsInEscapeCreatingAction() && !GameplayController.Instance.IsPlayingShortGameplayMode)
                { // Escape riders get a bonus
                    currentEnergyForce *= 0.65f;
                }

                if (cyclist.Team.ShouldUseLessEnergyBecauseScenario())
                {
                    currentEnergyForce *= 0.75f;
                }
            }

            if (cyclist.IsPlayerCyclist)
            {
                float classDoctorModifier = Singleton<ServiceLocator>.Instance.Staff.GetCurrentStaffEffect(StaffType.DOCTOR, false);
                // The doctor effect is clamped to 0..1 and then cuts drain and boosts regeneration
                // by the same fraction, e.g. 0.2 gives drain × 0.8 and regeneration × 1.2.
                classDoctorModifier = Mathf.Max(0f, Mathf.Min(1f, classDoctorModifier));
                if (currentEnergyForce > 0)
                {
                    currentEnergyForce *= (1f - classDoctorModifier);
                }
                else
                {
                    currentEnergyForce *= (1f + classDoctorModifier);
                }

            }

            // Apply the change and clamp the result to 0..FULL_ENERGY.
            VirtualEnergy = Mathf.Max(0, Mathf.Min(CyclistData.FULL_ENERGY, VirtualEnergy - currentEnergyForce));
        }
    }

    public void GiveSupplies()
    {
        // Adds a fixed 3500 scaled by the supplies multiplier, capped at full energy.
        VirtualEnergy = Mathf.Min(VirtualEnergy + 3500*suppliesModifier, CyclistData.FULL_ENERGY);
    }

    public void OnPassedRestockZone()
    {
        
    }

    // Returns the energy points each teammate needs; if the team has fewer points available, points are removed one by one across the team, starting with the first cyclist.
    public static List<int> GetListOfEnergyPointsForEachCyclist(TeamData teamData, CompetitionStateData competition)
    {
        List<int> returnData = new List<int>();
        for (int i = 0; i < teamData.Cyclists.Count; i++)
        {
            // Missing energy is converted to 1000-energy points; a negative stored energy counts
            // as zero.
            returnData.Add(Mathf.CeilToInt((CyclistData.FULL_ENERGY - Mathf.Max(teamData.Cyclists[i].Energy,0)) / 1000));
        }

        int sum = returnData.Sum();
        int maxAvailable = competition.EnergyPointsAvailable;
        int index = 0;
        // Takes one point per visit in round-robin order and skips riders already at zero.
        // Example: needs [3,1,2] with 4 available: the first rider drops to 2, the second to 0,
        // and the sum is then 4, so the result is [2,0,2]. The sum > 0 guard stops the loop when
        // the budget is negative.
        while (maxAvailable < sum && sum > 0)
        {
            if (returnData[index] > 0)
            {
                returnData[index]--;
                sum--;
            }
            index++;
            index = index >= teamData.Cyclists.Count ? 0 : index;
        }
        return returnData;
    }

    /// <summary>
    /// Picks a target again on every pass and adds one point (1000 energy) at a time. It stops when
    /// no rider needs energy or the points run out, and returns the points left over.
    /// </summary>
    public static int AutoAssignCyclistEnergy(TeamData teamData, EtapeData etapeData, int energyPoints)
    {
        CyclistData cd = null;

        do
        {
            cd = GetTeammateWithLowestAndNotFullEnergy(teamData, etapeData);
            energyPoints = AddEnergyForCyclist(cd, energyPoints);
        }
        while (cd != null && energyPoints > 0);

        return energyPoints;
    }

    private static CyclistData GetTeammateWithLowestAndNotFullEnergy(TeamData teamData, EtapeData etapeData)
    {

        // The rider the AI would pick as strategy executor is filled first, until it is full.
        var strategyExecutor = AIManager.SelectStrategyExecutor(AIManager.SelectObjectiveForTeam(teamData, etapeData), teamData.Cyclists);
        if (strategyExecutor != null && strategyExecutor.Energy < CyclistData.FULL_ENERGY)
        {
            return strategyExecutor;
        }
        
        var notFullEnergyRiders = teamData.Cyclists.FindAll(c => c.Energy < CyclistData.FULL_ENERGY).ToList();

        if (notFullEnergyRiders != null && notFullEnergyRiders.Count > 0)
        {
            List<CyclistData> sortedRidersByTime = null;

            if (etapeData.StaticData.SubType == EtapeSubType.NORMAL_MOUNTAIN)
            {
                // The remaining riders are ranked by TotalTime minus points/1000, lowest first.
                // Mountain stages use mountain points and all others use sprint points, e.g. time
                // 100 with 2000 points scores 98.
                sortedRidersByTime = notFullEnergyRiders.OrderBy(c => c.TotalTime - c.MountainPoints/1000f).ToList();
            }
            else
            {
                sortedRidersByTime = notFullEnergyRiders.OrderBy(c => c.TotalTime - c.SprintPoints / 1000f).ToList();
            }

            if (sortedRidersByTime != null && sortedRidersByTime.Count > 0)
            {
                return sortedRidersByTime[0];
            }
        }
        // Returning null when every rider is full ends the loop in AutoAssignCyclistEnergy.
        return null;
    }

    /// <summary>
    /// Spends one point from the competition's budget to add 1000 energy, capped at full. It
    /// returns false and changes nothing if there is no budget, no rider, or the energy already
    /// equals full.
    /// </summary>
    public static bool AddEnergyForCyclist(CyclistData cyclistData, CompetitionStateData competition)
    {
        if (competition.EnergyPointsAvailable > 0 && cyclistData != null && cyclistData.Energy != CyclistData.FULL_ENERGY)
        {
            cyclistData.Energy = Mathf.Max(Mathf.Min(cyclistData.Energy + 1000, CyclistData.FULL_ENERGY), 0);
            competition.EnergyPointsAvailable--;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Same rule as the overload above, but it counts down the given integer and returns it,
    /// unchanged when nothing was added.
    /// </summary>
    public static int AddEnergyForCyclist(CyclistData cyclistData, int energyPoints)
    {
        if (energyPoints > 0 && cyclistData != null && cyclistData.Energy != CyclistData.FULL_ENERGY)
        {
            cyclistData.Energy = Mathf.Max(Mathf.Min(cyclistData.Energy + 1000, CyclistData.FULL_ENERGY), 0);
            energyPoints--;
        }
        return energyPoints;
    }

    private float GetActionUpgradeInflucence(Cyclist cyclist)
    {
        // The returned value divides the energy correction, so a larger upgrade means cheaper
        // effort. Any action not listed here uses the slipstream value.
        switch (cyclist.State.GetActionType())
        {
            case CyclistActionType.OFFENSIVE_ESCAPE_FROM_PELOTON:
            case CyclistActionType.OFFENSIVE_ESCAPE_FROM_PELOTON_HELPER:
                return GameplayController.Instance.ActionUpgrade_Escape_Energy;

            case CyclistActionType.SPRINTING_ATTACK_WITH_TRAIN:
            case CyclistActionType.SPRINTING_ATTACK_WITH_TRAIN_HELPER:
                return GameplayController.Instance.ActionUpgrade_CreateTrain_Energy;

            case CyclistActionType.GROUP_MAKE_A_PACELINE:
                return GameplayController.Instance.ActionUpgrade_Paceline_Energy;

            case CyclistActionType.OFFENSIVE_SLOW_DOWN_GROUP_AHEAD:
                return GameplayController.Instance.ActionUpgrade_Catch_Energy;

            case CyclistActionType.OFFENSIVE_GIVE_ALL_YOU_HAVE:
                return GameplayController.Instance.ActionUpgrade_GiveAll_Energy;

            case CyclistActionType.RECOVER_AWAIT_NEXT_GROUP:
                return GameplayController.Instance.ActionUpgrade_Wait_Energy;
            case CyclistActionType.SPRINTING_SPRINT_FOR_SOMEONE:
            case CyclistActionType.SPRINTING_SPRINT_BEHIND_SOMEONE:
                return GameplayController.Instance.ActionUpgrade_SprintWithTeammate_Energy;

            case CyclistActionType.GROUP_SLIPSTREAM:
            default:
                return GameplayController.Instance.ActionUpgrade_Slipstream_Energy;
        }
    }
}

/*
 * Drives team AI decisions for a stage. CreatePreConditions attaches per-type checks to
 * objectives, SelectObjectiveForTeam picks an objective, and SelectStrategyExecutor picks the
 * cyclist who carries it out. During the race, GetPointOfInterest and GetRival give that cyclist a
 * target gate and an opponent. Selection reads the shared GameplayController and GameDataManager
 * singletons, so a map and an objective list must be loaded first.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class AIManager
{
    public static void CreatePreConditions(CyclistAIObjectiveStaticData objective)
    {
        // Types without a case get no precondition. The escape and final-sprint checks pass only
        // for even int arguments, so a value of 3 on a mountain stage fails WIN_BY_ESCAPE but
        // passes FOCUS_ON_MOUNTAIN_POINTS.
        switch (objective.Type)
        {
            case CyclistAIObjectiveType.WIN_BY_ESCAPE:
                objective.AddPreCondition(new AIPreCondition((TeamData t, CyclistAIObjectiveStaticData o, EtapeData e, int i) => {
                    return e.StaticData.SubType == EtapeSubType.NORMAL_MOUNTAIN && (i % 2 == 0);
                }));
                break;
            case CyclistAIObjectiveType.WIN_BY_FINAL_SPRINT:
                objective.AddPreCondition(new AIPreCondition((TeamData t, CyclistAIObjectiveStaticData o, EtapeData e, int i) => {
                    return e.StaticData.SubType != EtapeSubType.NORMAL_MOUNTAIN && (i % 2 == 0);
                }));
                break;
            case CyclistAIObjectiveType.FOCUS_ON_POINTS:
                objective.AddPreCondition(new AIPreCondition((TeamData t, CyclistAIObjectiveStaticData o, EtapeData e, int i) => {
                    return e.StaticData.SubType != EtapeSubType.NORMAL_MOUNTAIN;
                }));
                break;
            case CyclistAIObjectiveType.FOCUS_ON_MOUNTAIN_POINTS:
                objective.AddPreCondition(new AIPreCondition((TeamData t, CyclistAIObjectiveStaticData o, EtapeData e, int i) => {
                    return e.StaticData.SubType == EtapeSubType.NORMAL_MOUNTAIN;
                }));
                break;
        }
    }

    public static CyclistAIObjectiveStaticData SelectObjectiveForTeam(TeamData team, EtapeData etapeData)
    {
        // The player's team bypasses preconditions. A stage with sprint points to gather yields
        // FOCUS_ON_POINTS even if it also has mountain points; otherwise the stage subtype picks
        // escape or final sprint. Find returns null if the list lacks that type.
        if (team.IsPlayerTeam) {
            if (GameplayController.Instance != null
                && !GameplayController.Instance.IsMultiplayer && !GameplayController.Instance.IsTutorial
                && GameplayController.Instance.Map != null
                && GameplayController.Instance.Map.EtapeData != null
                && GameplayController.Instance.Map.EtapeData.StaticData != null
                && GameplayController.Instance.Map.EtapeData.StaticData.ObjectivesStaticData != null)
            {
                if (GameplayController.Instance.Map.EtapeData.StaticData.ObjectivesStaticData.SprintPointsToGather > 0) {
                    return Singleton<GameDataManager>.Instance.AIObjectiveStaticDataList.Find(o => o.Type == CyclistAIObjectiveType.FOCUS_ON_POINTS);
                }
                else if (GameplayController.Instance.Map.EtapeData.StaticData.ObjectivesStaticData.MountainPointsToGather > 0) {
                    return Singleton<GameDataManager>.Instance.AIObjectiveStaticDataList.Find(o => o.Type == CyclistAIObjectiveType.FOCUS_ON_MOUNTAIN_POINTS);
                }
            }
            // Also reached in multiplayer or tutorial, or when neither points total is positive.
            if (GameplayController.Instance.Map.EtapeData.StaticData.SubType == EtapeSubType.NORMAL_MOUNTAIN) {
                return Singleton<GameDataManager>.Instance.AIObjectiveStaticDataList.Find(o => o.Type == CyclistAIObjectiveType.WIN_BY_ESCAPE);
            }
            else {
                return Singleton<GameDataManager>.Instance.AIObjectiveStaticDataList.Find(o => o.Type == CyclistAIObjectiveType.WIN_BY_FINAL_SPRINT);
            }
        }

        // Multiplayer uses index 0; otherwise the team's position in the selected competition's
        // TourTeams, or -1 if it is absent.
        int teamIndex = (GameplayController.Instance.IsMultiplayer) ? 0
            : Singleton<GameDataManager>.Instance.CareerStateData.GetSelectedCompetition().TourTeams.IndexOf(team);

        // The first possible objective wins, so list order sets priority; the method returns null
        // when none qualifies.
        for (int i = 0; i < Singleton<GameDataManager>.Instance.AIObjectiveStaticDataList.Count; i++)
        {
            CyclistAIObjectiveStaticData obj = Singleton<GameDataManager>.Instance.AIObjectiveStaticDataList[i];
            if (obj.IsPossible(team, etapeData, teamIndex)) {
                return obj;
            }
        }

        return null;
    }

    public static CyclistData SelectStrategyExecutor(CyclistAIObjectiveStaticData objective, List<CyclistData> cyclists)
    {
        // Returns the first cyclist whose IsLeader() is true, or null if there is none.
        return cyclists.Find(c => c.IsLeader());
    }

    public static Gate GetPointOfInterest(CyclistAIObjectiveStaticData obj, Cyclist c)
    {
        if (obj != null) {
            switch (obj.Type)
            {
                // Both win objectives aim at the finishing line.
                case CyclistAIObjectiveType.WIN_BY_FINAL_SPRINT:
                case CyclistAIObjectiveType.WIN_BY_ESCAPE:
                    return GameplayController.Instance.Map.FinishingLine;
                case CyclistAIObjectiveType.FOCUS_ON_POINTS:
                case CyclistAIObjectiveType.FOCUS_ON_MOUNTAIN_POINTS:
                    if (GameplayController.Instance != null && GameplayController.Instance.Map != null && GameplayController.Instance.Map.Gates != null && c.ExecutorStrategy != null)
                    {
                        // The executor's strategy chooses between mountain and sprint gates. Only
                        // valid gates with x beyond the cyclist's are kept, and the one with the
                        // smallest x, the nearest ahead, is returned; e.g. a cyclist at x 40 with
                        // gates at 30, 55 and 90 gets 55.
                        if (c.ExecutorStrategy.ShouldBeInterestedByMountainGates())
                        {
                            List<Gate> mountainGates = GameplayController.Instance.Map.Gates.FindAll(g => {
                                return g.Data.StaticData.IsMountainGate() && g.Data.IsValid() && g.Position.x > c.Position.x;
                            });
                            if (mountainGates != null && mountainGates.Count > 0)
                            {
                                return mountainGates.OrderBy(g => g.Position.x).ToList()[0];
                            }
                        }
                        else
                        {
                            List<Gate> sprintGates = GameplayController.Instance.Map.Gates.FindAll(g => {
                                return g.Data.StaticData.IsSprintGate() && g.Data.IsValid() && g.Position.x > c.Position.x;
                            });
                            if (sprintGates != null && sprintGates.Count > 0)
                            {
                                return sprintGates.OrderBy(g => g.Position.x).ToList()[0];
                            }
                        }
                    }
                    // Returns null when no gate lies ahead, or when the map, gates or strategy are
                    // missing.
                    return null;
            }
        }

        return null;
    }

    public static Cyclist GetRival(CyclistAIObjectiveStaticData obj, Cyclist c)
    {
        if (obj != null) {
            switch (obj.Type)
            {
                case CyclistAIObjectiveType.WIN_BY_FINAL_SPRINT:
                case CyclistAIObjectiveType.WIN_BY_ESCAPE:
                case CyclistAIObjectiveType.FOCUS_ON_POINTS:
                case CyclistAIObjectiveType.FOCUS_ON_MOUNTAIN_POINTS:
                    // Takes the first cyclist in controller order that is not c and rides for
                    // another team, not the nearest one; null if c is null or every cyclist shares
                    // its team.
                    for (int i = 0; i < GameplayController.Instance.Cyclists.Count; i++) {
                        Cyclist other = GameplayController.Instance.Cyclists[i];
                        if (c != null && other != null && other != c && other.Team != c.Team) {
                            return other;
                        }
                    }
                    break;
            }
        }

        return null;
    }
}

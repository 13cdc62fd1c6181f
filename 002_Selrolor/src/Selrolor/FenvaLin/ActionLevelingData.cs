/*
 * Holds one action's leveling state: current and target level, upgrade end time, and the static
 * per-level table. Levels are 1-based, so level N reads LevelsList[N-1]. Effects are cumulative
 * sums over levels. Remaining time and speed-up cost are measured against ServerTime.Now.
 */
using System;
using UnityEngine;

namespace Selrolor.TdF
{
    public class ActionLevelingData {
        public ActionLevelingStaticData StaticData;

        public int Level;
        public int TargetLevel;
        public DateTime UpgradeEndTime;

        public ActionLevelingData(ActionLevelingStaticData _staticData, int _level, int _targetLevel, DateTime _upgradeEndTime)
        {
            StaticData = _staticData;
            Level = _level;
            TargetLevel = _targetLevel;
            UpgradeEndTime = _upgradeEndTime;
        }

        public int RemainingTimeInSeconds
        {
            // Clamped so that a finished upgrade reports 0 instead of a negative number.
            get { return Math.Max((int)(UpgradeEndTime - ServerTime.Now).TotalSeconds, 0); }
        }

        public ActionLevelStaticData GetCurrentLevelStaticDataAllowNull()
        {
            return GetLevelStaticDataAllowNull(Level);
        }

        public ActionLevelStaticData GetNextLevelStaticDataAllowNull()
        {
            return GetLevelStaticDataAllowNull(Level + 1);
        }

        public ActionLevelStaticData GetPreviousLevelStaticDataAllowNull()
        {
            return GetLevelStaticDataAllowNull(Level - 1);
        }

        ActionLevelStaticData GetLevelStaticDataAllowNull(int level)
        {
            ActionLevelStaticData data = null;

            // Level 0 or below, a level past the end of the list, or a missing list all return
            // null.
            if (StaticData.LevelsList != null && level > 0 && StaticData.LevelsList.Count > level - 1)
            {
                data = StaticData.LevelsList[level - 1];
            }

            return data;
        }

        public int GetSpeedUpCost()
        {
            // Costs nothing when no upgrade is running or when no data exists for the next level.
            if (UpgradeEndTime > ServerTime.Now)
            {
                ActionLevelStaticData staticLevelData = GetNextLevelStaticDataAllowNull();
                if (staticLevelData != null)
                {
                    TimeSpan timeDifference = UpgradeEndTime - ServerTime.Now;
                    if (timeDifference.TotalSeconds <= 0)
                    {
                        return 0;
                    }
                    else
                    {
                        // The curve value A·seconds^B + C is floored, multiplied by the next
                        // level's multiplier, then floored again.
                        return Mathf.FloorToInt(Mathf.FloorToInt(BikeUpgradeData.SpeedUpFactorA * Mathf.Pow((float)timeDifference.TotalSeconds, BikeUpgradeData.SpeedUpFactorB) + BikeUpgradeData.SpeedUpFactorC) * staticLevelData.PriceSpeedUpMultiplier);
                    }
                }
            }

            return 0;
        }

        public int GetTotalEffectValue(int index)
        {
            // Sums across every defined level, so this is the effect at the maximum level.
            return GetEffect(index, StaticData.LevelsList.Count);
        }

        public int GetCurrentEffect(int index)
        {
            return GetEffect(index, Level);
        }

        public int GetEffect(int index, int untilLevel)
        {
            int sum = 0;
            // Adds the value at index for levels 1 through untilLevel. For example, untilLevel 2
            // adds LevelsList[0] and LevelsList[1]. A level whose list is too short for index
            // contributes 0.
            for (int i = 0; i <= untilLevel - 1 && i < StaticData.LevelsList.Count; ++i)
            {
                if (index >= 0 && index < StaticData.LevelsList[i].EffectParamsValuesList.Count)
                {
                    sum += StaticData.LevelsList[i].EffectParamsValuesList[index];
                }
            }

            return sum;
        }
    }
}

/*
 * Defines the staff types and a service that manages staff leveling. It loads static leveling
 * data, then starts, finishes and speeds up upgrades. It also tracks upgrades that are in progress
 * or waiting to be claimed, and queues upgrade popups. Methods that take callbacks report success
 * through an Action and failure through an exception callback instead of return values.
 */
using System;
using Selrolor.TdF;
using System.Collections.Generic;

namespace Selrolor.TdF
{
    public enum StaffType
    {
        /// <summary>
        /// NONE is 0, the enum's default value.
        /// </summary>
        NONE = 0,

        MANAGER = 1,
        MECHANIC = 2,
        DOCTOR = 3,
        COACH = 4        
    }

    public interface IStaffUpgradeService
    {
        List<StaffLevelingData> GetStaffLevelingDataList();
        /// <summary>
        /// This method and the two after it read, extend and shrink the queue of StaffLevelingData
        /// entries kept for upgrade popups.
        /// </summary>
        List<StaffLevelingData> GetUpgradePopupsQueue();
        void AddToUpgradePopupsQueue(StaffLevelingData entry);
        void RemoveUpgradePopupsQueue(StaffLevelingData entry);
        /// <summary>
        /// Init and LoadStaffLevelingStaticData signal completion through their callback, so
        /// callers should continue from there rather than after the call returns.
        /// </summary>
        void Init(Action callback);
        void LoadStaffLevelingStaticData(System.Action callback);
        void ReloadUpgrades();
        /// <summary>
        /// Sprawdza czy spełnione są wymagania na upgrade
        /// </summary>
        /// <returns></returns>
        bool AreStaffUpgradeRequirementsMet(StaffLevelingData data);
        StaffLevelingData GetStaffData_AllowNull(StaffType staffType);
        StaffLevelStaticData GetCurrentLevelStaffData_AllowNull(StaffType staffType);
        int GetCurrentStaffUpgradeLevel(StaffType staffType);
        /// <summary>
        /// UpgradeStaff, FinishUpgrade and SpeedUpUpgrade share the same callback pair and an
        /// optional forceForTutorial flag that is false by default.
        /// </summary>
        void UpgradeStaff(StaffLevelingData data, System.Action callback, Action<System.Exception> errorCallback, bool forceForTutorial = false);
        void FinishUpgrade(StaffLevelingData data, System.Action callback, Action<System.Exception> errorCallback, bool forceForTutorial = false);
        /// <summary>
        /// fromSpeedUp defaults to true, unlike forceForTutorial.
        /// </summary>
        void SpeedUpUpgrade(StaffLevelingData data, System.Action callback, Action<System.Exception> errorCallback, bool fromSpeedUp = true, bool forceForTutorial = false);

        void SpeedUpAllExistingUpgrades();
        bool AnyUpgradeDone();
        bool AnyUpgradeInProgress();
        int GetOngoingUpgradesCount();
        List<StaffLevelingData> GetOngoingUpgrades();
        int HowManyUpgradesToClaim();
        bool ToBeClaimed(StaffLevelingData data);
        int FindLowestUpgradeLevel();
        bool IsStaffAtMaxLevel(StaffLevelingData data);
        void AddFakeUpgrade();
        string GetStaffName(StaffType staffType);
        List<string> GetStaffBenefitsNames(StaffType staffType);
        /// <summary>
        /// max defaults to false; callers pass true to request the max variant of the effect.
        /// </summary>
        float GetCurrentStaffEffect(StaffType staffType, bool max = false);
    }
}

/*
 * Holds upgrade slot static data loaded through BelviniaManager and counts ongoing upgrades across
 * several managers. LoadData empties the list first, so GetUpgradeSlotStaticData finds nothing
 * until the load's success callback has filled it. Lookups go by position in the sorted list.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Selrolor.TdF
{
    public class GenericUpgradeManager : Singleton<GenericUpgradeManager>
    {
        private List<UpgradeSlotStaticData> upgradeSlotsStaticData = new List<UpgradeSlotStaticData>();

        public void LoadData()
        {
            upgradeSlotsStaticData = new List<UpgradeSlotStaticData>();
            // Because the list was just replaced, lookups return null until this success callback
            // fills it; a failure only logs and leaves the list empty.
            Singleton<BelviniaManager>.Instance.LoadTrainingStaticData("UpgradeSlot_",
                upgradeSlots =>
                {
                    upgradeSlotsStaticData.Clear();
                    for (int i = 0; i < upgradeSlots.Count; i++) {
                        upgradeSlotsStaticData.Add(new UpgradeSlotStaticData(upgradeSlots[i]));
                    }
                    // Sorted by Number so that position matches slot number when the numbers run
                    // 1, 2, 3 without gaps.
                    upgradeSlotsStaticData = upgradeSlotsStaticData.OrderBy(m => m.Number).ToList();
                },
                ex => {
                    Debug.LogError("GenericUpgradeManager::LoadData - upgrade slots items load exception: " + ex);
                });
        }

        public int GetAmountOfOngoingUpgrades()
        {
            int staff = Singleton<ServiceLocator>.Instance.Staff.GetOngoingUpgradesCount();
            int hr = 0;
            int actionsLeveling = Singleton<ActionsLevelingManager>.Instance.GetOngoingUpgradesCount();
            int training = Singleton<TrainingManager>.Instance.HowManyRidersUpgrading();
            int bikes = Singleton<BikeManager>.Instance.HowManyPlayerRidersBikesUpgrading();
            // A plain sum of the counts reported by each manager.
            return staff + hr + actionsLeveling + training + bikes;
        }

        public UpgradeSlotStaticData GetUpgradeSlotStaticData(int number)
        {
            // Slot numbers are 1-based: number 1 reads index 0, while 0 or any number above the
            // count returns null.
            int id = number - 1;
            if (id >= 0 && id < upgradeSlotsStaticData.Count)
            {
                return upgradeSlotsStaticData[id];
            }

            return null;
        }
    }
}

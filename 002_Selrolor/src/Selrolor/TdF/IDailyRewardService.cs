/*
 * Tracks the current daily reward day and a chosen extra reward slot for each day. It also offers
 * debug hooks, and saves or loads its state as JSON text or as a dictionary.
 */
using Selrolor.TdF;

namespace Selrolor.TdF
{
    public interface IDailyRewardService
    {
        /// <summary>
        /// Records the extra reward slot id chosen for the given day number.
        /// </summary>
        void SetExtraRewardForDay(int day, int extraRewardSlotId);
        int GetExtraRewardForDay(int day);
        int GetExtraRewardSelectedSlotForDay(int day);
        DailyExtraRewardData GetExtraRewardDataForDay(int day);

        //DEBUG
        void PushRewardsADay_DEBUG();
        void Reset_DEBUG();

        int GetCurrentDailyRewardDay();

        string SaveToJSON();

        System.Collections.Generic.Dictionary<string, object> SaveToJSONObject();

        void LoadFromJSON(string json);

        void LoadFromJSONObject(object json);

    }
}

/*
 * Records game launches and stamina spent, and saves or loads that data as JSON text or a
 * dictionary.
 */
using Selrolor.TdF;

namespace Selrolor.TdF
{
    public interface IPlayerBehaviourDataService
    {
        void GameLaunched();
        void StaminaSpent(int amount);

        string SaveToJSON();

        System.Collections.Generic.Dictionary<string, object> SaveToJSONObject();

        void LoadFromJSON(string json);

        void LoadFromJSONObject(object json);
    }
}

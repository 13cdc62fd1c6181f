/*
 * Receives game launch and gameplay start and end events, safety blockage start and end notices,
 * and the interface language for cross promotion.
 */
using UnityEngine;

namespace Selrolor.CrossPromo
{
    public interface ISelrolorCrossPromo
    {
        void GameLaunched();
        void GameplayStarted();
        void GameplayFinished();

        void SetSafetyBlockageEnd();
        void SetSafetyBlockageStart();

        void SetLanguage(SystemLanguage language);
    }
}

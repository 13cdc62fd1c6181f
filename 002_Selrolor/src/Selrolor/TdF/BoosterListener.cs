/*
 * Listener contract whose single method, OnBoosterChange, is called when boosters change.
 */
using UnityEngine;

namespace Selrolor.TdF
{
    public interface BoosterListener
    {
        void OnBoosterChange();
    }
}

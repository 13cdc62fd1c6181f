/*
 * Pairs a mechanic index with a busy time as two public integers, both set by the constructor and
 * changeable afterwards. Neither value is checked, so zero or negative values are stored as given.
 */
using UnityEngine;
using Selrolor.Belvinia.Omikron;
using Selrolor.Belvinia.Authentication;
using Selrolor.Belvinia.Services;
using Selrolor.Belvinia.Entities;
using Selrolor.Belvinia;
using Selrolor.Resources;
using Newtonsoft.Json;
using Selrolor.Belvinia.Logging;
using YourCommonTools;
using CartoonFX;
using UnityEngine.SceneManagement;
using DG.Tweening;

namespace Selrolor.TdF
{
    public class MechanicTime
    {
        // Fields
        public int MechanicIndex;
        public int BusyTime;

        // Constructor
        public MechanicTime(int _mechanicIndex, int _busyTime)
        {
            MechanicIndex = _mechanicIndex;
            BusyTime = _busyTime;
        }
    }
}

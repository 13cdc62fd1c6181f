/*
 * Serializable record of the next clan chest: its time limit and trophy amount, both set once by
 * the constructor and read-only from outside.
 */
using System;

namespace Selrolor
{
    [Serializable]
    public class ClanNextChestInfo
    {
        #region Constructor
        public ClanNextChestInfo(DateTime _timeLimit, int _trophyAmount)
        {
            TimeLimit = _timeLimit;
            TrophyAmount = _trophyAmount;
        }
        #endregion

        #region Attributes
        public DateTime TimeLimit { get; private set; }
        public int TrophyAmount { get; private set; }
        #endregion
    }
}

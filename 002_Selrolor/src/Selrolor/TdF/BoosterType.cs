/*
 * Identifies boosters by number. NONE is 0, which is the enum's default value, and each other
 * member's value equals the number in its name.
 */
using UnityEngine;

namespace Selrolor.TdF
{
    public enum BoosterType
    {
        NONE = 0,
        BOOSTER_TYPE_1_CANNONBALL = 1,
        BOOSTER_TYPE_2_TEAM_MORALE = 2,
        BOOSTER_TYPE_3_TEAM_TRIAL = 3,
        BOOSTER_TYPE_4_DANCER = 4,
        BOOSTER_TYPE_5_SHARK = 5,
        BOOSTER_TYPE_6_ALBERTO_SPIN = 6,
        BOOSTER_TYPE_7_FLAT_TIRE = 7,
        BOOSTER_TYPE_8_POLICEMAN = 8,
        BOOSTER_TYPE_9_ALLIES = 9
    }
}

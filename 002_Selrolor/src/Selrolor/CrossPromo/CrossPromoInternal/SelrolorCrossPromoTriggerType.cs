/*
 * Names the moments that can trigger a cross promotion: launch, after gameplay, and debug.
 */
using Selrolor.CrossPromo;
using Src.Utils.Singletons;
using UnityEngine;

namespace Selrolor.CrossPromo.CrossPromoInternal
{
    public enum SelrolorCrossPromoTriggerType
    {
        ON_LAUNCH = 1,
        AFTER_GAMEPLAY = 2,
        DEBUG = 100,
    }
}

/*
 * Names the in-app purchase shop views; Feature is 0 and each later member counts up by one.
 */
using Belvinia.Entities;
using Belvinia.Services;
using Selrolor.Resources;
using Selrolor.TdF;
using UnityEngine;
using Selrolor.WebTools;

namespace TdF.ResourcesManagement
{
    public enum IAPShopViewEnum
    {
        Feature = 0,
        SoftCurrency,
        HardCurrency,
        Packs
    }
}

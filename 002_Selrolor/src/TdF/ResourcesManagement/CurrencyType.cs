/*
 * Distinguishes soft currency, value 0, from hard currency, value 1.
 */
using Belvinia.Entities;

namespace TdF.ResourcesManagement
{
    public enum CurrencyType
    {
        Soft = 0
        , Hard = 1
    }
}

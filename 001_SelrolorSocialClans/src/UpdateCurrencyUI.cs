/*
 * Lets the clan creation flow tell the currency UI to deduct the clan cost through a static
 * callback.
 */
using System;

namespace Selrolor.Social.Clans
{
    public class UpdateCurrencyUI : IUpdateCurrencyUI
    {
        /// <summary>
        /// Invoked by RemoveClanCostOnTheCurrencyUI; nothing happens while it is null.
        /// </summary>
        public static Action RemoveCurrencyOnClanCreation;
        
        public void RemoveClanCostOnTheCurrencyUI()
        {
            RemoveCurrencyOnClanCreation?.Invoke();
        }
    }
}

/*
 * Formats the distance between a time and now as a whole count with a localized unit, picking
 * minutes, hours or days.
 */
using Selrolor.Belvinia.Services;
using System;

namespace Selrolor.Social.Clans
{
    public static class FormatUtils
    {
        public static string GetRemainingTime(DateTime time, ILocalizationService LocalizationService)
        {
            // Duration makes future and past times both positive. Casts truncate, so 90 minutes
            // gives TotalHours 1.5, fails the first check, passes the day check and prints 1 with
            // the hours text.
            TimeSpan ts = time.Subtract(DateTime.Now).Duration();

            if (ts.TotalHours < 1)
            {
                return string.Format("{0} {1}", (int)ts.TotalMinutes, LocalizationService.GetTranslationByKey((int)LocKey.MINUTES_AGO));
            }

            if (ts.TotalDays < 1)
            {
                return string.Format("{0} {1}", (int)ts.TotalHours, LocalizationService.GetTranslationByKey((int)LocKey.HOURS_AGO));
            }

            return string.Format("{0} {1}", (int)ts.TotalDays, LocalizationService.GetTranslationByKey((int)LocKey.DAYS_AGO));
        }
    }
}

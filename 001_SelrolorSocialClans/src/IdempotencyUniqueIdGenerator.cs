/*
 * Returns strictly increasing UTC tick strings across threads; when the clock hasn't passed the
 * last value it uses last + 1, swapped in by compare-exchange.
 */
using System;
using System.Threading;

namespace Selrolor.Social.Clans
{
	public class IdempotencyUniqueIdGenerator
	{
		public static string UtcNowTicks {
			get {
				long original, now;
				do {
					original = lastTimeStamp;
					now = Math.Max(DateTime.UtcNow.Ticks, original + 1);
				} while (Interlocked.CompareExchange (ref lastTimeStamp, now, original) != original);
				return now.ToString();
			}
		}

		private static long lastTimeStamp = DateTime.UtcNow.Ticks;
	}
}

using System;
using System.Globalization;
using UnityEngine;

namespace Selrolor.WheelOfFortune.Examples
{
	// Today from the server's time; the day of the last spin kept on the device.
	public class WoFDateProvider : IDateProvider
	{
		public DateTime GetCurrentDateUTC()
		{
			return ServerTime.Now;
		}

		public DateTime GetDateOfLastSpinUTC()
		{
			string saved = PlayerPrefs.GetString(PlayerPrefsKeys.DATE_OF_LAST_SPIN, string.Empty);
			return saved.Length > 0 ? new DateTime(long.Parse(saved, CultureInfo.InvariantCulture), DateTimeKind.Utc) : DateTime.MinValue;
		}

		public void SetDateOfLastSpinUTC(DateTime _date, Action _onSuccess)
		{
			PlayerPrefs.SetString(PlayerPrefsKeys.DATE_OF_LAST_SPIN, _date.Ticks.ToString(CultureInfo.InvariantCulture));
			PlayerPrefs.Save();
			_onSuccess();
		}
	}
}

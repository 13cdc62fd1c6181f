using System;

namespace Selrolor.WheelOfFortune
{
	public interface IDateProvider
	{
		DateTime GetCurrentDateUTC();
		DateTime GetDateOfLastSpinUTC();
		void SetDateOfLastSpinUTC(DateTime _date, Action _onSuccess);
	}
}

/*
 * Keeps one clan filter in memory, and its getter and setter report back through callbacks that
 * run immediately. ClearFilter sets the filter to null, so later readers receive null.
 */
using UnityStandardAssets.CrossPlatformInput;

namespace Selrolor.Social.Clans
{
	public class ClanFilterHandler : IClanFilter
	{
		private ClanBriefFilter clanFilter;
		public void ClearFilter ()
		{
			clanFilter = null;
		}

		public void GetCurrentFilter (System.Action<ClanBriefFilter> _onClanFilterReceived)
		{
			if (_onClanFilterReceived != null)
				_onClanFilterReceived.Invoke (clanFilter);
		}

		public void SetCurrentFilter (ClanBriefFilter _clanFilter, System.Action _onFilterSet)
		{
			clanFilter = _clanFilter;
			if (_onFilterSet != null)
				_onFilterSet.Invoke ();
		}

	}
}

using System.Collections;

namespace Selrolor.TdF
{
	/// <summary>
	/// A clan member's request for bike parts in the clan market: the parts the market data asks for, paid with soft currency that
	/// the donors share. Once it ended, the requester collects the parts donated to it (partsCollected).
	/// </summary>
	public class BikePartRequest
	{
		public string askerID;
		public string askerName;
		public string bikePartName;
		public int ammountOfParts;
		public int costInSoftCurrency;
		public long timeRequested_ticks;
		public bool partsCollected;

		public BikePartRequest(string _askerID, string _askerName, BikePartMarketData _marketData, long _timeRequested_ticks, bool _partsCollected)
		{
			askerID = _askerID;
			askerName = _askerName;
			bikePartName = _marketData.bikePart_belviniaLabel;
			ammountOfParts = _marketData.ammountOfBikeParts;
			costInSoftCurrency = _marketData.costInSoftCurrency;
			timeRequested_ticks = _timeRequested_ticks;
			partsCollected = _partsCollected;
		}

		/// <summary>Whether the market's time limit for the request has passed.</summary>
		public bool HasEnded()
		{
			return ServerTime.Now.Ticks >= timeRequested_ticks + GameDataManager.Instance.ClanMarketTimeLimitations.minutesAfterRequestIsNotActive * 600_000_000L;
		}
	}
}

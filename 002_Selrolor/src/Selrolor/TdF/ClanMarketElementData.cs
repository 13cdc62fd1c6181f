namespace Selrolor.TdF
{
	/// <summary>A row of the clan market: a member's request with the parts donated to it so far.</summary>
	public class ClanMarketElementData
	{
		public string IdOfRequester;
		public string NameOfRequester;
		public string NameOfBikePart;
		public int AmmountOfRequestedParts;
		public int AmmountOfReceivedParts;
		public int CostInSoftCurrency;
		public long TimeOfRequest_ticks;
		public bool Ended;

		public ClanMarketElementData(BikePartRequest request, int ammountOfReceivedParts)
		{
			IdOfRequester = request.askerID;
			NameOfRequester = request.askerName;
			NameOfBikePart = request.bikePartName;
			AmmountOfRequestedParts = request.ammountOfParts;
			AmmountOfReceivedParts = ammountOfReceivedParts;
			CostInSoftCurrency = request.costInSoftCurrency;
			TimeOfRequest_ticks = request.timeRequested_ticks;
			Ended = request.HasEnded();
		}
	}
}

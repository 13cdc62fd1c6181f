/*
 * Lists the tournament types and steps through them in a fixed cycle.
 */
using TdF.Player;
using Selrolor.Belvinia.Entities;
using Selrolor.Belvinia.Services;
using Selrolor.Belvinia;

/// <summary>
/// Tournament type.
/// </summary>
public enum TournamentType
{
	STANDARD,
	BRONZE_ONLY,
	SILVER_ONLY,
	GOLD_ONLY,
	ONE_DAY_EVENT
}

public static class TournamentTypeHelpers
{
	/// <summary>
	/// Advances STANDARD to BRONZE_ONLY, then SILVER_ONLY, GOLD_ONLY and ONE_DAY_EVENT, and then
	/// back to STANDARD. A value outside the enum, such as a cast 9, gives BRONZE_ONLY.
	/// </summary>
	public static TournamentType GetNext(TournamentType type)
	{
		switch (type)
		{
			case TournamentType.STANDARD: return TournamentType.BRONZE_ONLY;
			case TournamentType.BRONZE_ONLY: return TournamentType.SILVER_ONLY;
			case TournamentType.SILVER_ONLY: return TournamentType.GOLD_ONLY;
			case TournamentType.GOLD_ONLY: return TournamentType.ONE_DAY_EVENT;
			case TournamentType.ONE_DAY_EVENT: return TournamentType.STANDARD;
		}
		return TournamentType.BRONZE_ONLY;
	}
}

/// <summary>
/// Clan reward static data.
/// </summary>
public class ClanRewardStaticData
{
	public int RequiredClanFans;
	/// <summary>
	/// Personal goal is the league's per-match fans stake times this.
	/// </summary>
	public int PlayerFansGoalMultiplier;
	public string PackRewardName;
	public int ClanRewardLengthInMinutes;

	public ClanRewardStaticData() 
	{

	}
}

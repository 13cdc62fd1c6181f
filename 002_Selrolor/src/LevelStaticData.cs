public class LevelStaticData
{
	/// <summary>Total XP needed to reach level i + 2 (index 0: from level 1 to level 2).</summary>
	public int[] ExpRequiredForNextLevel = new int[0];
	public int LevelRequiredForClubs;
	public int LevelRequiredForOneOnOne;
	public int LevelRequiredForStaff;
}

public class TicketsStaticData
{
	public int MaxTickets;
	public int RefillTimeInSeconds;
}

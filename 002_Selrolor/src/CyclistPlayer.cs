/// <summary>A rider of the player's team: his actions are the player's choice, and riding in a small group is harder for him.</summary>
public class CyclistPlayer : Cyclist
{
	public override bool IsPlayerCyclist
	{
		get { return true; }
	}

	public override bool ShouldBeHarderToRide
	{
		get { return true; }
	}
}

/// <summary>The team management screen (its team sets, riders, bike and boosters); Refresh shows them again after a change.</summary>
public class TeamManagmentScreen : AbstractScreen
{
	public void Refresh()
	{
		Build();
	}
}

namespace TdF.Loaders.Behaviours
{
	/// <summary>
	/// Challenges loader controller
	/// </summary>
	public class ChallengesLoading : LoadingBehaviour
	{
	}
}

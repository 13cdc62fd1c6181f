namespace TdF.Loaders.Behaviours
{
	/// <summary>
	/// Career loader controller
	/// </summary>
	public class CareerLoading : LoadingBehaviour
	{
	}
}

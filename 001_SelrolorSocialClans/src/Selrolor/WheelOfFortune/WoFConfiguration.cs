namespace Selrolor.WheelOfFortune
{
	public class WoFConfiguration
	{
	}
}

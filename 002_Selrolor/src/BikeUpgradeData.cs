/// <summary>A bike upgrade; its speed-up price curve (A * seconds left ^ B + C, in hard currency) also prices the actions' speed-ups.</summary>
public class BikeUpgradeData
{
	public static float SpeedUpFactorA = 0.04f;
	public static float SpeedUpFactorB = 0.8f;
	public static float SpeedUpFactorC = 1f;
}

using TdF.Player;

/// <summary>The mandatory tutorial: the steps the player goes through, in order, the current one kept in the profile.</summary>
public enum GlobalTutorialStep
{
	INGAME_I,
	OUTGAME_I,
	INGAME_II,
	OUTGAME_II,
	INGAME_III,
	OUTGAME_III,
	INGAME_IV,
	OUTGAME_IV,
	INGAME_V,
	OUTGAME_V,
	FINISHED
}

public partial class TutorialController
{
	public static bool INGAME_TUTORIAL_I
	{
		get { return IsCurrentStep(GlobalTutorialStep.INGAME_I); }
	}

	public static bool INGAME_TUTORIAL_II
	{
		get { return IsCurrentStep(GlobalTutorialStep.INGAME_II); }
	}

	public static bool INGAME_TUTORIAL_III
	{
		get { return IsCurrentStep(GlobalTutorialStep.INGAME_III); }
	}

	public static bool INGAME_TUTORIAL_V
	{
		get { return IsCurrentStep(GlobalTutorialStep.INGAME_V); }
	}

	public static bool OUTGAME_TUTORIAL_I
	{
		get { return IsCurrentStep(GlobalTutorialStep.OUTGAME_I); }
	}

	public static bool OUTGAME_TUTORIAL_II
	{
		get { return IsCurrentStep(GlobalTutorialStep.OUTGAME_II); }
	}

	public static bool OUTGAME_TUTORIAL_III
	{
		get { return IsCurrentStep(GlobalTutorialStep.OUTGAME_III); }
	}

	public static bool OUTGAME_TUTORIAL_IV
	{
		get { return IsCurrentStep(GlobalTutorialStep.OUTGAME_IV); }
	}

	public static bool OUTGAME_TUTORIAL_V
	{
		get { return IsCurrentStep(GlobalTutorialStep.OUTGAME_V); }
	}

	public static bool IsMandatoryTutorialInProgress()
	{
		return Singleton<PlayerProfile>.Instance.GetTutorialStep() < (int)GlobalTutorialStep.FINISHED;
	}

	private static bool IsCurrentStep(GlobalTutorialStep step)
	{
		return Singleton<PlayerProfile>.Instance.GetTutorialStep() == (int)step;
	}
}

using System;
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

	public static bool INGAME_TUTORIAL_IV
	{
		get { return IsCurrentStep(GlobalTutorialStep.INGAME_IV); }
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

	/// <summary>The current step is a lesson raced in the Gameplay scene.</summary>
	public static bool IsIngameTutorialInProgress()
	{
		return INGAME_TUTORIAL_I || INGAME_TUTORIAL_II || INGAME_TUTORIAL_III || INGAME_TUTORIAL_IV || INGAME_TUTORIAL_V;
	}

	/// <summary>
	/// The menu in the mandatory tutorial: a step between lessons that none of the menu's scenarios guides goes on, and a
	/// lesson is raced at once, on the tutorial stage (ETAPE_TUTORIAL) of the career.
	/// True when the Gameplay scene is loading.
	/// </summary>
	public static bool StartIngameTutorialIfNeeded(AbstractOutgameTutorialScenario[] menuScenarios)
	{
		PlayerProfile profile = Singleton<PlayerProfile>.Instance;
		int step = profile.GetTutorialStep();
		if (IsMandatoryTutorialInProgress() && !IsIngameTutorialInProgress() && !Array.Exists(menuScenarios, s => (int)s.tutorialStep == step))
		{
			profile.SetTutorialStep(step + 1);
		}
		if (!IsIngameTutorialInProgress())
		{
			return false;
		}
		CareerStateData career = Singleton<GameDataManager>.Instance.CareerStateData;
		CompetitionStateData competition = career.Competitions.Find(c => c.EtapesDataList.Exists(e => e.StaticData.Type == EtapeType.ETAPE_TUTORIAL));
		career.SetSelectedCompetition(competition.StaticData.CompetitionId);
		competition.SelectedEtapeId = competition.EtapesDataList.Find(e => e.StaticData.Type == EtapeType.ETAPE_TUTORIAL).StaticData.EtapeId;
		// The lesson races that stage, not a multiplayer race left pending (lesson V's daily challenge, quit).
		Singleton<GameDataManager>.Instance.MultiplayerStateData.MultiplayerGameStarted = false;
		SceneRedirector.LoadScene("Gameplay", "gameplay-scene");
		return true;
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

using Selrolor.Belvinia.Entities;

/// <summary>
/// The results of a race of the mandatory tutorial.
/// </summary>
public class TutorialResultsPopup : AbstractModalController
{
	/// <summary>The rewards of a step of the mandatory tutorial ({"soft_c", "XP", "bike_parts"}): the server's Setting
	/// "TUTORIAL_REWARDS_" + step, null if it has none.</summary>
	public static Setting GetCorrectRewardSettings(int tutorialStep)
	{
		return ResourcesInitializer.LastSettings.Find(s => s.Label == "TUTORIAL_REWARDS_" + tutorialStep);
	}
}

using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The MainMenu scene's career screens: the competitions' cards, and the modals of the career.
/// </summary>
public static partial class MainMenuScene
{
	static void SetupCareerScreens(GameObject root, TDFScreenManager screenManager)
	{
		CareerScreen career = Child(root, "CareerScreen").AddComponent<CareerScreen>();
		Wire(screenManager, "CareerScreen", career);
		Wire(career, "cardPrefab", CompetitionCardPrefab());
		career.cardsContainer.name = "Cards";

		AddButton(screenManager.SeasonOverModal.gameObject, "ConfirmButton", screenManager.SeasonOverModal.CustomConfirm);
	}

	static CompetitionStepCardView CompetitionCardPrefab()
	{
		CompetitionStepCardView card = Resources.Load<CompetitionStepCardView>("CompetitionStepCard");
		InOwnParent(card.progressLabel, card.gameObject, "Progress");
		InOwnParent(card.finishToUnlockLabel, card.lockPanel, "Text");
		InOwnParent(card.LockImage, card.lockPanel, "Lock");
		GameObject stars = Child(card.gameObject, "Stars");
		for (int i = 0; i < 5; i++)
			Get<System.Collections.Generic.List<StarView>>(card, "performanceStars").Add(Child(stars, "Star" + (i + 1)).AddComponent<StarView>());
		Wire(card, "rewardsAwaitingButton", AddButton(card.gameObject, "RewardsAwaitingButton", card.ClaimRewardsButtonTapped).gameObject);
		Get<GameObject>(card, "tutorialGlow").SetActive(false);
		return card;
	}
}

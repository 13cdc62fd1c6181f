using System.Collections.Generic;
using TdF.Player;
using UnityEngine;

/// <summary>
/// The career: a card for each competition of the season (locked, progress, stars); the current competition's card
/// opens its stages, a locked one only for the rewards that wait in it. A new season is announced here.
/// </summary>
public class CareerScreen : AbstractScreen
{
	public CompetitionStepCardView cardPrefab;
	public RectTransform cardsContainer;

	private List<CompetitionStepCardView> cards = new List<CompetitionStepCardView>();

	public override void TransitionIn()
	{
		CareerStateData career = Singleton<GameDataManager>.Instance.CareerStateData;
		career.InitInside();
		if (cards.Count == 0)
		{
			foreach (CompetitionStateData competition in career.Competitions)
			{
				CompetitionStepCardView card = Instantiate(cardPrefab, cardsContainer, false);
				card.name = competition.StaticData.Name;
				card.buildCard(competition);
				int competitionId = competition.StaticData.CompetitionId;
				card.mainButton.onClick.AddListener(delegate { CompetitionTapped(competitionId); });
				cards.Add(card);
			}
		}
		base.TransitionIn();

		if (Singleton<PlayerProfile>.Instance.ShowSeasonEndPopup)
		{
			screenManager.SeasonOverModal.Setup(null);
		}
	}

	private void CompetitionTapped(int competitionId)
	{
		CareerStateData career = Singleton<GameDataManager>.Instance.CareerStateData;
		CompetitionStateData competition = career.FindCompetition(competitionId);
		// A locked competition opens only for the rewards that wait in it.
		bool current = competitionId == Singleton<PlayerProfile>.Instance.GetSeasonCurrentCompetitionId();
		if (!competition.StaticData.IsActive || (!current && !Singleton<PlayerProfile>.Instance.PlayerProgress.GetLVL1ProgressData().HasAnythingNotClaimedForCompetition(competitionId)))
		{
			return;
		}
		career.SetSelectedCompetition(competitionId);
		competition.LoadDynamicData(delegate {
			screenManager.Change((screenManager as TDFScreenManager).StageScreen);
		});
	}
}

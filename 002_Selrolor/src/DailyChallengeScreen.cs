using System.Collections.Generic;
using TdF.Localization;
using TMPro;
using UnityEngine;

/// <summary>The day's challenge: its stage, the time left, the player's victories and rank, the best players, and a race.</summary>
public class DailyChallengeScreen : AbstractScreen
{
	private const int SHOWN_RANKS = 10;

	[SerializeField] private TextMeshProUGUI nameLabel;
	[SerializeField] private TextMeshProUGUI timeLeftLabel;
	[SerializeField] private TextMeshProUGUI victoriesLabel;
	[SerializeField] private TextMeshProUGUI rankingLabel;
	[SerializeField] private TextMeshProUGUI staminaCostLabel;
	[SerializeField] private List<GameObject> tutorialGlows;

	private float updateTimer;

	private MultiplayerStateData MultiplayerData
	{
		get { return Singleton<GameDataManager>.Instance.MultiplayerStateData; }
	}

	public override void TransitionIn()
	{
		base.TransitionIn();
		if (!MultiplayerData.DailyChallengeIsOngoing())
		{
			return;
		}
		DailyChallengeData challenge = MultiplayerData.CurrentDailyChallengeData;
		LocalizationManager localization = Singleton<LocalizationManager>.Instance;
		EtapeStaticData etape = MultiplayerStateData.FindStage(challenge.StaticData.EtapeId);
		nameLabel.text = localization.GetLocalizedString(challenge.StaticData.EventName) + ": " + etape.StartCity + " > " + etape.EndCity;
		staminaCostLabel.text = challenge.StaticData.StaminaCost.ToString();
		challenge.FetchLeaderboardAndRank(delegate {
			victoriesLabel.text = localization.GetLocalizedString("ID_WINS") + ": " + challenge.Victories + ", " + localization.GetLocalizedString("ID_RANK") + ": " + challenge.Rank;
			challenge.GetScores(SHOWN_RANKS, delegate(List<Selrolor.Belvinia.Entities.Score> scores) {
				rankingLabel.text = LeaguesScreenGlobalsRanking.RankingText(scores);
			});
		});
	}

	public override AbstractScreen CustomPrevScreen()
	{
		return screenManager.PreviousScreen() ?? ((TDFScreenManager)screenManager).MainScreen;
	}

	void Update()
	{
		updateTimer -= Time.unscaledDeltaTime;
		if (updateTimer <= 0f && !MultiplayerData.IsDailyChallengeOutdated())
		{
			updateTimer = 1f;
			timeLeftLabel.text = Helpers.GetTimeLeftString(MultiplayerData.CurrentDailyChallengeData.StaticData.EndTime - ServerTime.Now);
		}
	}

	public void SetupTutorialGlows(bool first, bool second, bool third)
	{
		bool[] shown = { first, second, third };
		for (int i = 0; i < tutorialGlows.Count; i++)
		{
			tutorialGlows[i].SetActive(shown[i]);
		}
	}

	/// <summary>The day's race, for its stamina.</summary>
	public void TryGoToGoGame()
	{
		if (MultiplayerData.IsDailyChallengeOutdated())
		{
			return;
		}
		Singleton<SoundManager>.Instance.PlaySound("MENU_SELECT", false);
		if (Singleton<GameDataManager>.Instance.PlayerStateData.TourTickets >= MultiplayerData.CurrentDailyChallengeData.StaticData.StaminaCost)
		{
			MultiplayerData.LaunchDailyChallengeStage();
			SceneRedirector.LoadScene("Gameplay", "gameplay-scene");
		}
		else
		{
			screenManager.NotEnoughStaminaModal.SetModalType();
			screenManager.NotEnoughStaminaModal.confirmCallback = delegate { };
			screenManager.OpenInteractiveElement(screenManager.NotEnoughStaminaModal);
		}
	}
}

/*
 * Shows the next head-to-head opponent behind a loading animation and launches the match through a
 * callback supplied by the parent screen. Each parent refresh calls Refresh to store the callback
 * and the tutorial, and the rival arrives later through OpponentChosen. Update keeps the loader
 * spinning and cycles random placeholder names and stats until the minimum loading time has run
 * out and a rival has arrived; SetOpponent then shows the real data once. Reward labels come from
 * the player's league static data at Start, and the panel is swapped for an info block while the
 * manager blocks new rivals.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Selrolor.Belvinia.Entities;
using TdF.Localization;
using FenvaLin.ResourcesManagement.Loading;

public class HeadToHeadLeaguesScreenPlay : MonoBehaviour
{
	#region references
	[SerializeField] private GameObject mainContainerParent;
	[SerializeField] private GameObject tooManyRivalsInfoParent;

	[SerializeField] private Sprite loaderSprite;
	[SerializeField] private Sprite profileDefaultSprite;

	[SerializeField] private Image loaderIcon;
	[SerializeField] private Image avatarIcon;
	[SerializeField] private Image flagIcon;
	[SerializeField] private Image jerseyIcon;

	[SerializeField] private TextMeshProUGUI nameLabel;
	[SerializeField] private TextMeshProUGUI paramsLabel;
	[SerializeField] private TextMeshProUGUI softReward;
	[SerializeField] private TextMeshProUGUI xpReward;
	[SerializeField] private TextMeshProUGUI fansReward;

    [SerializeField] private Button playButton;

	[SerializeField] private TextMeshProUGUI staminaCostLabel;
	#endregion

	private Action<HeadToHeadRivalData> startGameCallback;
	private float opponentLoadingTimer;
	/// <summary>
	/// Countdown between placeholder updates; it starts at 0, so the first loading frame fills the
	/// labels at once.
	/// </summary>
	private float opponentLoadingParamsUpdateTimer;
	/// <summary>
	/// Set by OpponentChosen; the loader ends only once this and the timer both allow it.
	/// </summary>
	private bool opponentLoaded;
	/// <summary>
	/// Minimum number of seconds the loader stays up, even when a rival arrives sooner; Start
	/// copies it into opponentLoadingTimer.
	/// </summary>
	private float opponentLoadingMinTime = 4f;
	/// <summary>
	/// Set once SetOpponent succeeds, after which Update stops animating; nothing in this class
	/// sets it back to false except Start.
	/// </summary>
	private bool rivalSelectedAndLoaded;

	private HeadToHeadRivalData selectedRival;

	private TutorialData currentTutorialData = null;

	#region LifeCycle
	void Start()
	{
		opponentLoadingTimer = opponentLoadingMinTime;
		rivalSelectedAndLoaded = false;
		
		// Falls back to the first LeagueInfoList entry, so that list must not be empty.
		string leagueInternalName = Singleton<GameDataManager>.Instance.LeagueInfoList[0].Name;
		League playerLeague = Singleton<BelviniaManager>.Instance.GetPlayerLeague();
		if (playerLeague != null)
		{
			leagueInternalName = playerLeague.Name;
		}

		// When no static data matches the league, the reward labels keep their authored text.
		BelviniaLeagueStaticData leagueStaticData = Singleton<GameDataManager>.Instance.LeagueStaticDataList.Find(l => l.LeagueInternalName.Equals(leagueInternalName));
		if (leagueStaticData != null)
		{
			softReward.text = "+" + leagueStaticData.HeadToHeadMatchSoftReward + " " + Singleton<LocalizationManager>.Instance.GetLocalizedString("ID_SHOP_SOFT_CURRENCY").ToLower();
			xpReward.text = "+" + leagueStaticData.HeadToHeadMatchXpReward + " " + Singleton<LocalizationManager>.Instance.GetLocalizedString("ID_XP_POINTS").ToLower();
			fansReward.text = "+" + leagueStaticData.HeadToHeadMatchFansReward + " " + Singleton<LocalizationManager>.Instance.GetLocalizedString("ID_FANS").ToLower();
		}
	}

	void Update()
	{
		// Checked every frame, so the panel switches as soon as the manager's block state changes.
		bool tooManyRivals = Singleton<BelviniaManager>.Instance.ShouldBlockNewHeadToHeadRivals();
		mainContainerParent.SetActive(!tooManyRivals);
		tooManyRivalsInfoParent.SetActive(tooManyRivals);

		if(!rivalSelectedAndLoaded)
		{
			// The loader stays while the timer has time left or no rival has arrived: a rival
			// chosen after 1 s still waits until 4 s, and one chosen at 6 s shows on the next
			// frame. Both timers count unscaled time.
			bool showLoaderIcon = opponentLoadingTimer > 0 || opponentLoaded == false;
			opponentLoadingTimer -= Time.unscaledDeltaTime;
			opponentLoadingParamsUpdateTimer -= Time.unscaledDeltaTime;
			if (showLoaderIcon == true)
			{
				flagIcon.sprite = loaderSprite;
				jerseyIcon.sprite = loaderSprite;
				avatarIcon.sprite = profileDefaultSprite;
				loaderIcon.transform.parent.gameObject.SetActive(true);
				loaderIcon.transform.localEulerAngles += new Vector3(0, 0, Time.unscaledDeltaTime * 200);
				flagIcon.transform.localEulerAngles += new Vector3(0, 0, Time.unscaledDeltaTime * 100);
				jerseyIcon.transform.localEulerAngles += new Vector3(0, 0, Time.unscaledDeltaTime * 100);				
				
				if (opponentLoadingParamsUpdateTimer <= 0f)
				{
					// Placeholders change every 0.1 s. Random.Range on ints excludes its maximum,
					// so the fake rating is 10 to 98, the bike level 5 to 49 and the fans 10000 to
					// 99998.
					opponentLoadingParamsUpdateTimer = 0.1f;
					nameLabel.text = Singleton<GameDataManager>.Instance.TournamentsFakePlayerList[UnityEngine.Random.Range(0, Singleton<GameDataManager>.Instance.TournamentsFakePlayerList.Count)].Name;
					HeadToHeadLeaguesScreen.SetParamsText(paramsLabel, UnityEngine.Random.Range(10, 99), UnityEngine.Random.Range(5, 50), Singleton<GameDataManager>.Instance.LeagueInfoList[UnityEngine.Random.Range(0, Singleton<GameDataManager>.Instance.LeagueInfoList.Count)].Name, UnityEngine.Random.Range(10000, 99999));
				}
			}
			else
			{
				// If the chosen rival is null, SetOpponent logs an error and leaves
				// rivalSelectedAndLoaded false, so it is tried again on the next frame.
				SetOpponent();
			}			
		}
	}
	#endregion

	#region Implementation
	/// <summary>
	/// Called by the parent screen on each refresh pass; PlayTapped invokes the stored callback.
	/// </summary>
	public void Refresh(Action<HeadToHeadRivalData> _startGameCallback, TutorialData _tutorialData)
	{
		startGameCallback = _startGameCallback;

		currentTutorialData = _tutorialData;

		if(staminaCostLabel != null && Singleton<GameDataManager>.Instance.HeadToHeadStaticData != null)
		{
			staminaCostLabel.text = "" + Singleton<GameDataManager>.Instance.HeadToHeadStaticData.GameplayPlaypassCost;
		}
	}

	/// <summary>
	/// Receives the manager's rival selection; setting opponentLoaded lets Update end the loader
	/// once the minimum time has passed.
	/// </summary>
	public void OpponentChosen(HeadToHeadRivalData rival)
	{
		opponentLoaded = true;
		selectedRival = rival;
	}

	private void SetOpponent()
	{
		if (selectedRival != null)
		{
			loaderIcon.transform.parent.gameObject.SetActive(false);

			// Resets the spin applied during loading so the flag and jersey appear upright.
			flagIcon.transform.localEulerAngles = Vector3.zero;
			jerseyIcon.transform.localEulerAngles = Vector3.zero;

			if ( selectedRival.FacebookId != null)
			{
				Singleton<FacebookManager>.Instance.LoadProfilePictureWithoutFacebookAPI(selectedRival.FacebookId, (Texture texture) => {
					HeadToHeadLeaguesScreen.FacebookAvatarLoaded(texture, avatarIcon);
				});
			}

			SpriteLoader.LoadSprite( flagIcon, "flagssmall-gfx", selectedRival.Nationality, false, false );
			// A jersey value of 0 loads the sprite key 23 instead.
			SpriteLoader.LoadSprite( jerseyIcon, "teamjerseys-gfx", selectedRival.Jersey == 0 ? 23.ToString() : selectedRival.Jersey.ToString(), false, false );

			nameLabel.text = selectedRival.Name;

			HeadToHeadLeaguesScreen.SetParamsText(paramsLabel, selectedRival.TeamRating, selectedRival.BikeLevel, selectedRival.LeagueInternalName, selectedRival.FansCount);

			rivalSelectedAndLoaded = true;
		}
		else
		{
			Debug.LogError("HeadToHeadLeaguesScreenPlay::SetOpponent - rival is null");
		}
	}

	public bool IsRivalSelected()
	{
		return selectedRival != null;
	}
	
	public string GetSelectedRivalProfileId()
	{
		return selectedRival != null ? selectedRival.ProfileId : null;
	}

	public void ScoutTapped()
	{
		if (selectedRival != null)
		{
			ScreenManager.Instance.HeadToHeadScoutingModal.Setup(
				Singleton<GameDataManager>.Instance.MultiplayerStateData.SelectedTeam, selectedRival);
		}
	}

	/// <summary>
	/// During the tutorial only steps 1 and 2 may launch, and they advance the step first. Any
	/// other step up to 13 ignores the tap, and steps above 13 launch normally. With no tutorial
	/// the callback runs directly, so Refresh must have set it first.
	/// </summary>
	public void PlayTapped()
	{
		if (currentTutorialData != null)
		{
			if (currentTutorialData.CurrentStep == 1 || currentTutorialData.CurrentStep == 2)
			{
				currentTutorialData.NextStep();
			}
			else if (currentTutorialData.CurrentStep <= 13)
			{
				return;
			}
		}

		startGameCallback(selectedRival);
	}
	#endregion
}

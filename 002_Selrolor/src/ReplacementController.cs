using System.Collections.Generic;
using System.Linq;
using TdF.Player;
using UnityEngine;

/// <summary>
/// The riders the player owns, a page of cards at a time, to pick one for the selected place of a team set: a rider of
/// the set swaps places with the selected one, another one replaces him.
/// </summary>
public class ReplacementController : MonoBehaviour
{
	public TeamController teamController;
	public CardsScroller scroller;
	/// <summary>The leagues a competition accepts (GOLD, SILVER, BRONZE); none marked accepts all.</summary>
	public bool[] filtersMarked = new bool[3];

	[SerializeField] private GameObject filtersParent;

	private List<CyclistCardView> cards;
	private List<CyclistData> cyclists = new List<CyclistData>();
	private List<int> blockedCyclistIds = new List<int>();
	private int[] replacedCyclistsIds = new int[0];
	private int page;
	private int teamId;
	private bool isRestDay;
	private bool trainingMode;
	private bool moraleSelect;
	private bool showBusy;
	private ShopFilteringType filter = ShopFilteringType.ALL;

	public void Update()
	{
		if (cards != null)
		{
			return;
		}
		cards = scroller.cardPrefabList.Select(c => c.GetComponent<CyclistCardView>()).ToList();
		foreach (CyclistCardView card in cards)
		{
			CyclistCardView captured = card;
			card.actionButton.onClick.AddListener(delegate { CardTapped(captured); });
		}
		scroller.changePageCallback = delegate {
			int pages = Mathf.Max(1, Mathf.CeilToInt((float)cyclists.Count / cards.Count));
			page = (page + scroller.currentSideScroll + pages) % pages;
			ShowPage();
		};
	}

	public void setCurrentTeam(int _teamId, bool _isRestDay, bool _moraleSelect)
	{
		teamId = _teamId;
		isRestDay = _isRestDay;
		moraleSelect = _moraleSelect;
		ResetCyclistData();
	}

	public void setCardsToTrainingMode(bool training, bool _moraleSelect, List<int> blockedIds)
	{
		trainingMode = training;
		moraleSelect = _moraleSelect;
		blockedCyclistIds = blockedIds ?? new List<int>();
	}

	/// <summary>The owned riders but the one being replaced, of the accepted leagues, the best first.</summary>
	public void ResetCyclistData()
	{
		Update();
		CyclistData selected = teamController != null ? teamController.currenteSelectedCyclist : null;
		bool anyLeagueMarked = filtersMarked.Any(m => m);
		cyclists = Singleton<PlayerInventory>.Instance.GetOwnedCyclists()
			.Select(c => Singleton<GameDataManager>.Instance.CyclistsStaticDataList.Find(s => s.CyclistId == c.CyclistId))
			.Where(s => s != null && (selected == null || s.CyclistId != selected.StaticData.CyclistId))
			.Where(s => filter == ShopFilteringType.NONE || !anyLeagueMarked || IsLeagueMarked(s.LeagueLevel))
			.Select(s => new CyclistData(s, null))
			.OrderByDescending(c => c.GetOverallValue()).ToList();
		page = 0;
		ShowPage();
	}

	private bool IsLeagueMarked(LeagueCategory league)
	{
		return (league == LeagueCategory.GOLD && filtersMarked[0]) || (league == LeagueCategory.SILVER && filtersMarked[1]) || (league == LeagueCategory.BRONZE && filtersMarked[2]);
	}

	private List<CyclistData> TeamCyclists()
	{
		return teamController != null ? teamController.GetCurrentCyclists() ?? new List<CyclistData>() : new List<CyclistData>();
	}

	private void ShowPage()
	{
		List<CyclistData> team = TeamCyclists();
		for (int i = 0; i < cards.Count; i++)
		{
			int index = page * cards.Count + i;
			if (index >= cyclists.Count)
			{
				cards[i].forceHide();
				continue;
			}
			CyclistCardView card = cards[i];
			CyclistData cyclist = cyclists[index];
			card.forceShow();
			card.IsForTraining = trainingMode;
			card.forMoraleSelect = moraleSelect;
			card.inCurrentTeam = team.Exists(c => c.StaticData.CyclistId == cyclist.StaticData.CyclistId);
			card.repleceable = !card.inCurrentTeam;
			card.buildCard(cyclist);
			if (blockedCyclistIds.Contains(cyclist.StaticData.CyclistId) || (isRestDay && replacedCyclistsIds.Contains(cyclist.StaticData.CyclistId)))
			{
				card.notAllowedState();
			}
			else if (showBusy)
			{
				card.ShowBusy();
			}
		}
	}

	private void CardTapped(CyclistCardView card)
	{
		if (card.notAllowed.activeSelf || teamController == null)
		{
			return;
		}
		teamController.setCyclistToChange(card.cyclistModel, card.inCurrentTeam);
	}

	/// <summary>Riders replaced out of the competition's team can't come back.</summary>
	public void UpdateReplaceds(int[] ids)
	{
		replacedCyclistsIds = ids ?? new int[0];
	}

	public void ShowCyclistsInBusy()
	{
		showBusy = true;
	}

	public void UpdateFilter(ShopFilteringType _filter, bool refresh)
	{
		filter = _filter;
		if (refresh)
		{
			ResetCyclistData();
		}
	}

	public void UpdateRarityFilter(ShopFilteringType _filter)
	{
		UpdateFilter(_filter, true);
	}

	public void removeSelectedCard()
	{
		if (cards != null)
		{
			foreach (CyclistCardView card in cards)
			{
				card.removeSelectedState();
			}
		}
	}

	public void HideFilters()
	{
		filtersParent.SetActive(false);
	}

	public void ShowFilters()
	{
		filtersParent.SetActive(true);
	}
}

using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>Asks to put a rider in place of another in a team set: both riders' cards and the set's rating after.</summary>
public class ChangeCardsModalController : AbstractModalController
{
	public bool Swap { get; private set; }

	[SerializeField] private CyclistCardView newCyclistCard;
	[SerializeField] private CyclistCardView oldCyclistCard;
	[SerializeField] private TextMeshProUGUI teamRatingLabel;

	void Awake()
	{
		confirmButton.onClick.AddListener(onConfirm);
		buttonClose.onClick.AddListener(delegate { Close(); });
	}

	public bool IsStillOpen()
	{
		return opened;
	}

	public void setData(CyclistData newCyclist, CyclistData oldCyclist, bool swap, int teamId)
	{
		Swap = swap;
		newCyclistCard.noButton = true;
		oldCyclistCard.noButton = true;
		newCyclistCard.buildCard(newCyclist);
		if (oldCyclist != null)
		{
			oldCyclistCard.buildCard(oldCyclist);
		}
		float sum = 0f;
		System.Collections.Generic.List<CyclistData> riders = Singleton<GameDataManager>.Instance.PlayerStateData.TeamDataList[teamId].Cyclists;
		foreach (CyclistData cyclist in riders)
		{
			sum += cyclist == oldCyclist && !swap ? newCyclist.GetOverallValue() : cyclist.GetOverallValue();
		}
		teamRatingLabel.text = Mathf.FloorToInt(sum / Mathf.Max(1, riders.Count)).ToString();
	}
}

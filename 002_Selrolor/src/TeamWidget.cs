using System;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// The team widget over the menus: the player's first team set in a panel that opens and closes; tapping a rider opens the
/// replacement by one of the player's other riders (its TeamController). The tutorial's scenarios open it and point at its cards.
/// </summary>
public class TeamWidget : MonoBehaviour
{
	[SerializeField]
	private GameObject panel;
	[SerializeField]
	private TeamController teamController;
	[SerializeField]
	private CanvasGroup cardsCanvasGroup;

	public bool IsOpened
	{
		get { return panel.activeSelf; }
	}

	public bool InReplace
	{
		get { return teamController.inReplace; }
	}

	public void OpenClicked()
	{
		panel.SetActive(true);
		teamController.Build();
	}

	public void CloseClicked()
	{
		teamController.ToTeamManagment(true);
		panel.SetActive(false);
	}

	public void HideCards()
	{
		cardsCanvasGroup.alpha = 0f;
	}

	public void Animate()
	{
		cardsCanvasGroup.DOFade(1f, 0.5f);
	}

	/// <summary>In the tutorial the widget shows the first team set only; its riders open the replacement when it is taught.</summary>
	public void SetupStateForTutorial(bool replacing)
	{
		teamController.HideTeamSets();
		foreach (CyclistCardView card in teamController.cardList)
		{
			card.actionButton.interactable = replacing;
		}
	}

	/// <summary>Where the first rider's card is; nowhere (zero) before the widget first opened.</summary>
	public Vector3 GetPositionOfFirstCyclist(out float width)
	{
		width = 0f;
		return teamController.Built ? Helpers.GetScreenPosition((RectTransform)teamController.cardList[0].transform, out width) : Vector3.zero;
	}

	/// <summary>Where the card of that rider is among those the replacement offers; nowhere (zero) when it offers none.</summary>
	public Vector3 GetPositionOfCyclistInReplacementController(CyclistStaticData cyclist, out float width)
	{
		CyclistCardView card = Array.Find(teamController.replacmentController.GetComponentsInChildren<CyclistCardView>(), c => c.cyclistModel != null && c.cyclistModel.StaticData == cyclist);
		width = 0f;
		return card != null ? Helpers.GetScreenPosition((RectTransform)card.transform, out width) : Vector3.zero;
	}
}

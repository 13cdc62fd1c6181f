using System.Collections.Generic;
using UnityEngine;

/// <summary>The team's flag: a card per nationality of the static data; the one tapped becomes the team's.</summary>
public class FlagSelectionScreen : MonoBehaviour
{
	[SerializeField] private TeamController teamController;
	[SerializeField] private GameObject flagCardPrefab;
	[SerializeField] private Transform cardsParent;

	private List<FlagCardView> cards = new List<FlagCardView>();

	void OnEnable()
	{
		List<string> flags = Singleton<GameDataManager>.Instance.FlagsStaticDataList;
		for (int i = cards.Count; i < flags.Count; i++)
		{
			GameObject card = Instantiate(flagCardPrefab, cardsParent);
			card.name = flags[i];
			cards.Add(card.GetComponent<FlagCardView>());
		}
		for (int i = 0; i < flags.Count; i++)
		{
			cards[i].BuildCard(flags[i], PlayerStateDataNationality(), FlagSelected);
		}
	}

	private string PlayerStateDataNationality()
	{
		return Singleton<GameDataManager>.Instance.PlayerStateData.PlayerDefinedTeamNationality;
	}

	private void FlagSelected(string nationality)
	{
		Singleton<GameDataManager>.Instance.PlayerStateData.PlayerDefinedTeamNationality = nationality;
		TdF.Player.PlayerProfile.Instance.SavePlayerStateData();
		Singleton<SoundManager>.Instance.PlaySound("MENU_SELECT");
		foreach (FlagCardView card in cards)
		{
			card.Refresh(nationality);
		}
		teamController.ChangeFlagButton(nationality);
		teamController.ToTeamManagment(false);
	}
}

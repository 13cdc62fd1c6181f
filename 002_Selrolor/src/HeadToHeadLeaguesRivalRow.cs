using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A rival of the rivals tab: who, whose turn, and the button to play the match.
/// </summary>
public class HeadToHeadLeaguesRivalRow : MonoBehaviour
{
	[SerializeField] private Image playerAvatar;
	[SerializeField] private Image rivalAvatar;
	[SerializeField] private TextMeshProUGUI nameLabel;
	[SerializeField] private TextMeshProUGUI paramsLabel;
	[SerializeField] private Button playButton;

	public void Build(int index, HeadToHeadRivalData rival, string playerFacebookId, Action<HeadToHeadRivalData> startGameCallback)
	{
		name = "Rival" + index;
		nameLabel.text = rival.Name;
		HeadToHeadLeaguesScreen.SetParamsText(paramsLabel, rival.TeamRating, rival.BikeLevel, rival.LeagueInternalName, rival.FansCount);
		if (playerFacebookId != null)
		{
			Singleton<FacebookManager>.Instance.LoadProfilePictureWithoutFacebookAPI(playerFacebookId, (Texture texture) => {
				HeadToHeadLeaguesScreen.FacebookAvatarLoaded(texture, playerAvatar);
			});
		}
		if (rival.FacebookId != null)
		{
			Singleton<FacebookManager>.Instance.LoadProfilePictureWithoutFacebookAPI(rival.FacebookId, (Texture texture) => {
				HeadToHeadLeaguesScreen.FacebookAvatarLoaded(texture, rivalAvatar);
			});
		}
		playButton.interactable = rival.MatchData.IsPlayerTurn();
		playButton.onClick.RemoveAllListeners();
		playButton.onClick.AddListener(delegate { startGameCallback(rival); });
	}
}

using FenvaLin.ResourcesManagement.Loading;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>A row of an event's ranking: rank, team, victories or points, with the team's flag and jersey.</summary>
public class RankingDetailContainer : MonoBehaviour
{
	public TextMeshProUGUI labelRanking;
	public TextMeshProUGUI labelRider;
	public TextMeshProUGUI labelTime;
	public Image flagImage;
	public Image jerseyImage;

	public void Build(int number, int rank, string team, int value, int jerseyId, string nationality)
	{
		labelRanking.text = rank.ToString();
		labelRider.text = team;
		labelTime.text = value.ToString();
		if (nationality != null)
			SpriteLoader.LoadSprite(flagImage, "flagssmall-gfx", nationality);
		SpriteLoader.LoadSprite(jerseyImage, "teamjerseys-gfx", (jerseyId > 0 ? jerseyId : 23).ToString());
	}
}

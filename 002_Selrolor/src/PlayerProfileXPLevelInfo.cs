using TMPro;
using UnityEngine;

/// <summary>A row of the level table: the level, the experience it takes, and what reaching it gives.</summary>
public class PlayerProfileXPLevelInfo : MonoBehaviour
{
	[SerializeField] private TextMeshProUGUI levelLabel;
	[SerializeField] private TextMeshProUGUI pointsLabel;
	[SerializeField] private TextMeshProUGUI rewardsLabel;
	[SerializeField] private GameObject reachedMark;

	public void Setup(int index, int level, int pointsNeeded, int trainingSlots, int teamSlots, int hardCurrency, bool reached)
	{
		name = "Level" + level;
		levelLabel.text = level.ToString();
		pointsLabel.text = pointsNeeded.ToString();
		rewardsLabel.text = (trainingSlots > 0 ? "+" + trainingSlots + " training " : string.Empty) + (teamSlots > 0 ? "+" + teamSlots + " team set " : string.Empty)
			+ (hardCurrency > 0 ? "+" + hardCurrency + " cash" : string.Empty);
		reachedMark.SetActive(reached);
	}
}

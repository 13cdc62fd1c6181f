using TdF.ResourcesManagement;
using TMPro;
using UnityEngine;

/// <summary>
/// A bike-part reward on a stage's card: the part's kind, level and number.
/// </summary>
public class BikePartRewardUI : MonoBehaviour
{
	[SerializeField] private TextMeshProUGUI label;

	public void Setup(BikePartItemReward reward)
	{
		label.text = reward.Item.Type + " " + reward.Item.Level + " x" + reward.Quantity;
	}
}

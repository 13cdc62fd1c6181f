using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A gate's pin on a stage's profile and in its gates list: a sprint, a summit with its category, a restock zone or the finish.
/// </summary>
public class TopologyPinController : MonoBehaviour
{
	[SerializeField] private GameObject sprintIcon;
	[SerializeField] private Image mountainIcon;
	[SerializeField] private GameObject restockIcon;
	[SerializeField] private GameObject finishIcon;
	[SerializeField] private TextMeshProUGUI categoryLabel;

	private static readonly string[] MountainCategories = { "4", "3", "2", "1", "HC" };

	public void setIcon(EtapeGateType type, CompetitionType competitionType)
	{
		bool mountain = type >= EtapeGateType.GATE_TYPE_MOUNTAIN_CATEGORY_4;
		sprintIcon.SetActive(type == EtapeGateType.GATE_TYPE_SPRINT);
		mountainIcon.gameObject.SetActive(mountain);
		restockIcon.SetActive(type == EtapeGateType.GATE_TYPE_RESTOCK);
		finishIcon.SetActive(type == EtapeGateType.GATE_TYPE_FINISH_LINE);
		categoryLabel.gameObject.SetActive(mountain);
		if (mountain)
		{
			categoryLabel.text = MountainCategories[type - EtapeGateType.GATE_TYPE_MOUNTAIN_CATEGORY_4];
			// The Vuelta's mountain jersey is blue.
			mountainIcon.color = competitionType == CompetitionType.VUELTA_A_ESPANA_RULES_COMPETITION ? new Color(0.1f, 0.3f, 0.65f) : Color.white;
		}
	}
}

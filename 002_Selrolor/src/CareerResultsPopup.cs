using System.Collections.Generic;
using TdF.Localization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Back on the stage screen after a stage: the stage's ranking at the finish, with the riders' times.
/// </summary>
public class CareerResultsPopup : AbstractModalController
{
	[SerializeField] private TextMeshProUGUI titleLabel;
	[SerializeField] private TextMeshProUGUI rowPrefab;
	[SerializeField] private RectTransform rowsContainer;
	[SerializeField] private Button closeButton;

	private List<GameObject> rows = new List<GameObject>();

	void Awake()
	{
		closeButton.onClick.AddListener(delegate { Close(); });
	}

	public void Setup(EtapeData etape)
	{
		for (int i = 0; i < rows.Count; i++)
		{
			Destroy(rows[i]);
		}
		rows.Clear();
		titleLabel.text = Singleton<LocalizationManager>.Instance.GetLocalizedString("ID_ETAPE_DETAILS_STAGE") + " " + etape.StaticData.EtapeNumber;
		List<CyclistData> cyclists = RankingsHelpers.RidersInRaceOrder(Singleton<GameDataManager>.Instance.CareerStateData.GetSelectedCompetition());
		EtapeGateData finish = etape.EtapeGatesData[etape.EtapeGatesData.Length - 1];
		for (int i = 0; i < finish.Ranking.Count; i++)
		{
			float time = finish.CyclistsTime[i];
			TextMeshProUGUI row = Instantiate(rowPrefab, rowsContainer, false);
			row.text = (i + 1) + ". " + RankingController.RiderName(cyclists[finish.Ranking[i]]) + "  " + (i == 0 ? RankingController.FormatTime(time) : "+" + RankingController.FormatTime(time - finish.CyclistsTime[0]));
			rows.Add(row.gameObject);
		}
		Open();
	}
}

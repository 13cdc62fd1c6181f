using TdF.Localization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>Tells the player that his riders near a gate: its name and how far it is.</summary>
[RequireComponent(typeof(Text))]
public class GateApproachingNotification : MonoBehaviour
{
	private EtapeGateData shownGate;

	void Update()
	{
		Text label = GetComponent<Text>();
		Cyclist leader = GameplayController.Instance.PlayerLeader;
		if (shownGate == null || leader == null || shownGate.StaticData.TilePosition <= leader.GetCurrentTile())
		{
			shownGate = null;
			label.text = string.Empty;
			return;
		}
		EtapeStaticData etape = GameplayController.Instance.Map.EtapeData.StaticData;
		float kilometers = (shownGate.StaticData.TilePosition - leader.GetCurrentTile()) * etape.DistanceKM / GameplayController.Instance.Map.LengthInTiles;
		label.text = shownGate.StaticData.Name + ": " + kilometers.ToString("0.0") + " " + Singleton<LocalizationManager>.Instance.GetLocalizedString("ID_DISTANCE_SUFFIX");
	}

	public void ShowNotification(EtapeGateData gate)
	{
		if (gate.StaticData.Type != EtapeGateType.GATE_TYPE_START_LINE)
		{
			shownGate = gate;
		}
	}
}

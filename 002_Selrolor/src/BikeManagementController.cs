using System;
using System.Collections.Generic;
using TdF.Player;
using TdF.ResourcesManagement;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The parts of a rider's bike in the upgrade popup: a button per part (its level, and the parts owned for its next level);
/// the part picked shows its upgrade, and the upgrade button asks for it.
/// </summary>
public class BikeManagementController : MonoBehaviour
{
	/// <summary>One a part, in the order of BikePartType.</summary>
	[SerializeField] private List<Button> partButtons = new List<Button>();
	[SerializeField] private Button upgradeButton;
	[SerializeField] private Button closeButton;

	private Action<BikePartItem> upgradeSelected;
	private Func<BikeData> getBike;
	private Action<BikePartType, bool> partTypeChanged;
	private Action close;
	private BikePartType? selectedPart;

	void Awake()
	{
		for (int i = 0; i < partButtons.Count; i++)
		{
			BikePartType type = (BikePartType)i;
			partButtons[i].onClick.AddListener(delegate { SelectPart(type); });
		}
		upgradeButton.onClick.AddListener(Upgrade);
		closeButton.onClick.AddListener(delegate { close(); });
	}

	public void Reset(Action<BikePartItem> _upgradeSelected, Func<BikeData> _getBike, Func<int> getCyclistId, Action<BikePartType, bool> _partTypeChanged, Func<bool> requirementsMet, Action _close)
	{
		upgradeSelected = _upgradeSelected;
		getBike = _getBike;
		partTypeChanged = _partTypeChanged;
		close = _close;
		selectedPart = null;
		BikeData bike = getBike();
		for (int i = 0; i < partButtons.Count; i++)
		{
			BikePartType type = (BikePartType)i;
			int level = bike.GetCurrentLevel(type);
			BikeUpgradeItem next = Singleton<BikeManager>.Instance.FindBikeUpgradeFromBikePart(Singleton<GameDataManager>.Instance.BikeStaticData.GetNextPart(type, level));
			partButtons[i].GetComponentInChildren<TextMeshProUGUI>(true).text = type + " " + level + (next == null ? " (max)"
				: " > " + next.Level + " (" + Singleton<PlayerInventory>.Instance.GetAmountOfBikeParts(type, next.Level) + "/" + next.UpgradeStartPriceBikePartCount + ")");
		}
		upgradeButton.interactable = requirementsMet();
	}

	private void SelectPart(BikePartType type)
	{
		selectedPart = type;
		partTypeChanged(type, false);
	}

	private void Upgrade()
	{
		if (selectedPart.HasValue)
		{
			BikePartItem part = Singleton<GameDataManager>.Instance.BikeStaticData.GetNextPart(selectedPart.Value, getBike().GetCurrentLevel(selectedPart.Value));
			if (part != null)
			{
				upgradeSelected(part);
			}
		}
	}
}

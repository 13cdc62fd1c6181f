using DG.Tweening;
using TdF.Localization;
using TMPro;
using UnityEngine;

/// <summary>A requirement of an upgrade: what it asks, and whether it is met; an unmet one blinks when the upgrade is tried.</summary>
public class RequirementsDataRow : MonoBehaviour
{
	[SerializeField] private TextMeshProUGUI requirementLabel;
	[SerializeField] private GameObject metMark;
	[SerializeField] private GameObject notMetMark;
	[SerializeField] private CanvasGroup canvasGroup;

	private bool met;

	public void Show(bool show)
	{
		gameObject.SetActive(show);
	}

	public void SetData(UpgradeRequirementsData requirement, CyclistData cyclist)
	{
		Show(true);
		met = requirement.IsMet(cyclist);
		string what = requirement.Type == UpgradeRequirementType.STAFF_LEVEL ? "ID_REQUIREMENT_" + requirement.StaffType : "ID_REQUIREMENT_" + requirement.Type;
		requirementLabel.text = LocalizationManager.Instance.GetLocalizedString(what).Replace("{1}", requirement.Value.ToString())
			+ " (" + requirement.GetCurrentValue(cyclist) + "/" + requirement.Value + ")";
		metMark.SetActive(met);
		notMetMark.SetActive(!met);
	}

	public void BlinkIfRequirementNotMet()
	{
		if (!met)
		{
			canvasGroup.alpha = 0f;
			canvasGroup.DOFade(1f, 0.5f);
		}
	}
}

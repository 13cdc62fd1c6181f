using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>A benefit of an upgrade: the value now, what the upgrade adds, and both as fills of the value's maximum.</summary>
public class UpgradeDataRow : MonoBehaviour
{
	[SerializeField] private TextMeshProUGUI descriptionLabel;
	[SerializeField] private TextMeshProUGUI valueLabel;
	[SerializeField] private TextMeshProUGUI increaseLabel;
	[SerializeField] private Image fill;
	[SerializeField] private Image upgradeFill;
	[SerializeField] private GameObject staffIcon;
	[SerializeField] private TextMeshProUGUI staffLabel;

	public void Show(bool show)
	{
		gameObject.SetActive(show);
	}

	/// <summary>metric 1: the values are percentages.</summary>
	public void SetData(string description, string value, string increase, float startFill, float endFill, int metric, string colorString, bool showStaffIcon, string staffText)
	{
		Show(true);
		string unit = metric == 1 ? "%" : string.Empty;
		descriptionLabel.text = description;
		valueLabel.text = value + unit;
		increaseLabel.text = increase + unit;
		fill.fillAmount = startFill;
		upgradeFill.fillAmount = endFill;
		staffIcon.SetActive(showStaffIcon);
		staffLabel.text = staffText ?? string.Empty;
	}
}

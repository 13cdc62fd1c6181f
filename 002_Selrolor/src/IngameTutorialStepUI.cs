using TdF.Localization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>A step of an in-race lesson: the panel that says what the step asks; TutorialUI shows one at a time.</summary>
public class IngameTutorialStepUI : MonoBehaviour
{
	[SerializeField]
	private Text textLabel;
	[SerializeField]
	private string textLocalizationId;

	void OnEnable()
	{
		textLabel.text = Singleton<LocalizationManager>.Instance.GetLocalizedString(textLocalizationId);
	}
}

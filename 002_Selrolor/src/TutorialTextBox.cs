using TdF.Localization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The text of the tutorial's current step; tapping it goes on when the step waits for no action.
/// </summary>
[RequireComponent(typeof(Button))]
public class TutorialTextBox : MonoBehaviour
{
	[SerializeField] private TextMeshProUGUI textLabel;

	private TutorialData tutorialData;

	void Awake()
	{
		GetComponent<Button>().onClick.AddListener(delegate {
			if (tutorialData != null)
			{
				tutorialData.BoxTapped();
				Setup(tutorialData);
			}
		});
	}

	public void Setup(TutorialData data)
	{
		tutorialData = data;
		bool show = data != null && !data.IsFinished() && data.CurrentStep >= 0;
		gameObject.SetActive(show);
		if (show)
		{
			textLabel.text = Singleton<LocalizationManager>.Instance.GetLocalizedString(data.StaticData.Steps[data.CurrentStep].TextLocalizationId);
		}
	}
}

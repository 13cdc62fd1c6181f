using System.Collections.Generic;
using TdF.Player;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A guided scenario of the menus in the mandatory tutorial: it runs while its step is the profile's, over the dark
/// overlay, with one part of the overlay for each of its own steps; past its last part the tutorial goes on to the next step,
/// a lesson raced at once.
/// </summary>
public abstract class AbstractOutgameTutorialScenario : MonoBehaviour
{
	[SerializeField]
	protected Image tutorialOverlay;
	[SerializeField]
	protected List<OutgameTutorialPart> ListTutorialSteps;

	public abstract GlobalTutorialStep tutorialStep { get; }

	public int CurrentStep { get; private set; }

	protected TDFScreenManager screenManager
	{
		get { return (TDFScreenManager)ScreenManager.Instance; }
	}

	void Start()
	{
		if (Singleton<PlayerProfile>.Instance.GetTutorialStep() != (int)tutorialStep)
		{
			gameObject.SetActive(false);
			return;
		}
		GoToStep(0);
	}

	public void Next()
	{
		GoToStep(CurrentStep + 1);
	}

	public void GoToStep(int step)
	{
		CurrentStep = step;
		for (int i = 0; i < ListTutorialSteps.Count; i++)
		{
			ListTutorialSteps[i].gameObject.SetActive(i == step);
		}
		if (step >= ListTutorialSteps.Count)
		{
			Singleton<PlayerProfile>.Instance.SetTutorialStep((int)tutorialStep + 1);
			gameObject.SetActive(false);
			TutorialController.StartIngameTutorialIfNeeded(screenManager.GetComponentsInChildren<AbstractOutgameTutorialScenario>(true));
		}
	}
}

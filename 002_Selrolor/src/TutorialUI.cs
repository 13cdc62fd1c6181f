using UnityEngine;
using System.Collections.Generic;
using TdF.ResourcesManagement;

public class TutorialUI : MonoBehaviour {

	/// <summary>
	/// Null before Awake and after OnDestroy; other code reaches this UI through it.
	/// </summary>
	public static TutorialUI Instance;

	[SerializeField]
	private List<IngameTutorialStepUI> TutorialIngame1;
	[SerializeField]
	private List<IngameTutorialStepUI> TutorialIngame2;
	[SerializeField]
	private List<IngameTutorialStepUI> TutorialIngame3;
	[SerializeField]
	private List<IngameTutorialStepUI> TutorialIngame4;
	[SerializeField]
	private List<IngameTutorialStepUI> TutorialIngame5;

	private void Awake() {
		Instance = this;
	}

	private void OnDestroy() {
		Instance = null;
	}

	public void Tapped() {
		GameplayController.Instance.TutorialActionDone();
	}

	public bool SetUIForStep(int stepNumber) {
		return SetUIForTutorial(stepNumber);
	}

	/// <summary>
	/// Return true if tutorial for that step exists
	/// </summary>
	private bool SetUIForTutorial(int stepNumber) {
		// Hiding everything first means a false result leaves no step visible.
		DisableTutorialSteps();
		// stepNumber is 1-based: step 3 needs Count greater than 2 and shows element 2. If an
		// active tutorial's list is too short, the next flag is checked instead.
		if (TutorialController.INGAME_TUTORIAL_I && TutorialIngame1.Count > stepNumber - 1) {
			TutorialIngame1[stepNumber-1].gameObject.SetActive(true);
			return true;
		}

		if (TutorialController.INGAME_TUTORIAL_II && TutorialIngame2.Count > stepNumber - 1) {
			TutorialIngame2[stepNumber-1].gameObject.SetActive(true);
			return true;
		}

		if (TutorialController.INGAME_TUTORIAL_III && TutorialIngame3.Count > stepNumber - 1) {
			TutorialIngame3[stepNumber-1].gameObject.SetActive(true);
			return true;
		}
		
		if (TutorialController.INGAME_TUTORIAL_IV && TutorialIngame4.Count > stepNumber - 1) {
			TutorialIngame4[stepNumber-1].gameObject.SetActive(true);
			return true;
		}

		if (TutorialController.INGAME_TUTORIAL_V && TutorialIngame5.Count > stepNumber - 1) {
			TutorialIngame5[stepNumber-1].gameObject.SetActive(true);
			return true;
		}

		return false;
	}

	private void DisableTutorialSteps() {
		for (int i = 0; i < TutorialIngame1.Count; i++) {
			TutorialIngame1[i].gameObject.SetActive(false);
		}
		for (int i = 0; i < TutorialIngame2.Count; i++) {
			TutorialIngame2[i].gameObject.SetActive(false);
		}
		for (int i = 0; i < TutorialIngame3.Count; i++) {
			TutorialIngame3[i].gameObject.SetActive(false);
		}
		for (int i = 0; i < TutorialIngame4.Count; i++) {
			TutorialIngame4[i].gameObject.SetActive(false);
		}
		for (int i = 0; i < TutorialIngame5.Count; i++) {
			TutorialIngame5[i].gameObject.SetActive(false);
		}
	}
}

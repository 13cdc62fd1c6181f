using System;
using System.Collections.Generic;
using UIManager;
using UnityEngine;

/// <summary>
/// The menus' screens and modals, all under this object: one screen shows at a time; Change goes to another
/// and remembers the way back.
/// </summary>
[DefaultExecutionOrder(-100)]
public class ScreenManager : MonoBehaviour
{
	public static ScreenManager Instance { get; private set; }

	public GameObject LoadingScreen;
	public ConfirmModalController ConfirmModal;
	public SeasonOverModal SeasonOverModal;
	public NotEnoughCashModalController NotEnoughStaminaModal;
	public ConfirmTeamModal ConfirmTeamModal;
	public TutorialResultsPopup TutorialResults;
	public ChangeCardsModalController ChangeCardsModal;
	public CareerResultsPopup CareerResultsPopup;
	public NotEnoughCashModalController NotEnoughCashModal;
	public Selrolor.TdF.CombinedPromotionPopup CombinedPromotionPopup;
	public Selrolor.TdF.BuyBoosterPopup BuyBoosterPopup;
	public HeadToHeadScoutingModal HeadToHeadScoutingModal;
	public ConsentPopup ConsentPopup;
	public GenericInformationPopup InfoModal;
	public Selrolor.TdF.SpecialEventCyclistRewardInfoModal SpecialEventCyclistRewardInfoModal;

	public AbstractScreen currentScreen { get; private set; }

	private List<AbstractScreen> previousScreens = new List<AbstractScreen>();

	protected virtual void Awake()
	{
		Instance = this;
		// Screens and modals wait hidden until they are opened.
		foreach (AbstractScreen screen in GetComponentsInChildren<AbstractScreen>(true))
		{
			screen.Build();
			screen.Disable();
		}
		foreach (AbstractModalController modal in GetComponentsInChildren<AbstractModalController>(true))
		{
			modal.Disable();
		}
		LoadingScreen.SetActive(false);
	}

	public void Change(AbstractScreen screen)
	{
		if (screen == currentScreen)
			return;
		AbstractScreen previous = currentScreen;
		Show(screen);
		if (previous != null)
			previousScreens.Add(previous);
	}

	/// <summary>
	/// Back: the current screen says where to (itself when it handled the back inside).
	/// </summary>
	public void CustomPrevScreen()
	{
		if (currentScreen == null)
			return;
		AbstractScreen screen = currentScreen.CustomPrevScreen();
		if (screen == null || screen == currentScreen)
			return;
		int index = previousScreens.LastIndexOf(screen);
		if (index >= 0)
			previousScreens.RemoveRange(index, previousScreens.Count - index);
		Show(screen);
	}

	/// <summary>
	/// Goes back from the screen at currentLevel of the way to the one at targetLevel.
	/// </summary>
	public void GoToUILevel(int currentLevel, int targetLevel, Action callback)
	{
		AbstractScreen screen = currentScreen;
		for (int level = currentLevel; level > targetLevel && previousScreens.Count > 0; level--)
		{
			screen = previousScreens[previousScreens.Count - 1];
			previousScreens.RemoveAt(previousScreens.Count - 1);
		}
		if (screen != currentScreen)
			Show(screen);
		if (callback != null)
			callback();
	}

	public AbstractScreen PreviousScreen()
	{
		return previousScreens.Count > 0 ? previousScreens[previousScreens.Count - 1] : null;
	}

	public void OpenInteractiveElement(IInteractiveElement element)
	{
		element.Open();
	}

	private void Show(AbstractScreen screen)
	{
		AbstractScreen previous = currentScreen;
		screen.TransitionIn();
		currentScreen = screen;
		if (previous != null)
			previous.TransitionOut(screen);
	}
}

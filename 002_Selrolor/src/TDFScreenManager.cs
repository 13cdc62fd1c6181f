using System.Collections;
using Selrolor.Belvinia.Services;
using Selrolor.FenvaLin;
using TdF.Localization;
using UnityEngine.SceneManagement;

/// <summary>
/// The game's screen manager: the hub and the screens and modals the menus open, the top bar, and the screen to
/// show when the menu scene loads.
/// </summary>
public class TDFScreenManager : ScreenManager
{
	public enum ScreenToRedirectType
	{
		MAIN,
		STAGE,
		HEAD_TO_HEAD,
		DAILY_CHALLENGE,
		PACK_EVENT,
		BIKE_PARTS_EVENT,
		COMPETITION_EVENT,
		WEEKLY_EVENT
	}

	public static ScreenToRedirectType SCREEN_TO_REDIRECT = ScreenToRedirectType.MAIN;

	public TopUI topUI;
	public MainScreen MainScreen;
	public AbstractScreen CareerScreen;
	public AbstractScreen LeaguesScreen;
	public AbstractScreen ShopScreen;
	public IAPGrantedClaimModal IAPGrantedClaimModal;
	public AbstractScreen TeamManagment;
	public AbstractScreen CyclistDetailScreen;
	public AbstractScreen TeamNameChangeScreen;
	public BuyJerseyModal BuyJerseyModal;
	public Selrolor.TdF.UpgradePopup UpgradePopup;
	public AbstractModalController RateAppModal;

	void Start()
	{
		AbstractScreen first = MainScreen;
		if (SCREEN_TO_REDIRECT == ScreenToRedirectType.HEAD_TO_HEAD && LeaguesScreen != null)
			first = LeaguesScreen;
		SCREEN_TO_REDIRECT = ScreenToRedirectType.MAIN;
		Change(first);
	}

	/// <summary>
	/// Popups open by themselves only over the hub.
	/// </summary>
	public static bool ArePopupsAllowed()
	{
		TDFScreenManager manager = Instance as TDFScreenManager;
		return manager != null && manager.currentScreen != null && manager.currentScreen == manager.MainScreen;
	}

	/// <summary>The team screen at one of its tabs (TeamManagmentScreen.TEAM_TAB...).</summary>
	public void ToTeam(int tab)
	{
		Change(TeamManagment);
		((TeamManagmentScreen)TeamManagment).ShowTab(tab);
	}

	public void GoToTeamNameChangeScreen()
	{
		Change(TeamNameChangeScreen);
	}

	public void refreshUI()
	{
		topUI.refresh();
	}

	public void updateUI()
	{
		topUI.refresh();
		topUI.RefreshClanGoal();
	}

	public void ShowServerErrorPopup()
	{
		LocalizationManager localization = Singleton<LocalizationManager>.Instance;
		ConfirmModal.Setup(localization.GetLocalizedString("ID_SERVER_ERROR_TITLE"), localization.GetLocalizedString("ID_SERVER_ERROR_DESCRIPTION"),
			localization.GetLocalizedString("ID_OK"), string.Empty, null, true, false, true, true);
	}

	public void CheckBelviniaMaintenance()
	{
		StartCoroutine(CheckMaintenance());
	}

	private IEnumerator CheckMaintenance()
	{
		IMaintenanceInfoProvider provider = Registry.MaintenanceInfoProvider;
		yield return provider.GetInfo();
		if (provider.Info != null && provider.Info.IsMaintenanceInProgress(ServerTime.Now))
		{
			LocalizationManager localization = Singleton<LocalizationManager>.Instance;
			ConfirmModal.Setup(localization.GetLocalizedString("ID_MAINTENANCE_TITLE"), localization.GetLocalizedString("ID_MAINTENANCE_DESCRIPTION"),
				localization.GetLocalizedString("ID_OK"), string.Empty, delegate(bool confirmed) {
					SceneManager.LoadScene("StartScene");
				}, true, false, true, true);
		}
	}
}

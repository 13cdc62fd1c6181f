using System.Collections.Generic;
using Selrolor.TdF;
using UnityEngine;

/// <summary>
/// The clan market in the player's clan view (the ClanChat scene), wired as the scene wires it: the chat's Market button shows
/// the market's panel, with the requests list and its row prefab; its Request button opens the requests panel, with a tab
/// per bike part type (in SelectTab's order), the request and locked part prefabs and the confirmation popup.
/// </summary>
public static class ClanMarketScene
{
	public static void Setup(GameObject chatRoot)
	{
		GameObject panel = MainMenuScene.Child(chatRoot, "Market");
		ClanMarketController market = panel.AddComponent<ClanMarketController>();
		panel.SetActive(false);
		MainMenuScene.AddButton(chatRoot, "MarketButton", delegate { panel.SetActive(true); });
		MainMenuScene.AddButton(panel, "CloseMarketButton", delegate { panel.SetActive(false); });
		MainMenuScene.AddButton(panel, "RequestButton", market.OpenMakingRequests);

		ClanMarketListController list = MainMenuScene.Get<ClanMarketListController>(market, "listController");
		MainMenuScene.Wire(list, "marketController", market);
		MainMenuScene.Wire(list, "elementListPrefab", Resources.Load<ClanMarketElementView>("ClanMarketElement"));

		ClanMarketMakingRequestsController requests = MainMenuScene.Get<ClanMarketMakingRequestsController>(market, "makingRequestsController");
		requests.gameObject.SetActive(false);
		MainMenuScene.AddButton(requests.gameObject, "CloseRequestsButton", delegate { requests.gameObject.SetActive(false); });
		MainMenuScene.Wire(requests, "marketController", market);
		MainMenuScene.Wire(requests, "makeRequestViewPrefab", Resources.Load<MarketRequestElementView>("MarketRequestElement"));
		MainMenuScene.Wire(requests, "lockedRequestVievPrefab", Resources.Load<LockedMarketRequestPanelView>("LockedMarketRequest"));
		MarketRequestConfirmationPopup popup = MainMenuScene.Child(requests.gameObject, "ConfirmationPopup").AddComponent<MarketRequestConfirmationPopup>();
		popup.gameObject.SetActive(false);
		MainMenuScene.Wire(requests, "requestConfirmationPopup", popup);
		List<MarketTabsAdjuster> tabs = MainMenuScene.Get<List<MarketTabsAdjuster>>(requests, "sideTabs");
		string[] types = { "Frame", "Handlebar", "Pedal", "Shifter", "Wheel" };
		for (int i = 0; i < types.Length; i++)
		{
			int tab = i;
			tabs.Add(MainMenuScene.AddButton(requests.gameObject, types[i] + "Tab", delegate { requests.SelectTab(tab); }).gameObject.AddComponent<MarketTabsAdjuster>());
		}
	}
}

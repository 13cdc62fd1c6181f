using System.Reflection;
using Selrolor.TdF;
using TdF.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The MainMenu scene's shop: the featured offers, the packs with their buy and open modals, the stamina refills, the
/// promotion's card, the hub's promotion tile with its popup, the team screen's boosters tab with the booster popup, and
/// the level-up modal, wired as the scene wires them.
/// </summary>
public static class ShopScreens
{
	public static void Setup(GameObject root, TDFScreenManager screenManager)
	{
		ShopScreen shop = root.transform.Find("ShopScreen").GetComponent<ShopScreen>();
		SetupFeatured(shop);
		SetupPacks(root, shop.packsController);

		MoraleItemsShop staminaTab = MainMenuScene.Get<MoraleItemsShop>(shop, "specialTab");
		for (int i = 1; i <= 3; i++)
		{
			StaminaShopItem refill = MainMenuScene.Child(staminaTab.gameObject, "Refill" + i).AddComponent<StaminaShopItem>();
			MainMenuScene.OnClick(refill, "buttonComponent", refill.Tapped);
			MainMenuScene.Get<System.Collections.Generic.List<StaminaShopItem>>(staminaTab, "staminaItems").Add(refill);
		}
		CombinedPromotionInShop promotionCard = PromotionCard(staminaTab.gameObject, "PromotionCard");
		MainMenuScene.Wire(staminaTab, "promotionInShop", promotionCard);
		promotionCard.gameObject.AddComponent<Button>().onClick.AddListener(promotionCard.TappedGeneric);

		CombinedPromotionPopup promotionPopup = MainMenuScene.Child(root, "CombinedPromotionPopup").AddComponent<CombinedPromotionPopup>();
		MainMenuScene.Wire(promotionPopup, "card", PromotionCard(promotionPopup.gameObject, "card"));
		MainMenuScene.Wire(screenManager, "CombinedPromotionPopup", promotionPopup);
		SetupPromotionTile(screenManager.MainScreen.transform.Find("PromotionsTile").gameObject);
		SetupBoosters(root, screenManager);

		DisappearingMessageModal message = MainMenuScene.Child(root, "DisappearingMessageModal").AddComponent<DisappearingMessageModal>();
		Unwire(message, "confirmButton", "buttonClose");
		MainMenuScene.Wire(screenManager, "DisappearingMessageModal", message);

		LevelUpModalController levelUp = MainMenuScene.Child(root, "LevelUpModal").AddComponent<LevelUpModalController>();
		Unwire(levelUp, "confirmButton", "buttonClose", "coinsParticleEffect", "cashParticleEffect", "staminaParticleEffect");
		foreach (string reward in new[] { "softReward", "hardReward", "staminaReward" })
			Under(MainMenuScene.Get<Component>(levelUp, reward + "Label"), MainMenuScene.Get<GameObject>(levelUp, reward));
		MainMenuScene.Get<GameObject>(levelUp, "claimButtonReference").AddComponent<Button>().onClick.AddListener(levelUp.ClaimedClicked);
		MainMenuScene.Wire(screenManager, "LevelUpModal", levelUp);
	}

	static void SetupFeatured(ShopScreen shop)
	{
		FeaturedController featured = MainMenuScene.Child(shop.gameObject, "Featured").AddComponent<FeaturedController>();
		MainMenuScene.Wire(featured, "shopScreen", shop);
		Under(featured.ShopNotInitializedLabel, featured.ShopNotInitializedCorrectlyInfoParent);
		MainMenuScene.Wire(featured.featuredScroller, "cardPrefab", Resources.Load<FeaturedContentView>("FeaturedContentView").gameObject);
		featured.featuredScroller.cols = 3;
	}

	static void SetupPacks(GameObject root, PacksController packs)
	{
		MainMenuScene.Wire(packs, "packCardPrefab", LabelledButton(packs.gameObject, "PackCard"));

		BuyShopPackModalController buyModal = MainMenuScene.Child(root, "BuyShopPackModal").AddComponent<BuyShopPackModalController>();
		MainMenuScene.OnClick(buyModal, "confirmButton", buyModal.onConfirm);
		MainMenuScene.OnClick(buyModal, "buttonClose", delegate { buyModal.Close(); });
		MainMenuScene.Wire(packs, "BuyShopPackModal", buyModal);

		PackOpenModalController openModal = MainMenuScene.Child(root, "PackOpenModal").AddComponent<PackOpenModalController>();
		MainMenuScene.OnClick(openModal, "confirmButton", openModal.onConfirm);
		Unwire(openModal, "buttonClose");
		for (int i = 1; i <= 7; i++)
		{
			ShopPackRewardCardView rewardCard = MainMenuScene.Child(openModal.gameObject, "Card" + i).AddComponent<ShopPackRewardCardView>();
			BikePartRewardView bikePart = MainMenuScene.Get<BikePartRewardView>(rewardCard, "bikePartView");
			MainMenuScene.Wire(bikePart, "GameObject", bikePart.gameObject);
			openModal.RewardCards.Add(rewardCard);
		}
		MainMenuScene.Wire(packs, "PackOpenModal", openModal);
	}

	// The promotion's card, in the shop and in its popup: the timer and the description show through their parents; the
	// rider comes as his card, the bike parts in a view a kind.
	static CombinedPromotionInShop PromotionCard(GameObject parent, string name)
	{
		CombinedPromotionInShop card = MainMenuScene.Child(parent, name).AddComponent<CombinedPromotionInShop>();
		Under(MainMenuScene.Get<Component>(card, "timerLabel"), MainMenuScene.Get<GameObject>(card, "timeDependencyParent"));
		Under(MainMenuScene.Get<Component>(card, "additionalTextLabel"), MainMenuScene.Get<GameObject>(card, "additionalTextParent"));
		MainMenuScene.Wire(MainMenuScene.Get<CombinedPromotionPopupCyclist>(card, "cyclistContent"), "cyclistCardPrefab", TeamScreens.CyclistCardPrefab().gameObject);
		CombinedPromotionPopupBike bikeParts = MainMenuScene.Get<CombinedPromotionPopupBike>(card, "bikePartsUpperContent");
		foreach (BikePartType type in System.Enum.GetValues(typeof(BikePartType)))
			MainMenuScene.Get<System.Collections.Generic.List<BikePartRewardView>>(bikeParts, "bikePartViews").Add(BikePartView(bikeParts.gameObject, type.ToString()));
		PromotionContents(card, card.gameObject);
		return card;
	}

	// The tile shows its labels and the offer's contents in its container, which hides when no promotion runs.
	static void SetupPromotionTile(GameObject tile)
	{
		tile.AddComponent<Animator>();
		CombinedPromotionMainHub hub = tile.AddComponent<CombinedPromotionMainHub>();
		typeof(CombinedPromotionMainHub).GetField("exchangeContentTime", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(hub, 5f);
		GameObject container = MainMenuScene.Get<GameObject>(hub, "container");
		container.AddComponent<Button>();
		PromotionContents(hub, container);
	}

	// An offer's labels go in its container, its contents in the upper (main) or lower (additional) parent.
	static void PromotionContents(Component owner, GameObject container)
	{
		GameObject upper = MainMenuScene.Get<GameObject>(owner, "upperContentsParent");
		GameObject lower = MainMenuScene.Get<GameObject>(owner, "lowerContentsParent");
		foreach (FieldInfo field in owner.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
		{
			Component part = field.GetValue(owner) as Component;
			if (part == null || part.transform.parent != owner.transform || part.gameObject == container)
				continue;
			GameObject parent = field.Name.EndsWith("_Additional") ? lower : field.Name.EndsWith("Content") ? upper : container;
			part.transform.SetParent(parent.transform, false);
			if (part is CombinedPromotionPopupBikeSingle)
				MainMenuScene.Wire(part, "bikePartView", BikePartView(part.gameObject, "bikePartView"));
		}
		upper.transform.SetParent(container.transform, false);
		lower.transform.SetParent(container.transform, false);
	}

	// A bike part's view, shown and hidden as its own object.
	static BikePartRewardView BikePartView(GameObject parent, string name)
	{
		BikePartRewardView view = MainMenuScene.Child(parent, name).AddComponent<BikePartRewardView>();
		MainMenuScene.Wire(view, "GameObject", view.gameObject);
		return view;
	}

	static void SetupBoosters(GameObject root, TDFScreenManager screenManager)
	{
		BuyBoosterPopup popup = MainMenuScene.Child(root, "BuyBoosterPopup").AddComponent<BuyBoosterPopup>();
		Unwire(popup, "confirmButton");
		Under(MainMenuScene.Get<Component>(popup, "selectLabel"), MainMenuScene.Get<Button>(popup, "selectButton").gameObject);
		for (int i = 1; i <= 2; i++)
		{
			MainMenuScene.Get<System.Collections.Generic.List<Button>>(popup, "buyButtons").Add(LabelledButton(popup.gameObject, "BuyPack" + i));
		}
		MainMenuScene.Wire(screenManager, "BuyBoosterPopup", popup);

		TeamManagmentScreen team = (TeamManagmentScreen)screenManager.TeamManagment;
		GameObject tab = MainMenuScene.Child(team.gameObject, "BoostersTab");
		MainMenuScene.Get<System.Collections.Generic.List<GameObject>>(team, "tabs").Add(tab);
		MainMenuScene.Get<System.Collections.Generic.List<TwoStatesButton>>(team, "tabButtons").Add(
			MainMenuScene.AddButton(team.gameObject, "BoostersTabButton", delegate { team.ShowTab(TeamManagmentScreen.BOOSTERS_TAB); }).gameObject.AddComponent<TwoStatesButton>());
		BoosterCardView card = Resources.Load<BoosterCardView>("BoosterCard");
		MainMenuScene.Get<Image>(card, "buttonBackground").gameObject.AddComponent<Button>();
		MainMenuScene.Wire(team, "boosterCardPrefab", card);
		MainMenuScene.Wire(team, "boosterCardsParent", tab.transform);
		for (int slot = 1; slot <= 3; slot++)
			MainMenuScene.Get<System.Collections.Generic.List<BoosterViewWithQuantity>>(team, "selectedBoosterViews").Add(MainMenuScene.Child(tab, "Slot" + slot).AddComponent<BoosterViewWithQuantity>());
	}

	// ---- the scene's wiring ----

	// Fields the scene leaves empty: the code does without them.
	static void Unwire(Component owner, params string[] fields)
	{
		foreach (string field in fields)
			MainMenuScene.Wire(owner, field, null);
	}

	// A button that its code labels and listens to.
	static Button LabelledButton(GameObject parent, string name)
	{
		GameObject go = MainMenuScene.Child(parent, name);
		go.AddComponent<Image>();
		MainMenuScene.Child(go, "Label").AddComponent<TextMeshProUGUI>();
		return go.AddComponent<Button>();
	}

	static void Under(Component component, GameObject parent)
	{
		component.transform.SetParent(parent.transform, false);
	}
}

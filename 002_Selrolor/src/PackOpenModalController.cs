/*
 * Runs a modal that reveals pack reward cards. setData sets the title, clears the text and gives
 * each card a click handler. Each card click checks whether every active card has been pressed,
 * and a pressed cyclist card sets the text that Update types out one character per frame. The
 * confirm button shows only once all active cards are open. Closing refreshes the top UI and
 * passes on the cyclist league recorded while the modal was open.
 */
using DG.Tweening;
using Selrolor.TdF;
using System;
using System.Collections.Generic;
using TdF.Localization;
using UnityEngine;
using UnityEngine.UI;

public class PackOpenModalController : AbstractModalController
{
    [Header("Animation")]

    public TMPro.TextMeshProUGUI Title;
    public TMPro.TextMeshProUGUI Content;

    public List<ShopPackRewardCardView> RewardCards;

    private ShopPackReward packReward;
    private string visibleContent;
    /// <summary>
    /// Open resets this to BRONZE so that a league from an earlier opening doesn't reach Close.
    /// </summary>
    private LeagueCategory leagueCyclistReceived = LeagueCategory.BRONZE;

    public override void Open(UnityEngine.Object param = null)
    {
        base.Open(param);

        confirmButton.gameObject.SetActive(false);
        confirmCallback = null;

        leagueCyclistReceived = LeagueCategory.BRONZE;
    }

    public override void Close(UnityEngine.Object param = null)
    {
        base.Close(param);

        (ScreenManager.Instance as TDFScreenManager).topUI.refresh();

        Singleton<RateAppHelper>.Instance.ShowRateAppPopupIfNeeded(RateAppConditionType.GOLD_CYCLIST_RECEIVED, RateAppConditionType.GOLD_CYCLIST_RECEIVED, false);

        ServiceLocator.Instance.Info.BikePartsInfo_DisplayInfoPopupIfNeeded(leagueCyclistReceived);
    }

    protected override void Update()
    {
        base.Update();

        // Typewriter effect: each frame adds one character until Content is as long as
        // visibleContent. For example, a 12-character text takes 12 frames.
        if (visibleContent != null && visibleContent.Length > Content.text.Length)
        {
            Content.text = visibleContent.Substring(0, Content.text.Length + 1);
        }
    }

    internal void setData(string name, uint rarityId, ShopPackReward _packReward)
    {
        packReward = _packReward;
        Title.text = LocalizationManager.Instance.GetLocalizedString(name);

        // Both are empty, so Update types nothing until a cyclist card is pressed.
        Content.text = visibleContent = string.Empty;
        confirmButton.gameObject.SetActive(false);

        for (int i = 0; i < RewardCards.Count; ++i)
        {
            RewardCards[i].Init(packReward, (uint)i, rarityId, OnRewardCardClick);
        }
    }

    public void OnRewardCardClick()
	{
        var allOpen = true;
		SoundManager.Instance.PlaySound("REPLACE_CYCLIST");

        for (int i = 0; i < RewardCards.Count; ++i)
		{
            // Inactive cards count as open. With three cards and one hidden, two presses enable
            // confirm.
            allOpen = allOpen && (RewardCards[i].IsPressed || !RewardCards[i].GameObject.activeSelf);

			if(RewardCards[i].Type == ShopPackRewardCardView.RewardCardViewType.Cyclist && RewardCards[i].IsPressed)
			{
				// This runs on every click while the cyclist card stays pressed, so the text,
				// league and achievements are set again on each later click.
				visibleContent = packReward.cyclistData == null? 
                    LocalizationManager.Instance.GetLocalizedString("ID_NO_CYCLIST_IN_PACK") 
                    : string.Format(LocalizationManager.Instance.GetLocalizedString("ID_PACK_REWARD_CYCLIST_" + packReward.cyclistData.CyclistId), packReward.cyclistData.Name);

				if (packReward.cyclistData != null)
				{
                    Singleton<RateAppHelper>.Instance.HandleCyclist(packReward.cyclistData.LeagueLevel, false);

                    leagueCyclistReceived = packReward.cyclistData.LeagueLevel;

                    if (packReward.cyclistData.LeagueLevel == LeagueCategory.SILVER)
                    {
                        SocialManager.Instance.ReportAchievement(ChallengeType.SILVER_RIDER_RECEIVED);
                    }

                    if (packReward.cyclistData.LeagueLevel == LeagueCategory.GOLD)
                    {
                        SocialManager.Instance.ReportAchievement(ChallengeType.GOLD_RIDER_RECEIVED);
                    }
				}
			}
		}

        confirmButton.gameObject.SetActive(allOpen);
	}
}

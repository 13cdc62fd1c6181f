/*
 * Shows one promotion as a shop entry. Setup takes a PromotionData and fills the title, localized
 * description, price and countdown, then turns on only the reward widgets the promotion grants and
 * orders them. Update ticks the countdown once per real second and hides the entry when the end
 * time passes. It also reruns Setup whenever the cyclist id or training value changes on the same
 * data object. Upper reward widgets receive FillDescriptionParam so they can write their values
 * into the description's numbered placeholders; the lower, additional widgets do not. A static
 * helper builds a display-only cyclist card preset to a chosen training level.
 */
using System;
using TdF;
using UnityEngine;
using UnityEngine.UI;

using TdF.Localization;

namespace Selrolor.TdF {
    public class CombinedPromotionInShop : MonoBehaviour {
        [SerializeField]
        protected TMPro.TextMeshProUGUI titleLabel;
        [SerializeField]
        protected TMPro.TextMeshProUGUI timerLabel;
        [SerializeField]
        protected GameObject timeDependencyParent;
        [SerializeField]
        protected GameObject notificationPin;
        [SerializeField]
        protected VerticalLayoutGroup layoutGroup;

        //  Price Data
        [SerializeField]
        protected TMPro.TextMeshProUGUI priceLabel;
        [SerializeField]
        protected Image priceIcon;
        [SerializeField]
        protected Sprite coinSprite;
        [SerializeField]
        protected Sprite cashSprite;
        [SerializeField]
        protected Text realMoneyPriceLabel;

        [SerializeField]
        private GameObject additionalTextParent;
        [SerializeField]
        private TMPro.TextMeshProUGUI additionalTextLabel;

        [SerializeField]
        private GameObject lowerContentsParent;
        [SerializeField]
        private GameObject upperContentsParent;
        [SerializeField]
        private CombinedPromotionPopupCyclist cyclistContent;
        [SerializeField]
        private CombinedPromotionPopupPack packContent;
        [SerializeField]
        private CombinedPromotionPopupBike bikePartsUpperContent;
        [SerializeField]
        private CombinedPromotionPopupBoosters boosterUpperContent;
        [SerializeField]
        private CombinedPromotionPopupSmallItem softUpperContent;
        [SerializeField]
        private CombinedPromotionPopupSmallItem hardUpperContent;
        [SerializeField]
        private CombinedPromotionPopupSmallItem staminaUpperContent;
        [SerializeField]
        private CombinedPromotionPopupSmallItem spinTokenUpperContent;
        [SerializeField]
        private CombinedPromotionPopupBikeSingle bikePartsUpperContent_Additional;
        [SerializeField]
        private CombinedPromotionPopupBoostersSingle boosterUpperContent_Additional;
        [SerializeField]
        private CombinedPromotionPopupSmallItem softUpperContent_Additional;
        [SerializeField]
        private CombinedPromotionPopupSmallItem hardUpperContent_Additional;
        [SerializeField]
        private CombinedPromotionPopupSmallItem staminaUpperContent_Additional;
        [SerializeField]
        private CombinedPromotionPopupSmallItem spinTokenUpperContent_Additional;

        /// <summary>
        /// Cached end time used by the countdown; Update copies data.PromotionEndTime into it on
        /// each tick, so a changed end time on the data shows up within a second.
        /// </summary>
        protected DateTime promotionEnd;
        /// <summary>
        /// Seconds until the next countdown refresh. Setup zeroes it so the first Update after
        /// Setup refreshes at once.
        /// </summary>
        protected float updateTimer;

        PromotionData data;
        /// <summary>
        /// Snapshots of data.CyclistIdDataToGive and data.CyclistTrainingData taken in Setup, with
        /// -1 meaning no snapshot yet. Update compares them with the live values to notice that the
        /// data object changed in place.
        /// </summary>
        int cyclistDataCheck = -1;
        int cyclistTrainingDataCheck = -1;
        /// <summary>
        /// The promotion last given to Setup, or null if none was given.
        /// </summary>
        public PromotionData PromotionData {
            get { return data; }
        }
        void Update() {
            if(timeDependencyParent.activeSelf) {
                // Counts down only while the time-dependent part is active. Unscaled time keeps
                // the countdown running when Time.timeScale is 0.
                updateTimer -= Time.unscaledDeltaTime;
                if(updateTimer <= 0f) {
                    // Adding 1 rather than resetting keeps a steady one-second cadence: after a
                    // 1.2 s frame the timer sits at -0.2, and this makes it 0.8.
                    updateTimer += 1;
                    if(data != null) {
                        if(promotionEnd != data.PromotionEndTime) {
                            promotionEnd = data.PromotionEndTime;
                        }
                    }
                    // A negative span means the promotion has ended, and the whole entry is hidden
                    // instead of showing a negative time.
                    TimeSpan span = promotionEnd.Subtract(ServerTime.Now);
                    if(span >= TimeSpan.Zero) {
                        timerLabel.text = Helpers.GetTimeLeftString(span);
                    } else {
                        this.gameObject.SetActive(false);
                    }
                }
            }
            // Runs every frame, not just on the one-second tick, so a change of cyclist or
            // training value rebuilds the entry on the next frame.
            if(data != null) {
                if(cyclistDataCheck != data.CyclistIdDataToGive || cyclistTrainingDataCheck != data.CyclistTrainingData) {
                    Setup(data);
                }
            }
        }
        /// <summary>
        /// Binds the entry to a promotion and rebuilds it. A null promotion, or one without
        /// StaticData, only stores the reference and zeroes the timer; the labels and widgets keep
        /// their previous content.
        /// </summary>
        public void Setup(PromotionData _data) {
            this.data = _data;
            updateTimer = 0f;
            if(data != null && data.StaticData != null) {
                promotionEnd = data.StaticData != null ? data.PromotionEndTime : ServerTime.Now;
                timeDependencyParent.gameObject.SetActive(true);
                cyclistDataCheck = data.CyclistIdDataToGive;
                cyclistTrainingDataCheck = data.CyclistTrainingData;

                // The price comes from StaticData. A positive in-game quantity takes precedence
                // over the real-money text (see SetupPrice).
                SetupPrice(data.StaticData.PriceQuantity, data.StaticData.PriceItemType, data.GetRealMoneyPrice());

                // The description must be set before SetPromotionContent, because the widget Setup
                // calls replace its {0}, {1} … placeholders in place through FillDescriptionParam.
                // A rerun of Setup restores the unfilled text first.
                additionalTextLabel.text = LocalizationManager.Instance.GetLocalizedString(data.GetPopupDescriptionId());
                titleLabel.text = LocalizationManager.Instance.GetLocalizedString(data.StaticData.TitleLocalizationId);

                SetPromotionContent();
                // The pin shows while the promotion history has not recorded this promotion's type
                // as seen.
                notificationPin.SetActive(!GameDataManager.Instance.PromotionHistory.WasGenericPromotionSeen(data.StaticData.Type));
            }
        }
        /// <summary>
        /// Callback given to the upper widgets. It replaces every occurrence of "{index}" in the
        /// current description; for example, index 0 with value "500" turns "Get {0} coins" into
        /// "Get 500 coins". Placeholders that no widget fills stay visible.
        /// </summary>
        void FillDescriptionParam(int index, string value) {
            additionalTextLabel.text = additionalTextLabel.text.Replace("{" + index + "}", value);
        }
        /// <summary>
        /// Button handler. With a promotion it opens the combined popup for it, passing true as the
        /// second argument. Without one it calls the wheel of fortune screen's token pack purchase
        /// with a null argument.
        /// </summary>
        public void TappedGeneric() {
            if(data != null) {
                ScreenManager.Instance.CombinedPromotionPopup.Setup(data, true);
            } else {
                (ScreenManager.Instance as TDFScreenManager).WheelOfFortuneScreen.PurchaseTokenPack(null);
            }
        }
        /// <summary>
        /// Shows either an in-game price (a number plus a coin or cash icon) or a real-money text.
        /// The price group is reactivated first so an earlier disableAnyPrices call doesn't leave
        /// it hidden. With disableAnyPrices true it is hidden again and nothing else changes.
        /// </summary>
        void SetupPrice(int ingameCurrencyPrice, string ingameCurrencyPriceType, string realMoneyPriceText, bool disableAnyPrices = false) {
            priceLabel.transform.parent.gameObject.SetActive(true);
            if(disableAnyPrices) {
                priceLabel.transform.parent.gameObject.SetActive(false);
            } else { 
                // A zero or negative in-game quantity falls back to the real-money label.
                if(ingameCurrencyPrice > 0) {
                    priceLabel.gameObject.SetActive(true);
                    priceIcon.gameObject.SetActive(true);
                    realMoneyPriceLabel.gameObject.SetActive(false);
                    priceLabel.text = ingameCurrencyPrice.ToString();
                    // Only the type string "C_SOFT" gets the coin sprite; any other type gets the
                    // cash sprite. A null type string throws here.
                    priceIcon.sprite = ingameCurrencyPriceType.Equals("C_SOFT") ? coinSprite : cashSprite;
                } else {
                    priceLabel.gameObject.SetActive(false);
                    priceIcon.gameObject.SetActive(false);
                    realMoneyPriceLabel.gameObject.SetActive(true);
                    realMoneyPriceLabel.text = realMoneyPriceText;
                }
            }
        }
        /// <summary>
        /// Decides which reward widgets to show: upper ones for the main rewards and lower ones for
        /// the additional rewards. Upper bike parts, upper boosters and additional bike parts also
        /// need their special data to be non-null; the additional boosters check only the amount.
        /// Widgets are set up before visibility is applied, so an unused widget keeps stale content
        /// but is made inactive.
        /// </summary>
        private void SetPromotionContent() {
            bool showCyclist = data.StaticData.ShouldGiveCyclist;
            bool showPack = data.StaticData.ShouldGivePack;
            bool showBikePartsUpper = data.StaticData.BikePartsAmountToGive > 0 && data.BikePartsSpecialData != null;
            bool showBoostersUpper = data.StaticData.BoostersAmountToGive > 0 && data.BoostersSpecialData != null;
            bool showSoftUpper = data.StaticData.SoftCurrencyToGive > 0;
            bool showHardUpper = data.StaticData.HardCurrencyToGive > 0;
            bool showStaminaUpper = data.StaticData.StaminaToGive > 0;
            bool showSpinTokenUpper = data.StaticData.SpinTokensAmountToGive > 0;

            bool showBikePartsLower = data.StaticData.AdditionalBikePartsAmountToGive > 0 && data.AdditionalBikePartsSpecialData != null;
            bool showBoostersLower = data.StaticData.AdditionalBoostersAmountToGive > 0;
            bool showSoftLower = data.StaticData.AdditionalSoftCurrencyToGive > 0;
            bool showHardLower = data.StaticData.AdditionalHardCurrencyToGive > 0;
            bool showStaminaLower = data.StaticData.AdditionalStaminaToGive > 0;
            bool showSpinTokenLower = data.StaticData.AdditionalSpinTokensAmountToGive > 0;

            // Only the upper widgets receive FillDescriptionParam; the additional ones get null
            // and so add nothing to the description.
            if(showCyclist) {
                cyclistContent.Setup(data, FillDescriptionParam, true);
            }
            if(showPack) {
                packContent.Setup(data, FillDescriptionParam);
            }
            if(showBikePartsUpper) {
                bikePartsUpperContent.Setup(data, FillDescriptionParam, false);
            }
            if(showBoostersUpper) {
                boosterUpperContent.Setup(data.BoostersSpecialData, FillDescriptionParam);
            }
            if(showSoftUpper) {
                softUpperContent.Setup(data.StaticData.SoftCurrencyToGive, FillDescriptionParam);
            }
            if(showHardUpper) {
                hardUpperContent.Setup(data.StaticData.HardCurrencyToGive, FillDescriptionParam);
            }
            if(showStaminaUpper) {
                staminaUpperContent.Setup(data.StaticData.StaminaToGive, FillDescriptionParam);
            }
            if(showSpinTokenUpper) {
                spinTokenUpperContent.Setup(data.StaticData.SpinTokensAmountToGive, FillDescriptionParam);
            }

            if(showBikePartsLower) {
                bikePartsUpperContent_Additional.Setup(data, null, true);
            }
            if(showBoostersLower) {
                boosterUpperContent_Additional.Setup(data.AdditionalBoostersSpecialData, null);
            }
            if(showSoftLower) {
                softUpperContent_Additional.Setup(data.StaticData.AdditionalSoftCurrencyToGive, null);
            }
            if(showHardLower) {
                hardUpperContent_Additional.Setup(data.StaticData.AdditionalHardCurrencyToGive, null);
            }
            if(showStaminaLower) {
                staminaUpperContent_Additional.Setup(data.StaticData.AdditionalStaminaToGive, null);
            }
            if(showSpinTokenLower) {
                spinTokenUpperContent_Additional.Setup(data.StaticData.AdditionalSpinTokensAmountToGive, null);
            }
            // The upper group is active when at least one upper reward is shown.
            upperContentsParent.gameObject.SetActive(showCyclist || showPack || showBikePartsUpper || showBoostersUpper || showSoftUpper || showHardUpper || showStaminaUpper || showSpinTokenUpper);

            cyclistContent.gameObject.SetActive(showCyclist);
            packContent.gameObject.SetActive(showPack);
            bikePartsUpperContent.gameObject.SetActive(showBikePartsUpper);
            boosterUpperContent.gameObject.SetActive(showBoostersUpper);
            softUpperContent.gameObject.SetActive(showSoftUpper);
            hardUpperContent.gameObject.SetActive(showHardUpper);
            staminaUpperContent.gameObject.SetActive(showStaminaUpper);
            spinTokenUpperContent.gameObject.SetActive(showSpinTokenUpper);

            bikePartsUpperContent_Additional.gameObject.SetActive(showBikePartsLower);
            boosterUpperContent_Additional.gameObject.SetActive(showBoostersLower);
            softUpperContent_Additional.gameObject.SetActive(showSoftLower);
            hardUpperContent_Additional.gameObject.SetActive(showHardLower);
            staminaUpperContent_Additional.gameObject.SetActive(showStaminaLower);
            spinTokenUpperContent_Additional.gameObject.SetActive(showSpinTokenLower);

            // Orders the shown upper widgets by sibling index through SetCorrectPosition and
            // counts them. The call order below determines the final order, and the resulting
            // value equals the number of shown upper widgets.
            int priorityOfMainContent = 0;
            if(showCyclist)
                priorityOfMainContent = CombinedPromotionMainHub.SetCorrectPosition(priorityOfMainContent, cyclistContent.transform);

            if(showPack)
                priorityOfMainContent = CombinedPromotionMainHub.SetCorrectPosition(priorityOfMainContent, packContent.transform);

            if(showBikePartsUpper)
                priorityOfMainContent = CombinedPromotionMainHub.SetCorrectPosition(priorityOfMainContent, bikePartsUpperContent.transform);

            if(showHardUpper)
                priorityOfMainContent = CombinedPromotionMainHub.SetCorrectPosition(priorityOfMainContent, hardUpperContent.transform);

            if(showSoftUpper)
                priorityOfMainContent = CombinedPromotionMainHub.SetCorrectPosition(priorityOfMainContent, softUpperContent.transform);

            if(showSpinTokenUpper)
                priorityOfMainContent = CombinedPromotionMainHub.SetCorrectPosition(priorityOfMainContent, spinTokenUpperContent.transform);

            if(showBoostersUpper)
                priorityOfMainContent = CombinedPromotionMainHub.SetCorrectPosition(priorityOfMainContent, boosterUpperContent.transform);

            if(showStaminaUpper)
                priorityOfMainContent = CombinedPromotionMainHub.SetCorrectPosition(priorityOfMainContent, staminaUpperContent.transform);

            // The description is shown only with zero or one upper widget, for example a promotion
            // that gives only a cyclist. With two or more, it is hidden.
            additionalTextParent.SetActive(priorityOfMainContent <= 1);

            // While the description is visible, a spacing of -150 pulls consecutive layout
            // children 150 units together; otherwise the spacing is 0.
            layoutGroup.spacing = additionalTextParent.activeSelf ? -150f : 0f;
            lowerContentsParent.gameObject.SetActive(showBikePartsLower || showBoostersLower || showSoftLower || showHardLower || showStaminaLower || showSpinTokenLower);
            // The description's lower anchor rises to 33% of its parent's height when the lower
            // group is visible, leaving room below it, and drops to 3% otherwise. The 3% left
            // margin is fixed.
            additionalTextLabel.rectTransform.anchorMin = new Vector2(0.03f, lowerContentsParent.activeSelf ? 0.33f : 0.03f);
        }
        /// <summary>
        /// Creates a cyclist card from the prefab as the first child of the parent, optionally
        /// presets its training to trainingLevel, and builds it for display.
        /// </summary>
        public static CyclistCardView SetupCyclistCardWithSpecificTrainingLevel(GameObject cyclistCardPrefab, GameObject cyclistPromotionParent, CyclistData cyclistPromotionData, int trainingLevel) {
            CyclistCardView view = Instantiate(cyclistCardPrefab, cyclistPromotionParent.transform).GetComponent<CyclistCardView>();
            view.transform.SetAsFirstSibling();
            // Stretches the card over the whole parent: anchors cover 0..1 on both axes, vertical
            // offsets become 0, and the existing horizontal offsets are kept.
            RectTransform obj_transform = view.GetComponent<RectTransform>();
            if(obj_transform != null) {
                obj_transform.anchorMin = Vector2.zero;
                obj_transform.anchorMax = new Vector2(1f, 1f);
                obj_transform.anchoredPosition = Vector2.zero;
                obj_transform.offsetMin = new Vector2(obj_transform.offsetMin.x, 0f);
                obj_transform.offsetMax = new Vector2(obj_transform.offsetMax.x, 0f);
            }

            //  Setup Training specific Level
            int trainingIndex = (int)cyclistPromotionData.StaticData.LeagueLevel - 1;
            // LeagueLevel is 1-based here, so league 1 reads TrainingStaticDataList[0]. The preset
            // applies only when the manager and list exist, the list has more than one entry, and
            // trainingLevel is between 1 and that league's entry count. For example, trainingLevel
            // 3 uses the stats of entry [trainingIndex][2]. Otherwise the card is built with the
            // cyclist's existing training data.
            if(TrainingManager.Instance != null && TrainingManager.Instance.TrainingStaticDataList != null && (TrainingManager.Instance.TrainingStaticDataList.Count > 1) && trainingLevel > 0 && trainingLevel <= TrainingManager.Instance.TrainingStaticDataList[trainingIndex].Count) {
                cyclistPromotionData.SetPredefinedTrainingData(new TrainingBenefits(null, trainingLevel, TrainingManager.Instance.TrainingStaticDataList[trainingIndex][trainingLevel - 1].Benefits.Stats));
            }

            // The card is flagged for the scouting popup before it is built. Its action button is
            // disabled afterwards, so tapping that button does nothing.
            view.IsForScoutingPopup = true;
            view.buildCard(cyclistPromotionData, true);
            view.actionButton.enabled = false;
            view.ShowBottomLevelValue();
            return view;
        }
    }
}

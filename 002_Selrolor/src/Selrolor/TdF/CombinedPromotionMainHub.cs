/*
 * Drives a rotating promotion teaser. Every exchangeContentTime seconds of game time it moves to
 * the next ongoing player promotion in ascending PromotionId order, wrapping to the lowest after
 * the highest, and hides the container when none is found. A switch plays the Animator's "Flip"
 * state and, 0.25 s later in a coroutine, loads the new promotion's title, end time and reward
 * widgets. Separately, once per real second, it refreshes the countdown and the price. A click
 * opens the combined promotion popup for the shown promotion and forces a rotation on the next
 * frame. The static SetCorrectPosition is shared with the shop entry for ordering reward widgets.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Selrolor.TdF {
    public class CombinedPromotionMainHub : MonoBehaviour {
        [SerializeField]
        private GameObject container;
        [SerializeField]
        private TMPro.TextMeshProUGUI promotionNameLabel;
        [SerializeField]
        private TMPro.TextMeshProUGUI promotionTimerLabel;
        [SerializeField]
        private Text promotionPriceLabel;
        [SerializeField]
        private TMPro.TextMeshProUGUI promotionPriceIngameCurrencyLabel;
        [SerializeField]
        private Image promotionPriceIconImage;
        [SerializeField]
        private Sprite coinSprite;
        [SerializeField]
        private Sprite cashSprite;

        [SerializeField]
        private GameObject upperContentsParent;
        [SerializeField]
        private GameObject lowerContentsParent;
        [SerializeField]
        private CombinedPromotionPopupCyclistSimple cyclistContent;
        [SerializeField]
        private CombinedPromotionPopupPack packContent;
        [SerializeField]
        private CombinedPromotionPopupBikeSingle bikePartsUpperContent;
        [SerializeField]
        private CombinedPromotionPopupBoostersSingle boosterUpperContent;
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
        /// Seconds of game time each promotion stays on show before rotating; the inspector limits
        /// it to 1..100.
        /// </summary>
        [SerializeField]
        [Range(1, 100)]
        private float exchangeContentTime;
        /// <summary>
        /// The promotion currently displayed, set by SetContent. It is null until the first swap
        /// finishes, or when the chosen id isn't found.
        /// </summary>
        PromotionData promotionData;
        Animator animatorComponent;
        /// <summary>
        /// Id of the displayed promotion, or -1 before any has been chosen. SetNewContent treats a
        /// negative value as "start from the lowest ongoing id".
        /// </summary>
        int currentPromotionId = -1;
        /// <summary>
        /// Counts down in scaled time to the next rotation; setting it to 0 makes the next Update
        /// rotate.
        /// </summary>
        float exchangeContentTimer;
        /// <summary>
        /// End time of the displayed promotion, copied once in SetContent.
        /// </summary>
        System.DateTime dateTimeToUpdateTimer;
        /// <summary>
        /// Counts down in unscaled time to the next countdown and price refresh.
        /// </summary>
        float updateTimerTimer;
        /// <summary>
        /// Registers the click handler on the container's Button and picks the first promotion
        /// right away. The container needs a Button and this object an Animator, since both are
        /// used without null checks.
        /// </summary>
        void Awake() {
            container.GetComponent<Button>().onClick.AddListener(ClickedPromotion);
            animatorComponent = gameObject.GetComponent<Animator>();
            exchangeContentTimer = exchangeContentTime;
            SetNewContent();
        }
        /// <summary>
        /// Unity calls OnEnable after Awake, so this overrides the value set there. Each enable
        /// therefore triggers a rotation on the first Update.
        /// </summary>
        void OnEnable() {
            exchangeContentTimer = 0f;
        }
        void Update() {
            // Rotation uses scaled time and pauses when Time.timeScale is 0, while the countdown
            // below runs on unscaled time. Adding the interval back instead of resetting keeps the
            // average period at exactly exchangeContentTime.
            exchangeContentTimer -= Time.deltaTime;
            if(exchangeContentTimer <= 0) {
                exchangeContentTimer += exchangeContentTime;
                SetNewContent();
            }
            updateTimerTimer -= Time.unscaledDeltaTime;
            if(updateTimerTimer <= 0f) {
                updateTimerTimer += 1;
                // Before the first SetContent the end time is default(DateTime), which gives a
                // negative span and shows zeros.
                TimeSpan span = dateTimeToUpdateTimer.Subtract(ServerTime.Now);
                if(span >= TimeSpan.Zero) {
                    promotionTimerLabel.text = Helpers.GetTimeLeftString(span);
                } else {
                    promotionTimerLabel.text = "00:00:00";
                }

                // The price is refreshed every second, so a change in the promotion's price or
                // real-money text appears without a new swap.
                if(promotionData != null && promotionData.StaticData != null) {
                    SetupPrice(promotionData.StaticData.PriceQuantity, promotionData.StaticData.PriceItemType, promotionData.GetRealMoneyPrice());
                }
            }
        }
        /// <summary>
        /// Does nothing while a mandatory tutorial runs. Otherwise it looks up the player promotion
        /// whose StaticData.Id equals currentPromotionId and opens the popup with it if one is
        /// found. In either case it zeroes the rotation timer so the next Update moves on.
        /// </summary>
        public void ClickedPromotion() {
            if(!TutorialController.IsMandatoryTutorialInProgress()) {
                var data = GameDataManager.Instance.PlayerStateData.CurrentPlayerPromotions.Find(p => p.StaticData.Id == currentPromotionId);
                if(data != null) {
                    ScreenManager.Instance.CombinedPromotionPopup.Setup(data, false, true);
                }
                exchangeContentTimer = 0f;
            }
        }
        /// <summary>
        /// Picks the next promotion to show. From a negative current id it takes the lowest ongoing
        /// id; otherwise it takes the smallest ongoing id above the current one. If there is none,
        /// the next pass of the loop, now starting from -1, falls back to the lowest. For example,
        /// with ongoing ids 3, 5 and 9 and current 9, pass one finds nothing and pass two returns
        /// 3. Only an id above 0 ends the search; after eight passes without one, the result is -1.
        /// </summary>
        void SetNewContent() {
            int newPromotionId = currentPromotionId;
            int safeLockCounter = 8; //  After this many attempts, no new promotion will be found, meaning we should  close the container
            do {
                if(newPromotionId < 0) {
                    newPromotionId = GetFirstPromotionAvailable();
                } else {
                    newPromotionId = -1;
                    var promotions = GameDataManager.Instance.PlayerStateData.CurrentPlayerPromotions.FindAll(p => p.PromotionStillOngoing());
                    if(promotions != null && promotions.Count > 0) {
                        // Sorting by PromotionId makes the first id above the current one the next
                        // in order.
                        promotions = System.Linq.Enumerable.ToList(System.Linq.Enumerable.OrderBy(promotions, p => p.PromotionId));
                        for(int i = 0; i < promotions.Count; i++) {
                            if(promotions[i].PromotionId > currentPromotionId) {
                                newPromotionId = promotions[i].PromotionId;
                                break;
                            }
                        }
                    }
                }
                if(newPromotionId > 0) {
                    break;
                } else {
                    if(safeLockCounter <= 1) {
                        newPromotionId = -1;
                        break;
                    } else {
                        safeLockCounter--;
                    }
                }
            } while(safeLockCounter > 0);
            // With nothing found the whole container is hidden; SetContent activates it again when
            // a later swap finds a promotion. If the id found equals the current one, no other
            // ongoing promotion was picked, and nothing animates.
            if(newPromotionId == -1) {
                container.SetActive(false);
            } else if(currentPromotionId != newPromotionId) {
                // The Flip animation starts at once, while the content swap waits 0.25 s in
                // ExchangeContent.
                animatorComponent.Play("Flip");
                StartCoroutine(ExchangeContent(newPromotionId));
            }
        }
        /// <summary>
        /// Returns the lowest PromotionId among ongoing promotions, or -1 if none is ongoing.
        /// </summary>
        int GetFirstPromotionAvailable() {
            var promotions = GameDataManager.Instance.PlayerStateData.CurrentPlayerPromotions.FindAll(p => p.PromotionStillOngoing());
            if(promotions != null && promotions.Count > 0) {
                promotions = System.Linq.Enumerable.ToList(System.Linq.Enumerable.OrderBy(promotions, p => p.PromotionId));
                return promotions[0].PromotionId;
            }
            return -1;
        }
        /// <summary>
        /// WaitForSeconds uses scaled time, so the swap delay follows the game's time scale.
        /// Zeroing updateTimerTimer makes the next Update refresh the countdown and price for the
        /// new promotion at once.
        /// </summary>
        IEnumerator ExchangeContent(int promotionId) {
            yield return new WaitForSeconds(0.25f);
            updateTimerTimer = 0f;
            SetContent(promotionId);
            yield return null;
        }
        /// <summary>
        /// Stores the id even when no promotion with it exists. In that case promotionData becomes
        /// null, which stops the price refresh, and the labels, timer target and widgets keep
        /// showing the previous promotion.
        /// </summary>
        void SetContent(int promotionId) {
            currentPromotionId = promotionId;
            promotionData = GameDataManager.Instance.PlayerStateData.CurrentPlayerPromotions.Find(p => p.PromotionId == currentPromotionId);
            if(promotionData != null) {
                container.SetActive(true);
                promotionNameLabel.text = global::TdF.Localization.LocalizationManager.Instance.GetLocalizedString(promotionData.StaticData.TitleLocalizationId);
                dateTimeToUpdateTimer = promotionData.PromotionEndTime;
                SetPromotionContent();
            }
        }
        /// <summary>
        /// Uses the same selection as the shop entry, except that additional boosters also need
        /// their special data and no widget gets a description callback.
        /// </summary>
        private void SetPromotionContent() {
            bool showCyclist = promotionData.StaticData.ShouldGiveCyclist;
            bool showPack = promotionData.StaticData.ShouldGivePack;
            bool showBikePartsUpper = promotionData.StaticData.BikePartsAmountToGive > 0 && promotionData.BikePartsSpecialData != null;
            bool showBoostersUpper = promotionData.StaticData.BoostersAmountToGive > 0 && promotionData.BoostersSpecialData != null;
            bool showSoftUpper = promotionData.StaticData.SoftCurrencyToGive > 0;
            bool showHardUpper = promotionData.StaticData.HardCurrencyToGive > 0;
            bool showStaminaUpper = promotionData.StaticData.StaminaToGive > 0;
            bool showSpinTokenUpper = promotionData.StaticData.SpinTokensAmountToGive > 0;

            bool showBikePartsLower = promotionData.StaticData.AdditionalBikePartsAmountToGive > 0 && promotionData.AdditionalBikePartsSpecialData != null;
            bool showBoostersLower = promotionData.StaticData.AdditionalBoostersAmountToGive > 0 && promotionData.AdditionalBoostersSpecialData != null;
            bool showSoftLower = promotionData.StaticData.AdditionalSoftCurrencyToGive > 0;
            bool showHardLower = promotionData.StaticData.AdditionalHardCurrencyToGive > 0;
            bool showStaminaLower = promotionData.StaticData.AdditionalStaminaToGive > 0;
            bool showSpinTokenLower = promotionData.StaticData.AdditionalSpinTokensAmountToGive > 0;

            if(showCyclist) {
                cyclistContent.Setup(promotionData, null);
            }
            if(showPack) {
                packContent.Setup(promotionData, null);
            }
            if(showBikePartsUpper) {
                bikePartsUpperContent.Setup(promotionData, null, false);
            }
            if(showBoostersUpper) {
                boosterUpperContent.Setup(promotionData.BoostersSpecialData, null);
            }
            if(showSoftUpper) {
                softUpperContent.Setup(promotionData.StaticData.SoftCurrencyToGive, null);
            }
            if(showHardUpper) {
                hardUpperContent.Setup(promotionData.StaticData.HardCurrencyToGive, null);
            }
            if(showStaminaUpper) {
                staminaUpperContent.Setup(promotionData.StaticData.StaminaToGive, null);
            }
            if(showSpinTokenUpper) {
                spinTokenUpperContent.Setup(promotionData.StaticData.SpinTokensAmountToGive, null);
            }

            if(showBikePartsLower) {
                bikePartsUpperContent_Additional.Setup(promotionData, null, true);
            }
            if(showBoostersLower) {
                boosterUpperContent_Additional.Setup(promotionData.AdditionalBoostersSpecialData, null);
            }
            if(showSoftLower) {
                softUpperContent_Additional.Setup(promotionData.StaticData.AdditionalSoftCurrencyToGive, null);
            }
            if(showHardLower) {
                hardUpperContent_Additional.Setup(promotionData.StaticData.AdditionalHardCurrencyToGive, null);
            }
            if(showStaminaLower) {
                staminaUpperContent_Additional.Setup(promotionData.StaticData.AdditionalStaminaToGive, null);
            }
            if(showSpinTokenLower) {
                spinTokenUpperContent_Additional.Setup(promotionData.StaticData.AdditionalSpinTokensAmountToGive, null);
            }
            // Group visibility is set before the individual widgets; a group is active when at
            // least one of its widgets is.
            upperContentsParent.gameObject.SetActive(showCyclist || showPack || showBikePartsUpper || showBoostersUpper || showSoftUpper || showHardUpper || showStaminaUpper || showSpinTokenUpper);
            lowerContentsParent.gameObject.SetActive(showBikePartsLower || showBoostersLower || showSoftLower || showHardLower || showStaminaLower || showSpinTokenLower);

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

            // Orders the shown upper widgets by sibling index; see SetCorrectPosition for how call
            // order maps to the final order.
            int priorityOfMainContent = 0;
            if(showCyclist)
                priorityOfMainContent = SetCorrectPosition(priorityOfMainContent, cyclistContent.transform);

            if(showPack)
                priorityOfMainContent = SetCorrectPosition(priorityOfMainContent, packContent.transform);

            if(showBikePartsUpper)
                priorityOfMainContent = SetCorrectPosition(priorityOfMainContent, bikePartsUpperContent.transform);

            if(showHardUpper)
                priorityOfMainContent = SetCorrectPosition(priorityOfMainContent, hardUpperContent.transform);

            if(showSoftUpper)
                priorityOfMainContent = SetCorrectPosition(priorityOfMainContent, softUpperContent.transform);

            if(showSpinTokenUpper)
                priorityOfMainContent = SetCorrectPosition(priorityOfMainContent, spinTokenUpperContent.transform);

            if(showBoostersUpper)
                priorityOfMainContent = SetCorrectPosition(priorityOfMainContent, boosterUpperContent.transform);

            if(showStaminaUpper)
                priorityOfMainContent = SetCorrectPosition(priorityOfMainContent, staminaUpperContent.transform);
        }
        /// <summary>
        /// Moves tr to the front of its siblings and returns the running count plus one; the third
        /// widget placed is instead moved to index 2. For example, calls with A, B and C give A,
        /// then B A, then C B A, and C moving to index 2 gives B A C; a fourth call with D gives D
        /// B A C. Callers pass 0 first and feed each result back in.
        /// </summary>
        public static int SetCorrectPosition(int priorityOfMainContent, Transform tr) {
            tr.SetAsFirstSibling();
            priorityOfMainContent += 1;
            if(priorityOfMainContent == 3)
                tr.SetSiblingIndex(2);
            return priorityOfMainContent;
        }
        /// <summary>
        /// A positive in-game quantity shows the number with a coin icon for "C_SOFT" and a cash
        /// icon for any other type; zero or less shows the real-money text instead. A null type
        /// string with a positive price throws.
        /// </summary>
        void SetupPrice(int ingameCurrencyPrice, string ingameCurrencyPriceType, string realMoneyPriceText) {
            if(ingameCurrencyPrice > 0) {
                promotionPriceIngameCurrencyLabel.gameObject.SetActive(true);
                promotionPriceIconImage.gameObject.SetActive(true);
                promotionPriceLabel.gameObject.SetActive(false);
                promotionPriceIngameCurrencyLabel.text = ingameCurrencyPrice.ToString();
                promotionPriceIconImage.sprite = ingameCurrencyPriceType.Equals("C_SOFT") ? coinSprite : cashSprite;
            } else {
                promotionPriceIngameCurrencyLabel.gameObject.SetActive(false);
                promotionPriceIconImage.gameObject.SetActive(false);
                promotionPriceLabel.gameObject.SetActive(true);
                promotionPriceLabel.text = realMoneyPriceText;
            }
        }
    }
}

/*
 * Shows one clan member's bike-part request as a list row, and lets the local player donate one
 * matching part to it. SetData is the single entry point: it derives the per-donation reward, the
 * accumulated count, the part image, the countdown and the button state from the request data,
 * then re-attaches the click listener. A click bumps a local counter, credits soft currency
 * (removing the part in that call's callback), appends a donation record to the player profile,
 * and calls SetData again so the row shows the new count. The countdown runs as a coroutine that
 * OnDisable stops.
 */
using DG.Tweening;
using Selrolor.Belvinia.Entities;
using System;
using System.Collections;
using System.Collections.Generic;
using TdF.Localization;
using TdF.Player;
using TdF.ResourcesManagement;
using FenvaLin.ResourcesManagement.Loading;
using UnityEngine;
using UnityEngine.UI;

namespace Selrolor.TdF
{
    public class ClanMarketElementView : MonoBehaviour
    {
        #region Constants

        /// <summary>
        /// Frame images are shifted right by this many units on anchored x; wheel images are scaled
        /// to WHEELS_IMAGE_SCALE instead.
        /// </summary>
        private const int PEDALS_IMAGE_OFFSET = 25;
        private const float WHEELS_IMAGE_SCALE = 0.76f;

        #endregion

        #region Fields

        private Action<ClanMarketElementData> onDonateClickAction;

        [SerializeField]
        private TMPro.TextMeshProUGUI membersName;
        [SerializeField]
        private TMPro.TextMeshProUGUI bikePartName;
        [SerializeField]
        private TMPro.TextMeshProUGUI donatedAndRequestedPartsCount;
        [SerializeField]
        private Image bikePartImage;
        [SerializeField]
        private Button donateButton;
        [SerializeField]
        private TMPro.TextMeshProUGUI statusText;
        [SerializeField]
        private Sprite activeButtonSprite;
        [SerializeField]
        private Sprite fullfilledButtonSprite;
        [SerializeField]
        private Sprite cantDonateButtonSprite;
        [SerializeField]
        private TMPro.TextMeshProUGUI timer;
        [SerializeField]
        private GameObject timerContainer;

        /// <summary>
        /// Handle of the running countdown, kept so OnDisable can stop it.
        /// </summary>
        private Coroutine timeCoroutine;

        private ClanMarketElementData providedElementData;
        private BikePartItem referencedBikePart;
        /// <summary>
        /// Soft-currency reward per donated part, recomputed on every SetData.
        /// </summary>
        private int costOfSingleDonation;
        /// <summary>
        /// Donations made from this row since it was created; added to the received count so the
        /// row updates at once, without fresh data for the request.
        /// </summary>
        private int donationClicks;

        #endregion

        #region Unity Life Cycle

        /// <summary>
        /// Stopping here means a row that is disabled and enabled again keeps its last timer text
        /// until SetData runs again.
        /// </summary>
        private void OnDisable()
        {
            if (timeCoroutine != null)
            {
                StopCoroutine(timeCoroutine);
            }
        }

        #endregion

        #region Public Methods

        public void SetData(ClanMarketElementData data)
        {
            // SetData is also called after every donation click, so old listeners are cleared
            // first; SetButtonListener at the end adds exactly one back.
            donateButton.onClick.RemoveAllListeners();
            providedElementData = data;

            // Runs on every call, including refreshes, so the local player's own request keeps
            // being moved to the top of its parent.
            IfPlayersRequestPlaceAsFirstSibling(providedElementData.IdOfRequester);

            // Adds 1 to the divisor only when zero parts were requested, so the division below
            // never divides by zero. Example: cost 300 with 3 requested gives 100 per donation;
            // cost 300 with 0 requested gives 300.
            int alreadyDonationsPlusCurrentRequest = 0;
            if (data.AmmountOfRequestedParts == 0)
            {
                alreadyDonationsPlusCurrentRequest++;
            }

            costOfSingleDonation = data.CostInSoftCurrency / (data.AmmountOfRequestedParts + alreadyDonationsPlusCurrentRequest);

            membersName.text = data.NameOfRequester;

            // Example: 2 received from data plus 1 local click shows "3/3"; with 4 received and 1
            // click the count is capped and still shows "3/3".
            int ammountOfAccumulatedParts = data.AmmountOfReceivedParts + donationClicks;

            if (ammountOfAccumulatedParts > data.AmmountOfRequestedParts)
            {
                ammountOfAccumulatedParts = data.AmmountOfRequestedParts;
            }

            donatedAndRequestedPartsCount.text = ammountOfAccumulatedParts.ToString() +
                "/" + data.AmmountOfRequestedParts.ToString();

            // The part is looked up by its name; if the lookup fails or the item is not a
            // BikePartItem, the image is not loaded, the level label is empty and
            // PlayerHasNeededBikePart returns false.
            referencedBikePart = ItemDatabase.Instance.GetItem(data.NameOfBikePart) as BikePartItem;

            if (referencedBikePart != null)
            {
                SpriteLoader.LoadSprite(bikePartImage, referencedBikePart.BundleName, referencedBikePart.ImageName, false, false);

                if (referencedBikePart.Type == BikePartType.WHEEL)
                {
                    bikePartImage.transform.localScale = new Vector2(WHEELS_IMAGE_SCALE, WHEELS_IMAGE_SCALE);
                }
                else if (referencedBikePart.Type == BikePartType.FRAME)
                {
                    bikePartImage.rectTransform.anchoredPosition = new Vector2(PEDALS_IMAGE_OFFSET, 0f);
                }
            }

            bikePartName.text = referencedBikePart != null ? referencedBikePart.Level.ToString() + " lvl" : string.Empty;

            // True once received plus local clicks reaches or passes the requested amount.
            // Example: 3 requested, 2 received, 1 click gives 0 left, so the row counts as
            // fulfilled.
            bool fullfilled = (data.AmmountOfRequestedParts - (data.AmmountOfReceivedParts + donationClicks)) > 0 ? false : true;

            IfValidStartTimer(data.Ended, data.TimeOfRequest_ticks);

            SetButtonStatus(data.Ended, fullfilled, costOfSingleDonation);
            SetButtonListener();
        }

        #endregion

        #region Helper Methods

        /// <summary>
        /// Compares the requester id with the local profile id, so only the player's own request is
        /// moved to the first sibling position.
        /// </summary>
        private void IfPlayersRequestPlaceAsFirstSibling(string idOfRequester)
        {
            if (idOfRequester.Equals(PlayerProfile.Instance.GetProfile().Id))
            {
                transform.SetAsFirstSibling();
            }
        }

        /// <summary>
        /// Hides the timer for ended requests. Otherwise it derives the end time from the request
        /// time plus the configured minute limit and shows the time left.
        /// </summary>
        private void IfValidStartTimer(bool ended, long ticks)
        {
            if (ended)
            {
                timerContainer.SetActive(false);
            }
            else
            {
                timerContainer.SetActive(true);

                // One tick is 100 ns, so one minute is 600,000,000 ticks and one second (used
                // below) is 10,000,000.
                long endTime = ticks + (GameDataManager.Instance.ClanMarketTimeLimitations.minutesAfterRequestIsNotActive * 600_000_000L /*one minute in ticks*/);
                long timeToEnd = endTime - ServerTime.Now.Ticks;

                int secondsToEnd = (int)(timeToEnd / 10_000_000);

                int initialMinutesLeft = secondsToEnd / 60;

                // More than an hour left shows hours and minutes only and starts no coroutine.
                // Example: 82,800 s gives "23h : 00m". Exactly 3,600 s falls to the else branch
                // and shows "60m : 00s", but is not counted down, because the check below is
                // strict.
                if (secondsToEnd > 3600)
                {
                    int hoursLeft = initialMinutesLeft / 60;
                    int minutesWithoutHours = initialMinutesLeft % 60;
                    timer.text = hoursLeft.ToString() + "h : " + minutesWithoutHours.ToString("00") + "m";
                }
                else
                {
                    int secondsWithoutMinutes = secondsToEnd % 60;
                    timer.text = initialMinutesLeft.ToString() + "m : " + secondsWithoutMinutes.ToString("00") + "s";
                }

                // Only the last hour ticks down live. A negative remainder still starts the
                // coroutine, which skips its loop and goes straight to the dots.
                if (secondsToEnd < 3600)
                {
                    timeCoroutine = StartCoroutine(CountingTimeCoroutine(secondsToEnd));
                }
            }
        }

        /// <summary>
        /// Writes minutes and seconds once a second until secondsLeft drops below zero. It then
        /// adds a dot each second for ten seconds and hides the timer container. Example: 65 shows
        /// "1m : 05s", then "1m : 04s", and so on down to "0m : 00s".
        /// </summary>
        private IEnumerator CountingTimeCoroutine(int secondsLeft)
        {
            while (secondsLeft >= 0)
            {
                int minutesLeft = secondsLeft / 60;
                int secondsWithoutMinutes = secondsLeft % 60;
                timer.text = minutesLeft.ToString() + "m : " + secondsWithoutMinutes.ToString("00") + "s";
                secondsLeft -= 1;
                yield return new WaitForSeconds(1);
            }

            timer.text = ".";

            for (int i = 0; i < 10; i++)
            {
                yield return new WaitForSeconds(1);
                timer.text += ".";
            }

            timerContainer.SetActive(false);
        }

        /// <summary>
        /// Precedence: fulfilled wins over everything. For another member's request, an ended
        /// request shows the ended state; otherwise the state depends on whether the player owns
        /// the part. The player's own open request is never donatable and shows the "my request"
        /// text.
        /// </summary>
        private void SetButtonStatus(bool ended, bool fullfilled, int costOfSingleDonation)
        {
            if (fullfilled)
            {
                SetButtonFullfilledOrSelfRequestState();
                statusText.text = LocalizationManager.Instance.GetLocalizedString("ID_CLAN_MARKET_FULLFILLED");
            }
            else
            {
                if (!providedElementData.IdOfRequester.Equals(PlayerProfile.Instance.GetProfile().Id))
                {
                    if (!ended)
                    {
                        if (PlayerHasNeededBikePart())
                        {
                            SetButtonActiveState();
                            // The active label puts the reward from SetData on a second line below
                            // the localized donate text.
                            statusText.text = LocalizationManager.Instance.GetLocalizedString("ID_CLAN_MARKET_DONATE") + "\n" + costOfSingleDonation.ToString();
                        }
                        else
                        {
                            SetButtonDontHavePartState();
                            statusText.text = LocalizationManager.Instance.GetLocalizedString("ID_CLANS_MARKET_CANT_DONATE");
                        }
                    }
                    else
                    {
                        SetButtonEndedState();
                        statusText.text = LocalizationManager.Instance.GetLocalizedString("ID_CLAN_MARKET_REQUEST_ENDED");
                    }
                }
                else
                {
                    if (ended)
                    {
                        SetButtonEndedState();
                        statusText.text = LocalizationManager.Instance.GetLocalizedString("ID_CLAN_MARKET_REQUEST_ENDED");
                    }
                    else
                    {
                        SetButtonDontHavePartState();
                        statusText.text = LocalizationManager.Instance.GetLocalizedString("ID_CLANS_MARKET_MY_REQUEST");
                    }
                }
            }
        }

        private void SetButtonActiveState()
        {
            donateButton.interactable = true;
            donateButton.image.sprite = activeButtonSprite;
        }

        private void SetButtonFullfilledOrSelfRequestState()
        {
            donateButton.interactable = false;
            donateButton.image.sprite = fullfilledButtonSprite;
        }

        private void SetButtonEndedState()
        {
            donateButton.interactable = false;
            donateButton.image.sprite = cantDonateButtonSprite;
        }

        /// <summary>
        /// Sets the same disabled state and sprite as SetButtonEndedState; only the status text set
        /// by the caller differs.
        /// </summary>
        private void SetButtonDontHavePartState()
        {
            donateButton.interactable = false;
            donateButton.image.sprite = cantDonateButtonSprite;
        }

        /// <summary>
        /// Matches inventory by part type and level, not by item name; any count above zero allows
        /// donating.
        /// </summary>
        private bool PlayerHasNeededBikePart()
        {
            int currentPartCount = referencedBikePart != null ? PlayerInventory.Instance.GetAmountOfBikeParts(referencedBikePart.Type, referencedBikePart.Level) : 0;

            if (currentPartCount > 0)
            {
                return true;
            }

            return false;
        }

        private void SetButtonListener()
        {
            donateButton.onClick.AddListener(DonatedClickReaction);
        }

        /// <summary>
        /// Order matters: the click counter goes up before the refresh, so the SetData call at the
        /// end shows the new count and the fulfilled state.
        /// </summary>
        private void DonatedClickReaction()
        {
            donationClicks++;
            AddSoftCurrency_RemoveBikePartInCallback();
            MakeDonation();
            RefreshElementsView();
        }

        /// <summary>
        /// The bike part is removed only inside the AddCurrencies callback, and only if that
        /// callback reports proceed as true.
        /// </summary>
        private void AddSoftCurrency_RemoveBikePartInCallback()
        {
            PlayerInventory.Instance.AddCurrencies(costOfSingleDonation, 0, RemoveBikePartFromInventory, null, null);
        }

        /// <summary>
        /// On success, refreshes the top UI, removes one unit of the referenced item and sends an
        /// analytics design event named after the item with underscores stripped.
        /// </summary>
        private void RemoveBikePartFromInventory(bool proceed)
        {
            if (proceed)
            {
                (ScreenManager.Instance as TDFScreenManager).topUI.refresh();
                ItemsCollection itemsForRemove = new ItemsCollection();
                itemsForRemove.Add(referencedBikePart.ItemName, 1);
                PlayerInventory.Instance.RemoveItems(itemsForRemove, null, null, null);
                GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Club:MarketDonations:" + referencedBikePart.ItemName.Replace("_", string.Empty), 1f);
            }
        }

        /// <summary>
        /// Merges all six stored donation slots into one collection, appends a record for this
        /// donation (requester id, part name, current server ticks), then writes the collection
        /// back slot by slot.
        /// </summary>
        private void MakeDonation()
        {
            string donations0 = PlayerProfile.Instance.GetBikePartDonations(PlayerProfile.BikePartDonationType.DISK_ETAP_1);
            string donations1 = PlayerProfile.Instance.GetBikePartDonations(PlayerProfile.BikePartDonationType.DISK_ETAP_2);
            string donations2 = PlayerProfile.Instance.GetBikePartDonations(PlayerProfile.BikePartDonationType.DISK_ETAP_3);
            string donations3 = PlayerProfile.Instance.GetBikePartDonations(PlayerProfile.BikePartDonationType.DISK_ETAP_4);
            string donations4 = PlayerProfile.Instance.GetBikePartDonations(PlayerProfile.BikePartDonationType.DISK_ETAP_5);
            string donations5 = PlayerProfile.Instance.GetBikePartDonations(PlayerProfile.BikePartDonationType.DISK_ETAP_6);
            ClanMembersBikePartDonations data = new ClanMembersBikePartDonations();

            data.donations = new List<BikePartDonation>();

            // Each non-null slot is loaded into the same collection, so records from all slots
            // build up in one donations list.
            if (donations0 != null)
            {
                data.LoadFromJSON(donations0, true);
            }
            if (donations1 != null)
            {
                data.LoadFromJSON(donations1, true);
            }
            if (donations2 != null)
            {
                data.LoadFromJSON(donations2, true);
            }
            if (donations3 != null)
            {
                data.LoadFromJSON(donations3, true);
            }
            if (donations4 != null)
            {
                data.LoadFromJSON(donations4, true);
            }
            if (donations5 != null)
            {
                data.LoadFromJSON(donations5, true);
            }

            if (data != null && data.donations != null)
            {
                data.donations.Add(new BikePartDonation(providedElementData.IdOfRequester, providedElementData.NameOfBikePart, ServerTime.Now.Ticks));
            }
            else if (data == null)
            {
                data = new ClanMembersBikePartDonations();
                data.donations = new List<BikePartDonation>();
                data.donations.Add(new BikePartDonation(providedElementData.IdOfRequester, providedElementData.NameOfBikePart, ServerTime.Now.Ticks));
            }
            else if (data.donations == null)
            {
                data.donations = new List<BikePartDonation>();
                data.donations.Add(new BikePartDonation(providedElementData.IdOfRequester, providedElementData.NameOfBikePart, ServerTime.Now.Ticks));
            }

            // SaveToJSON is called with the slot index 0 to 5, each result going to the matching
            // slot; slot 1 is written last and is the only write that passes true.
            PlayerProfile.Instance.SetBikePartDonations(data.SaveToJSON(1), PlayerProfile.BikePartDonationType.DISK_ETAP_2, false);
            PlayerProfile.Instance.SetBikePartDonations(data.SaveToJSON(2), PlayerProfile.BikePartDonationType.DISK_ETAP_3, false);
            PlayerProfile.Instance.SetBikePartDonations(data.SaveToJSON(3), PlayerProfile.BikePartDonationType.DISK_ETAP_4, false);
            PlayerProfile.Instance.SetBikePartDonations(data.SaveToJSON(4), PlayerProfile.BikePartDonationType.DISK_ETAP_5, false);
            PlayerProfile.Instance.SetBikePartDonations(data.SaveToJSON(5), PlayerProfile.BikePartDonationType.DISK_ETAP_6, false);
            PlayerProfile.Instance.SetBikePartDonations(data.SaveToJSON(0), PlayerProfile.BikePartDonationType.DISK_ETAP_1, true);
        }

        /// <summary>
        /// Re-runs SetData with the stored data: listeners, counts, timer and button state are all
        /// rebuilt.
        /// </summary>
        private void RefreshElementsView()
        {
            SetData(providedElementData);
        }

        #endregion
    }
}

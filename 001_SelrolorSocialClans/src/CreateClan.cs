/*
 * Drives the create-clan screen and submits a new clan. On enable it waits for the player profile
 * and then the player's currency, and starts Init once both the currency and the creation limits
 * are known. Init fills the price, trophy and location controls and continues into logo loading,
 * which picks the default logo, subscribes to logo and location changes and wires the create
 * button. The button either shows a not-enough-coins popup or validates the inputs and sends a
 * ClanBasicInfo to IClanCreateService. A non-empty clan ID leads to cost removal; when that
 * succeeds, the player becomes owner and the configured view opens.
 */
using Selrolor.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Selrolor.Social;
using TMPro;

namespace Selrolor.Social.Clans
{
    public class CreateClan : MonoBehaviour, IClanLogoListener
    {
        /// <summary>
        /// Receives the price, a second amount passed as 0, and a callback reporting whether the
        /// currency was taken. Without a listener, the owner flag and the view switch are never
        /// reached.
        /// </summary>
        public static Action<int, int, Action<bool>> RemoveClanCreationCostFromTheCurrentPlayer;
        /// <summary>
        /// Invoked right after cost removal is requested, without waiting for its result.
        /// </summary>
        public static Action ClanCreationCallback;

        /// <summary>
        /// View opened once the creation cost has been removed.
        /// </summary>
        [SerializeField]ClanView viewAfterCreation = ClanView.Chat;

        [SerializeField]
        InputField clanNameInput = null;
        [SerializeField]
        Image clanLogoImage = null;
        [SerializeField]
        Button browseClanLogosButton = null;
        [SerializeField]
        InputField clanDescriptionInput = null;
        [SerializeField]
        TwoButtonsRangeCarousel requiredTrophiesCarousel = null;
        [SerializeField]
        LocationCarousel clanLocationCarousel = null;
        [SerializeField]
        Button clanCreationButton = null;
        [SerializeField]
        Image loadingImage;

        [SerializeField]
        TextMeshProUGUI clanCreationPrice;
        
        [Inject]
        IClanLogoGetter ClanLogoGetter { get; set; }
        [Inject]
        IClanLogoNotifier ClanLogoNotifier { get; set; }
        [Inject]
        ILocationGetter LocationGetter { get; set; }
        [Inject]
        ILocationSetter LocationSetter { get; set; }
        [Inject]
        ICurrentPlayerInfoGetter PlayerInfoGetter { get; set; }
        [Inject]
        ICurrentPlayerInfoSetter PlayerInfoSetter { get; set; }
        [Inject]
        IClanCreateService ClanCreateService { get; set; }
        [Inject]
        IPopup Popup { get; set; }
        [Inject]
        ILocalizationService LocalizationService { get; set; }
        [Inject]
        IClanInfoGetter ClanInfoGetter { get; set; }
        [Inject]
        IUpdateCurrencyUI UpdateCurrencyUI { get; set; }

        /// <summary>
        /// The logo chosen through the notifier or set from the default. Its ID goes into the new
        /// clan.
        /// </summary>
        ClanLogoInfo clanLogoInfo;
        string clanName = string.Empty;
        string clanDescription = string.Empty;
        ClanCreationInfo clanCreationInfo;
        
        /// <summary>
        /// -1 means no currency has been received yet. It is compared with ClanPrice to choose the
        /// button handler.
        /// </summary>
        float playerCurrencyAmount = -1;

        /// <summary>
        /// Kept from the service callback until the currency callback, so the new clan's view can
        /// be opened.
        /// </summary>
        string createdClanID = string.Empty;

        /// <summary>
        /// Set at the end of OnLogosReady. Later enables skip Init and only re-add the listeners
        /// that OnDisable removed.
        /// </summary>
        bool init;

        public void OnClanLogoChanged(ClanLogoInfo _clanLogoInfo)
        {
            clanLogoInfo = _clanLogoInfo;
            clanLogoImage.sprite = _clanLogoInfo.Logo;
        }

        private void OnEnable()
        {
 
            loadingImage.gameObject.SetActive(true);

            if (PlayerInfoGetter.IsPlayerProfileReady())
            {
                OnPlayerProfileLoaded();
            }
            else
            {
                PlayerInfoGetter.LoadPlayerProfile(OnPlayerProfileLoaded);
            }
        }

        void OnPlayerProfileLoaded()
        {
            // Init needs both the currency and clanCreationInfo. If the currency arrives before
            // the next line assigns clanCreationInfo, the check at the end of this method starts
            // Init; if it arrives later, OnPlayerCurrencyReceived starts it.
            PlayerInfoGetter.GetCurrentPlayerCurrency(OnPlayerCurrencyReceived);
            clanCreationInfo = ClanCreationInfo.Default;

            // This branch compares against the previously stored currency amount, because the new
            // currency request may not have answered yet.
            if (init) {
                ClanLogoNotifier.AddListener(OnClanLogoChanged);
                LocationSetter.AddListener(OnLocationChanged);
                if (clanCreationInfo.ClanPrice > playerCurrencyAmount)
                {
                    clanCreationButton.onClick.AddListener(OnTryToCreateWithoutEnoughCurrency);
                }
                else
                {
                    clanCreationButton.onClick.RemoveAllListeners();
                    clanCreationButton.onClick.AddListener(OnCreateClanClick);
                }
                return;
            }
            if (playerCurrencyAmount>=0)
            {
                Init();
            }
        }

        void OnPlayerCurrencyReceived(int _playerCurrencyAmount)
        {
            // A negative amount signals failure, and Init is not started from here.
            if(_playerCurrencyAmount<0)
            {
                Debug.LogError("The player currency couldn't be retrieved!!");
                return;
            }

            playerCurrencyAmount = _playerCurrencyAmount;
            if (clanCreationInfo != null)
            {
                Init();
            }
        }

        void Init()
        {
            clanCreationPrice.text = clanCreationInfo.ClanPrice.ToString();

            // The trophy carousel runs from 0 to MaxTrophies in steps of TrophiesIncrement, taken
            // from ClanCreationInfo.Default.
            requiredTrophiesCarousel.SetLimits(0, clanCreationInfo.MaxTrophies, clanCreationInfo.TrophiesIncrement);
            clanLocationCarousel.SetElements(LocationGetter.GetLocations());
            // The location carousel starts on the player's current location.
            clanLocationCarousel.SetCurrentElement(LocationGetter.GetCurrentLocationArrayIndex());

            if (ClanLogoGetter.AreLogosReady())
            {
                OnLogosReady(true);
            }
            else
            {
                ClanLogoGetter.LoadLogos(OnLogosReady);
            }

        }

        void OnLogosReady(bool _isSuccessful)
        {
            if (!_isSuccessful)
            {
                Debug.LogError("The logos couldn't be loaded from the server!!");
                return;
            }

            // The default logo arrives through a callback. Until then clanLogoInfo keeps its
            // previous value, which is null on the first run.
            ClanLogoGetter.GetDefaultLogo(
            (ClanLogoInfo _defaultLogoInfo) =>
            {
                if (_defaultLogoInfo == null)
                {
                    Debug.LogError("The default logo couldn't be loaded!!... Make sure that the logos are ready by calling IClanLogoGetter.AreLogosReady()");
                    return;
                }

                OnClanLogoChanged(_defaultLogoInfo);
            });

            ClanLogoNotifier.AddListener(OnClanLogoChanged);
            LocationSetter.AddListener(OnLocationChanged);                      

            // For example, a price of 10000 against 9999 coins gives the disabled look and the
            // popup handler. 10000 coins or more wires OnCreateClanClick.
            if (clanCreationInfo.ClanPrice > playerCurrencyAmount)
            {
                // Every state color takes the disabled color, so the button looks unavailable yet
                // still responds to clicks to show the popup.
                var currentColorBlock = clanCreationButton.colors;
                currentColorBlock.normalColor = currentColorBlock.disabledColor;
                currentColorBlock.highlightedColor = currentColorBlock.disabledColor;
                currentColorBlock.pressedColor = currentColorBlock.disabledColor;
                clanCreationButton.colors = currentColorBlock;
                clanCreationButton.onClick.AddListener(OnTryToCreateWithoutEnoughCurrency);
               
            }
            else
            {
                clanCreationButton.onClick.RemoveAllListeners();
                clanCreationButton.onClick.AddListener(OnCreateClanClick);
            }

            loadingImage.gameObject.SetActive(false);
            clanCreationPrice.text = clanCreationInfo.ClanPrice.ToString();
            init = true;
        }
        

        /// <summary>
        /// The location ID argument is not used. The carousel re-reads the current index from
        /// LocationGetter.
        /// </summary>
        void OnLocationChanged(string _locationID)
        {
            clanLocationCarousel.SetCurrentElement(LocationGetter.GetCurrentLocationArrayIndex());
        }

        /// <summary>
        /// Removing the subscriptions here is what lets the init branch re-add them on the next
        /// enable without doubling them.
        /// </summary>
        void OnDisable()
        {
            ClanLogoNotifier.RemoveListener(OnClanLogoChanged);
            LocationSetter.RemoveListener(OnLocationChanged);
            clanCreationButton.onClick.RemoveListener(OnTryToCreateWithoutEnoughCurrency);
            clanCreationButton.onClick.RemoveListener(OnCreateClanClick);
        }

        void OnTryToCreateWithoutEnoughCurrency()
        {
            Popup.Show(LocalizationService.GetTranslationByKey((int)LocKey.CLANS_CREATE_NOT_ENOUGH_COINS));
        }

        void OnCreateClanClick()
        {
            // The name is trimmed and then uppercased: "  wolves " becomes "WOLVES". A name of
            // only spaces ends up empty and is rejected below.
            clanName = clanNameInput.text.Trim();
            clanName=clanName.ToUpper();

            if (string.IsNullOrEmpty(clanName))
            {
                Popup.Show(LocalizationService.GetTranslationByKey((int)LocKey.CLANS_CREATE_NAME_MISSING));
                return;
            }

            clanDescription = clanDescriptionInput.text.Trim();

            if(string.IsNullOrEmpty(clanDescription))
            {
                Popup.Show(LocalizationService.GetTranslationByKey((int)LocKey.CLANS_CREATE_DESCRIPTION_MISSING));
                return;
            }

            // The button is locked for two seconds against repeat submissions. The coroutine
            // unlocks it whether or not the service has answered.
            clanCreationButton.interactable = false;
            StartCoroutine(UnlockCreateButtonAfterTime(2f));

            // Required trophies come from the trophy carousel's current value, and the location
            // from the selected Location's id.
            ClanBasicInfo _newClanInfo = new ClanBasicInfo(clanName, clanLogoInfo.ID, clanDescription, requiredTrophiesCarousel.CurrentElement, clanLocationCarousel.CurrentElement.id);
            ClanCreateService.TryToCreateAClan(_newClanInfo, OnCreationCallback);

        }
        IEnumerator UnlockCreateButtonAfterTime(float time)
        {
            yield return new WaitForSeconds(time);
            clanCreationButton.interactable = true;
        }

        void OnCreationCallback(string _clanID)
        {
            // A null or empty ID means the service refused the clan, and nothing else happens.
            if(string.IsNullOrEmpty(_clanID))
            {
                return;
            }

            createdClanID = _clanID;


            if (RemoveClanCreationCostFromTheCurrentPlayer != null)
            {
                RemoveClanCreationCostFromTheCurrentPlayer(clanCreationInfo.ClanPrice, 0, OnRemovedCurrencyCallback);
            }



            if (ClanCreationCallback != null)
            {
                ClanCreationCallback();
            }
        }
        void OnRemovedCurrencyCallback(bool _isSuccessful)
        {
            // On failure, the owner flag is not set and no view is loaded.
            if (!_isSuccessful)
            {
                Debug.LogError("Currency for creating a Clan couldn't be removed from the player, so the Clan can't be created!");
                return;
            }

            if (UpdateCurrencyUI != null)
            {
                UpdateCurrencyUI.RemoveClanCostOnTheCurrencyUI();
            }

            // The owner flag is set before the view for the new clan is loaded.
            ClanSystem.SetAsClanOwner();
            ClanSystem.LoadClanView(viewAfterCreation,false,createdClanID);
        }
       
    }
}

/*
 * Scroll-list row that shows one clan's name, logo, member count and trophy count, and opens that
 * clan's detail view when tapped. SetData takes the row's entry and, if needed, waits for the
 * shared logo set to load. It then fills the texts, requests the logo sprite and attaches the
 * click handler. A click detaches the handler while the clan info request is pending and
 * reattaches it when the callback runs, whether or not the info arrived. Disabling the row removes
 * the handler.
 */
using UnityEngine;
using UnityEngine.UI;
using Selrolor.UI;
using TMPro;
using Zenject;

namespace Selrolor.Social.Clans
{
    public class ClanBriefView : BScrollElementView
    {
        #region Attrributes
        [SerializeField] private Button ClanInfo;
        [SerializeField] private Image ClanLogoView;
        [SerializeField] private TextMeshProUGUI ClanNameView;
        [SerializeField] private TextMeshProUGUI ClanMemberCountView;
        [SerializeField] private TextMeshProUGUI ClanTrophyCountView;
        [SerializeField] private TextMeshProUGUI ClanMemberCountLabel;

        private IClanLogoGetter logoGetter;
        private IClanInfoGetter clanInfoProvider;
        private ILocalizationService localizationService;
        private ClanBriefData clanData;

        #endregion

        #region Methods
        /// <summary>
        /// Zenject factory for creating rows with their dependencies injected.
        /// </summary>
        public class Factory : Factory<ClanBriefView> { }


        [Zenject.Inject]
        public void Construct(IClanLogoGetter _logoGetter, IClanInfoGetter _clanInfoProvider, ILocalizationService _localizationService)
        {
            logoGetter = _logoGetter;
            clanInfoProvider = _clanInfoProvider;
            localizationService = _localizationService;
        }

        private void OnClanListElementClick()
        {
            ClanInfo.onClick.RemoveListener(OnClanListElementClick);
            clanInfoProvider.GetClanInfo(clanData.ClanID, (_clanInfo) =>
            {
                if (_clanInfo == null)
                {
                    Debug.LogError("Clan info couldn't be retrieved!");
                    ClanInfo.onClick.AddListener(OnClanListElementClick);
                    return;
                }
                // The fetched info is used only as a check that the clan can be retrieved. The
                // detail view itself is opened by clan ID.
                ClanSystem.LoadClanView(ClanView.Detail, true, clanData.ClanID);
                ClanInfo.onClick.AddListener(OnClanListElementClick);
            });
        }

        private void OnDisable()
        {
            ClanInfo.onClick.RemoveListener(OnClanListElementClick);
        }

        public override void SetData(IGetNumber _data)
        {
            // Without the injected logo getter the row cannot fetch logos, so it returns at once
            // and keeps whatever it showed before.
            if (logoGetter == null)
            {
                Debug.LogError("There is no data to write on the element of the scroll!... Did you defined ZENJECT precompilation define symbol in order to get the logoGetter injected?");
                return;
            }
            this.clanData = _data as ClanBriefData;
            if (logoGetter.AreLogosReady())
            {
                OnLogosReady(true);
            }
            else
            {
                logoGetter.LoadLogos(OnLogosReady);
            }
        }

        private void OnLogosReady(bool _isSuccessful)
        {
            if (!_isSuccessful)
            {
                Debug.LogError("The logos couldn't be loaded from the server!!");
                return;
            }
            // The sprite is applied whenever the getter answers, while the texts below are written
            // immediately without waiting for it.
            logoGetter.GetLogo(clanData.LogoId, (_logoSprite) =>
            {
                if (_logoSprite == null)
                {
                    Debug.LogError("The sprite logo couldn't be loaded!");
                    return;
                }
                if (ClanLogoView != null)
                {
                    this.ClanLogoView.sprite = _logoSprite;
                }
            });
            ClanNameView.text = clanData.ClanName;
            ClanMemberCountView.text = clanData.MemberCount.ToString();
            ClanTrophyCountView.text = clanData.TrophyCount.ToString();

            // Registered only after the data is shown, so a row whose logos failed to load stays
            // unclickable.
            ClanInfo.onClick.AddListener(OnClanListElementClick);
        }

      
        #endregion
    }
}

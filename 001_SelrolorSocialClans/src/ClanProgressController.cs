/*
 * Inspector references and injected services for the clan progress panel: the clan trophy bar and
 * personal goal bar with their texts, the chest end time and total trophy texts, gold, silver and
 * bronze pack sprites for the pack image, a claim button, and the member list.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Zenject;

namespace Selrolor.Social.Clans
{
    public class ClanProgressController : MonoBehaviour
    {
        [SerializeField] private RectTransform TrophyCountBar;
        [SerializeField] private RectTransform personalGoalCountBar;
        [SerializeField] private TextMeshProUGUI NextChestEnds;
        [SerializeField] private TextMeshProUGUI TrophyCountBarText;
        [SerializeField] private TextMeshProUGUI PersonalBarText;
        [SerializeField] private TextMeshProUGUI TotalChestTrophyCountText;
        [SerializeField] private ClanMemberListController memberList;

        [SerializeField] Image clanGoalImage;
        [SerializeField] Image personalGoalImage;
        [SerializeField] Image packImage;
        [SerializeField] Sprite goldPack;
        [SerializeField] Sprite silverPack;
        [SerializeField] Sprite bronzePack;

        [SerializeField] Button packClaimButton;

        ClanInfo clanInfo;


        /// <summary>
        /// Named like the ClanInfo type but holds the getter service. The clanInfo field above
        /// holds the data.
        /// </summary>
        [Inject] private IClanInfoGetter ClanInfo { get; set; }
        [Inject] private ILocalizationService LocalizationService { get; set; }

        private void OnClanInfoReceived(ClanInfo _clanInfo)
        {

        }

        private void ClaimReward()
        {

        }
    }
}

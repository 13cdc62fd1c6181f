/*
 * Fills one chat row in the scroll list from a ClanChatMessageData. A message without a member
 * name renders as a centred system line with no title or time. A member message shows the sender
 * or a localized own-message label, a relative time, and bubble sides open toward the sender. Row
 * height comes from fixed constants chosen by message kind and IsShort, and colours follow IsMine.
 */
using Selrolor.UI;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Serialization;
using Zenject;

namespace Selrolor.Social.Clans
{
    public class ClanChatMessageView : BScrollElementView
    {
        // precalc values for flexible resize
        private const int GENERAL_MESSAGE_SMALL_HEIGHT = 40; 
        private const int GENERAL_MESSAGE_BIG_HEIGHT = 80;
        private const int MEMBER_MESSAGE_SMALL_HEIGHT = 100; 
        private const int MEMBER_MESSAGE_BIG_HEIGHT = 120;
        
        /// <summary>
        /// Set through the injected Construct; SetData and GetTimeAgo both depend on it.
        /// </summary>
        private ILocalizationService localizationService;
        
        [SerializeField] private LayoutElement layout;
        [SerializeField] private RectTransform titleContainer;
        [SerializeField] private TextMeshProUGUI title;
        [SerializeField] private TextMeshProUGUI message;
        [SerializeField] private TextMeshProUGUI timeAgo;
        [SerializeField] private RectTransform timeAgoContainer;
        
        [SerializeField] private Sprite chatCloseSide;
        [SerializeField] private Sprite chatOpenSide;
        
        [SerializeField] private Image chatLeftSide;
        [SerializeField] private Image chatRightSide;
        [SerializeField] private Image chatMiddle;
        [SerializeField] private Color myMessageColor;
        [SerializeField] private Color notMyMessageColor;

        [Inject]
        public void Construct(ILocalizationService _localizationService)
        {
            localizationService = _localizationService;
        }
        
        public override void SetData(IGetNumber _data)
        {
            // The cast relies on every item given to this view being a ClanChatMessageData.
            ClanChatMessageData data = _data as ClanChatMessageData;

            if (string.IsNullOrEmpty(data.Member))
            {
                titleContainer.gameObject.SetActive(false);
                timeAgoContainer.gameObject.SetActive(false);
                
                // A short system line gets 40 and a long one 80.
                layout.preferredHeight = data.IsShort ? GENERAL_MESSAGE_SMALL_HEIGHT : GENERAL_MESSAGE_BIG_HEIGHT;
                chatLeftSide.sprite = chatCloseSide;
                chatRightSide.sprite = chatCloseSide;
                message.alignment = TextAlignmentOptions.Midline;
            }
            else
            {
                titleContainer.gameObject.SetActive(true);
                title.text = data.IsMine ? localizationService.GetTranslationByKey(LKeys.chatMyMessage) : data.Member;
                timeAgoContainer.gameObject.SetActive(true);
                timeAgo.text = GetTimeAgo(data.CreationTime);
                
                // A long message from another member gets 120, an open left side and a closed
                // right side.
                layout.preferredHeight = data.IsShort ? MEMBER_MESSAGE_SMALL_HEIGHT : MEMBER_MESSAGE_BIG_HEIGHT;
                chatLeftSide.sprite = data.IsMine ? chatCloseSide : chatOpenSide;
                chatRightSide.sprite = data.IsMine ? chatOpenSide : chatCloseSide;
                message.alignment = TextAlignmentOptions.MidlineLeft;
            }

            // Colours and title/time alignment depend on IsMine alone, including system rows whose
            // title and time are hidden.
            if (data.IsMine)
            {
                title.alignment = TextAlignmentOptions.MidlineRight;
                timeAgo.alignment = TextAlignmentOptions.MidlineLeft;
                chatLeftSide.color = myMessageColor;
                chatMiddle.color = myMessageColor;
                chatRightSide.color = myMessageColor;
            }
            else
            {
                title.alignment = TextAlignmentOptions.MidlineLeft;
                timeAgo.alignment = TextAlignmentOptions.MidlineRight;
                chatLeftSide.color = notMyMessageColor;
                chatMiddle.color = notMyMessageColor;
                chatRightSide.color = notMyMessageColor;
            }

            message.text = data.Message;
        }

        /// <summary>
        /// The unit is picked by size: minutes under an hour, hours under a day, otherwise days,
        /// each truncated by the int cast, so 90 minutes ago shows 1 hour. The result is framed by
        /// the "ago" and "middle" translations and trimmed, so an empty prefix or suffix leaves no
        /// stray space.
        /// </summary>
        private string GetTimeAgo(System.DateTime creationTime)
        {
            string unit = string.Empty;
            // Compares against local time, so the creation time is read as local.
            System.TimeSpan timeDifference = System.DateTime.Now.Subtract(creationTime);

            if (timeDifference.TotalHours < 1)
            {
                unit = $"{(int) timeDifference.TotalMinutes} {localizationService.GetTranslationByKey(LKeys.chatAgoMinutes)}";
            }
            else if (timeDifference.TotalDays < 1)
            {
                unit = $"{(int) timeDifference.TotalHours} {localizationService.GetTranslationByKey(LKeys.chatAgoHours)}";
            }
            else
            {
                unit = $"{(int) timeDifference.TotalDays} {localizationService.GetTranslationByKey(LKeys.chatAgoDays)}";
            }

            return $"{localizationService.GetTranslationByKey(LKeys.chatAgoAgo)} {unit} {localizationService.GetTranslationByKey(LKeys.chatAgoMiddle)}".Trim();
        }

        public class Factory : Zenject.Factory<ClanChatMessageView> { }
    }
}

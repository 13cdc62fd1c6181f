/*
 * Renders one clan member row and handles its clicks. SetData fills in rank, name and trophies and
 * styles the top-ranked member differently. When kicking is allowed for the player's own clan,
 * SetData also asks a static delegate for the IDs already marked for kicking, which decides
 * between showing a kick button or a pending marker. A row click raises onClanMemberClick. The
 * kick button goes through the confirmation delegate passed in, and a true result switches the row
 * to pending.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Selrolor.Social.Clans
{
    [RequireComponent(typeof(Button))]
    public class ClanMemberListElementView : MonoBehaviour
    {
        [SerializeField]
        TextMeshProUGUI memberRank = null;
        [SerializeField]
        TextMeshProUGUI memberName = null;
        [SerializeField]
        TextMeshProUGUI memberTrophyCount = null;

        [SerializeField]
        Image myImage = null;
        [SerializeField]
        Sprite withStrokePanel = null;
        [SerializeField]
        Sprite noStrokePanel = null;
        [SerializeField]
        Color bestPlayerColor;

        /// <summary>
        /// Taken in Awake from the required Button. OnEnable and SetData both remove the listener
        /// before adding it, so repeated calls leave one listener.
        /// </summary>
        Button memberDetailButton;
        ClanMemberInfo clanMember;

        public Action<ClanMemberInfo> onClanMemberClick;
        Action<ClanMemberInfo, Action<bool>> _openKickOutConfirmationPanel;
        
        [SerializeField]
        Button kickOutButton;
        [SerializeField]
        Image pendingKickImage;

        /// <summary>
        /// Set from outside. It is called with a callback that receives the IDs of members marked
        /// for kicking. If it is null, the kick controls keep their prefab state.
        /// </summary>
        public static Action<Action<List<string>>> GetListOfKickedOut;
        /// <summary>
        /// Holds the same member as clanMember. This one drives kick handling, while clanMember is
        /// passed to the click event.
        /// </summary>
        ClanMemberInfo membersInfo;


        void Awake()
        {
            memberDetailButton = GetComponent<Button>();
        }

        void OnClanMebmerClick()
        {
            if (onClanMemberClick != null)
            {
                onClanMemberClick(clanMember);
            }
        }

        void OnEnable()
        {
            if (memberDetailButton != null)
            {
                memberDetailButton.onClick.RemoveListener(OnClanMebmerClick);
                memberDetailButton.onClick.AddListener(OnClanMebmerClick);
            }
        }

        void OnDisable()
        {
            memberDetailButton.onClick.RemoveListener(OnClanMebmerClick);
        }

        public void SetData(string _clanID,ClanMemberInfo _clanMemberListElement, bool enableKickOutOptions, Action<ClanMemberInfo,Action<bool>> openKickOutConfirmationPanel)
        {
            _openKickOutConfirmationPanel = openKickOutConfirmationPanel;
            membersInfo = _clanMemberListElement;

            // MemberRank is zero-based, so rank 0 displays as "1".
            memberRank.text = (_clanMemberListElement.MemberRank + 1).ToString();
            memberName.text = _clanMemberListElement.MemberName;
            memberTrophyCount.text = _clanMemberListElement.TrophyCount.ToString();
            clanMember = _clanMemberListElement;

            if (memberDetailButton != null)
            {                
                memberDetailButton.onClick.RemoveListener(OnClanMebmerClick);
                memberDetailButton.onClick.AddListener(OnClanMebmerClick);
            }
            // Rank 0 gets the stroked panel and the highlight name color. Other ranks get the
            // plain panel with alpha 0.5 and their RGB unchanged.
            if (_clanMemberListElement.MemberRank == 0)
            {
                myImage.sprite = withStrokePanel;
                memberName.color = bestPlayerColor;
            }
            else
            {
                myImage.sprite = noStrokePanel;
                myImage.color = new Color(myImage.color.r, myImage.color.g, myImage.color.b, 0.5f);
            }

            // Kick controls are considered only when the caller allows them, the member belongs to
            // ClanSystem.myClansID, and the delegate is assigned.
            if (enableKickOutOptions && _clanMemberListElement.ClanID.Equals(ClanSystem.myClansID) && GetListOfKickedOut!=null)
            {
                GetListOfKickedOut(ManageKickoutAndPendingStates);
            } 
        }
        
        void ManageKickoutAndPendingStates(List<string> idsOfKicked)
        {
            // The player's own row hides both the kick button and the pending marker.
            if (ClanSystem.myID.Equals(membersInfo.MemberID))
            {
                kickOutButton.gameObject.SetActive(false);
                pendingKickImage.gameObject.SetActive(false);
            }
            else if (NotOnTheKickoutList(idsOfKicked, membersInfo))
            {
                kickOutButton.gameObject.SetActive(true);
                // Clearing before adding keeps one handler if this callback runs again on the same
                // row.
                kickOutButton.onClick.RemoveAllListeners();
                kickOutButton.onClick.AddListener(OnKickOutPressed);
                pendingKickImage.gameObject.SetActive(false);
            }
            else
            {
                kickOutButton.gameObject.SetActive(false);
                pendingKickImage.gameObject.SetActive(true);
            }
        }

        bool NotOnTheKickoutList(List<string> idsOfKicked, ClanMemberInfo member)
        {
            // A null list counts as nobody being marked.
            if (idsOfKicked == null || !idsOfKicked.Contains(member.MemberID))
            {
                return true;
            }
            else return false;
        }

        void OnKickOutPressed()
        {
            if (_openKickOutConfirmationPanel != null)
            {
                _openKickOutConfirmationPanel(membersInfo, WasKickedOut);
            }
            
        }

        void WasKickedOut(bool wasKickedOut)
        {
            // A false result leaves the row unchanged, so the kick button stays available.
            if(wasKickedOut)
            {
                kickOutButton.gameObject.SetActive(false);
                pendingKickImage.gameObject.SetActive(true);
            }
        }
    }
}

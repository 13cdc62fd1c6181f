/*
 * Fills a ScrollRect with one row per clan member by cloning a prefab into the scroll content.
 * Clicking a row opens that member's profile. Whether the rows show kick controls is decided once
 * per SetData call from ClanSystem state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Selrolor.Social.Clans
{   

    [RequireComponent(typeof(ScrollRect))]
    public class ClanMemberListController : MonoBehaviour
    {
        [SerializeField]ClanMemberListElementView memberListElementPrefab = null;

        ScrollRect _scroll;
        /// <summary>
        /// Looks up the ScrollRect on first use and caches it. RequireComponent guarantees one is
        /// present.
        /// </summary>
        ScrollRect Scroll
        {
            get
            {
                if(_scroll == null)
                {
                    _scroll = GetComponent<ScrollRect>();
                }

                return _scroll;
            }
        }

        string clanID = string.Empty;

        [Inject]
        IClanInfoGetter ClanInfo { get; set; }

        /// <summary>
        /// Rows are added without clearing existing ones, so a second call appends another full
        /// set.
        /// </summary>
        public void SetData(string _clanID,List<ClanMemberInfo> _memberList, Action<ClanMemberInfo,Action<bool>> openKickoutConfirmationPopup)
        {
            clanID = _clanID;
            bool canKickOut = CanKickOutMembers();
            // The template is activated while it is cloned so every copy starts active, then
            // deactivated again so the template itself stays hidden.
            memberListElementPrefab.gameObject.SetActive(true);

            for (int i = 0; i < _memberList.Count; ++i)
            {
                ClanMemberListElementView _newMemberListElement = Instantiate<ClanMemberListElementView>(memberListElementPrefab);
                _newMemberListElement.onClanMemberClick += OnClanMemberDetailClick;
                _newMemberListElement.SetData(_clanID, _memberList[i],canKickOut,openKickoutConfirmationPopup);
                _newMemberListElement.transform.SetParent(Scroll.content,false);  
                
                
                
            }
            memberListElementPrefab.gameObject.SetActive(false);
        }

        void OnClanMemberDetailClick(ClanMemberInfo _clanMember)
        {
            ClanSystem.LoadMemberAndClanView(ClanView.MemberProfile, true, _clanMember.MemberID, _clanMember.ClanID);
        }

        bool CanKickOutMembers()
        {
            // Only the clan owner may kick, and only when the previous view was chat or the
            // current view is progress.
            return (ClanSystem.clanOwner && ClanSystem.PreviousView == ClanView.Chat) ||
                                        (ClanSystem.clanOwner && ClanSystem.CurrentView == ClanView.Progress);
        }
    }
}

/*
 * Profile panel for a clan member. On enable it fetches info for the clan whose ID is
 * ClanSystem.CurrentClanID and makes sure the logos are loaded. It then shows the clan name and
 * logo and requests the name and trophy count of the member whose ID is
 * ClanSystem.CurrentMemberID. Each stage stops with an error log if its data is missing, leaving
 * the fields it had not yet reached unchanged.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Zenject;

namespace Selrolor.Social.Clans
{
	public class ClanMemberProfileController : MonoBehaviour
	{
		[SerializeField] private Image clanLogo;
		[SerializeField] private TextMeshProUGUI memberName;
		[SerializeField] private TextMeshProUGUI clanName;
		[SerializeField] private TextMeshProUGUI trophyCount;

		private ClanInfo clanInfo;

		[Inject] IClanInfoGetter ClanInfoGetter { get; set; }
		[Inject] IClanLogoGetter ClanLogoGetter { get; set; }
		[Inject] IClanMemberInfoGetter OtherPlayerInfoGetter { get; set; }

		void OnEnable()
		{
			ClanInfoGetter.GetClanInfo(ClanSystem.CurrentClanID, OnClanInfoReceived);
		}

		private void OnClanInfoReceived(ClanInfo _clanInfo)
		{
			if(_clanInfo == null)
			{
				Debug.LogError("Clan info couldn't be retrieved!");
				return;
			}
			// Stored because OnLogosReady may run later, from the logo loading callback.
			this.clanInfo = _clanInfo;
			if(ClanLogoGetter.AreLogosReady())
			{
				OnLogosReady(true);
			}
			else
			{
				ClanLogoGetter.LoadLogos(OnLogosReady);
			}
		}

		private void OnLogosReady(bool _isSuccessful)
		{
			if (!_isSuccessful)
			{
				Debug.LogError("The logos couldn't be loaded from the server!!");
				return;
			}
			ClanLogoGetter.GetLogo(this.clanInfo.Info.LogoID, (_logoSprite) =>
			{
				if (_logoSprite == null)
				{
					Debug.LogError("The sprite logo couldn't be loaded!");
					return;
				}
				this.clanLogo.sprite = _logoSprite;
			});
			this.clanName.text = clanInfo.Info.ClanName;
			
			// Member data is requested independently of the logo sprite, so either one may arrive
			// first.
			OtherPlayerInfoGetter.GetMemberInfo(ClanSystem.CurrentMemberID, (_otherPlayerInfo) =>
			{
				if (_otherPlayerInfo == null)
				{
					Debug.LogError("The clan member info couldn't be loaded!");
					return;
				}
				memberName.text = _otherPlayerInfo.MemberName;
				trophyCount.text = _otherPlayerInfo.TrophyCount.ToString();
			});

		}
	}

}

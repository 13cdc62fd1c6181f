/*
 * Button for one selectable clan logo. Init shows the logo sprite and keeps both the logo info and
 * the selection callback. A click passes that ClanLogoInfo back to the callback, if one was given.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Selrolor.Social.Clans
{
	public class ClanLogoButton : MonoBehaviour
	{
		#region Attributes
		[SerializeField] private Button button = null;
		[SerializeField] private Image image = null;
		private ClanLogoInfo logoInfo;
		private Action<ClanLogoInfo> onLogoSelected;
		#endregion

		#region Methods
		public void Init(ClanLogoInfo _logoInfo, Action<ClanLogoInfo> _onLogoSelected)
		{
			logoInfo = _logoInfo;
			image.sprite = _logoInfo.Logo;
			onLogoSelected = _onLogoSelected;
		}

		private void OnEnable()
		{
			button.onClick.AddListener(OnLogoSelected);
		}

		private void OnLogoSelected()
		{
			if(onLogoSelected != null)
			{
				onLogoSelected(logoInfo);
			}
		}
		#endregion
	}
}

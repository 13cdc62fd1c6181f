/*
 * Logo picker grid. On enable it shows a loading image and makes sure the shared logo set is
 * loaded. It then requests all logos and adds one ClanLogoButton per logo before hiding the
 * loading image. Picking a logo reports it through the logo notifier and closes the logo selection
 * view.
 */
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Selrolor.Social.Clans
{
	[RequireComponent(typeof(GridLayoutGroup))]
	public class ClanLogoSelection : MonoBehaviour
	{
		#region Attributes
		[SerializeField] Image loadingImage;
		[SerializeField] private ClanLogoButton clanLogoButtonPrefab;

		[Inject]private IClanLogoNotifier ClanLogoNotifier { get; set; }
		[Inject] IClanLogoGetter ClanLogoGetter { get; set; }
		#endregion

		#region Methods
		private void OnEnable()
		{
			loadingImage.gameObject.SetActive(true);
			if (ClanLogoGetter.AreLogosReady())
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
			ClanLogoGetter.GetLogos((_logos) =>
			{
				if (_logos == null)
				{
					Debug.LogError("The sprite logos couldn't be loaded!");
					return;
				}
				foreach (var logo in _logos)
				{
					ClanLogoButton logoButton = Instantiate(clanLogoButtonPrefab);
					// Passing false keeps the prefab's local layout values instead of preserving
					// its world position, so the grid can place the button.
					logoButton.transform.SetParent(transform, false);
					logoButton.Init(logo, OnLogoSelected);
				}
				// After a failed load or a null list the loading image stays visible, because both
				// paths return before reaching this line.
				loadingImage.gameObject.SetActive(false);
			});
		}

		private void OnLogoSelected(ClanLogoInfo _logoInfo)
		{
			this.ClanLogoNotifier.NotifyClanLogoChange(_logoInfo);
			ClanSystem.CloseView(ClanView.LogoSelection);
		}
		#endregion
	}
}

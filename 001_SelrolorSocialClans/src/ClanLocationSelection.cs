/*
 * Location picker grid. Each time it is enabled, it destroys the previous visit's buttons and
 * creates one ClanLocationButton per location from the location getter. Choosing a button saves
 * that location through the setter and closes the location selection view.
 */
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Selrolor.Social.Clans
{
	[RequireComponent(typeof(GridLayoutGroup))]
	public class ClanLocationSelection : MonoBehaviour
	{
		#region Attributes
		[SerializeField] private ClanLocationButton clanLocationButtonPrefab;

		[Inject] private ILocationGetter LocationGetter { get; set; }
		[Inject] private ILocationSetter LocationSetter { get; set; }
		#endregion

		#region Methods
		private void OnEnable()
		{
			// The true argument also finds buttons on inactive children, so none survive from the
			// last visit.
			foreach(ClanLocationButton oldButton in GetComponentsInChildren<ClanLocationButton>(true))
			{
				Destroy(oldButton.gameObject);
			}
			Location[] locations = LocationGetter.GetLocations();
			foreach(Location location in locations)
			{
				ClanLocationButton locationButton = Instantiate(clanLocationButtonPrefab);
				locationButton.transform.parent = transform;
				locationButton.Init(location.id, location.name, OnLocationSelected);
			}
		}

		private void OnLocationSelected(string _locationID)
		{
			LocationSetter.SetLocation(_locationID);
			ClanSystem.CloseView(ClanView.LocationSelection);
		}
		#endregion
	}
}

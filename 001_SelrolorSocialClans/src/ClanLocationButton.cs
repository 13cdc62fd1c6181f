/*
 * Button for one location in the location picker. Init stores the location ID, shows the name with
 * underscores turned into spaces, and keeps the selection callback. A click invokes that callback
 * with the ID.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Selrolor.Social.Clans
{
	public class ClanLocationButton : MonoBehaviour
	{
		#region Attributes
		[SerializeField] private Button button = null;
		[SerializeField] private TextMeshProUGUI location = null;

		private string locationID = string.Empty;
		private Action<string> onLocationSelected = null;
		#endregion

		#region Methods
		public void Init(string _locationID, string _location, Action<string> _onLocationSelected)
		{
			locationID = _locationID;
			_location = _location.Replace("_", " ");
			location.text = _location;
			onLocationSelected = _onLocationSelected;
		}

		private void OnEnable()
		{
			button.onClick.AddListener(OnLocationSelected);
		}

		private void OnLocationSelected()
		{
			// A click before Init has set a callback does nothing.
			if(onLocationSelected != null)
			{
				onLocationSelected(locationID);
			}
		}
		#endregion
	}
}

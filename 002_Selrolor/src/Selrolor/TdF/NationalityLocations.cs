using System;
using System.Collections.Generic;
using Selrolor.Social;
using UnityEngine;

namespace Selrolor.TdF
{
	/// <summary>
	/// The clans' locations are the game's nationalities (the flags sheet). The player's location is the one last chosen,
	/// kept on the device; the first nationality until then.
	/// </summary>
	public class NationalityLocations : ILocationGetter, ILocationSetter
	{
		private const string LOCATION_KEY = "ClanLocation";
		private static readonly string[] ENGLISH_SPEAKING = { "GBR", "USA", "IRL", "AUS", "CAN", "NZL" };

		private Action<string> onLocationChanged;

		public Location[] GetLocations()
		{
			return Singleton<GameDataManager>.Instance.FlagsStaticDataList.ConvertAll(nationality => new Location { id = nationality, name = nationality }).ToArray();
		}

		public string GetCurrentLocationID()
		{
			List<string> nationalities = Singleton<GameDataManager>.Instance.FlagsStaticDataList;
			return PlayerPrefs.GetString(LOCATION_KEY, nationalities.Count > 0 ? nationalities[0] : string.Empty);
		}

		public int GetCurrentLocationArrayIndex()
		{
			return Math.Max(0, Singleton<GameDataManager>.Instance.FlagsStaticDataList.IndexOf(GetCurrentLocationID()));
		}

		public Location GetLocation(string _locationID)
		{
			return Array.Find(GetLocations(), location => location.id == _locationID);
		}

		public List<string> GetEnglishSpeakerLocations()
		{
			return Singleton<GameDataManager>.Instance.FlagsStaticDataList.FindAll(nationality => Array.IndexOf(ENGLISH_SPEAKING, nationality) >= 0);
		}

		public void SetLocation(string _locationID)
		{
			PlayerPrefs.SetString(LOCATION_KEY, _locationID);
			PlayerPrefs.Save();
			if (onLocationChanged != null)
			{
				onLocationChanged(_locationID);
			}
		}

		public void AddListener(Action<string> _onLocationChanged)
		{
			onLocationChanged += _onLocationChanged;
		}

		public void RemoveListener(Action<string> _onLocationChanged)
		{
			onLocationChanged -= _onLocationChanged;
		}
	}
}

/*
 * Holds one progress record per tutorial type and converts them to and from JSON, either as an
 * encoded string or as a nested dictionary. Reset creates a record for every type except NONE,
 * each linked to its static data and to a callback that sets ShouldBeSaved when that tutorial
 * progresses. Loading reads an optional timestamp and then each tutorial's entry, and accepts
 * either form for each tutorial.
 */
using System;
namespace TdF.Tutorial
{
	using System.Collections;
	using System.Collections.Generic;

	public class TutorialStateData
	{
		private Dictionary<TutorialType, TutorialData> tutorials = new Dictionary<TutorialType, TutorialData>();

		public bool ShouldBeSaved;

		public string Timestamp { get; set; }

		public TutorialStateData()
		{
			this.Reset();
		}

		public string SaveToJSON()
		{
			return MiniJSON.JsonEncode(new Hashtable(this.SaveToJSONInternal(false)));
		}

		public Dictionary<string, object> SaveToJSONObject()
		{
			return this.SaveToJSONInternal(true);
		}

		/// <summary>
		/// When asObject is false, each tutorial is stored as its own JSON string inside the outer
		/// object; when it is true, each stays a nested dictionary. Keys are T_ followed by the
		/// enum's integer value, so value 3 gives T_3.
		/// </summary>
		public Dictionary<string, object> SaveToJSONInternal (bool asObject)
		{
			Dictionary<string, object> dictionary = new Dictionary<string, object>();
			dictionary.Add ("Timestamp", Timestamp);
			foreach (var _tutorialKeyValue in this.tutorials)
			{
				if (asObject) {
					dictionary.Add ("T_" + ((int)_tutorialKeyValue.Key), _tutorialKeyValue.Value.SaveToJSONObject ());
				} else {
					dictionary.Add ("T_" + ((int)_tutorialKeyValue.Key), _tutorialKeyValue.Value.SaveToJSON ());
				}
			}

			return dictionary;
		}

		public void LoadFromJSON(string json)
		{
			if (json != null)
			{
				Hashtable hashtable = (Hashtable)MiniJSON.JsonDecode(json);
				if (hashtable != null)
				{
					this.LoadFromJSONInternal(hashtable);
				}
			}
		}

		public void LoadFromJSONObject(object json)
		{
			if (json != null)
			{
				if (json is Dictionary<string, object>)
				{
					this.LoadFromJSONInternal(new Hashtable(json as Dictionary<string, object>));
				}
			}
		}

		private void LoadFromJSONInternal(Hashtable data)
		{
			if (data != null)
			{
				if (data.ContainsKey ("Timestamp")) {
					Timestamp = data ["Timestamp"].ToString ();
				}
				foreach (object obj in Enum.GetValues(typeof(TutorialType)))
				{
					TutorialType tutorialType = (TutorialType)((int)obj);
					if (tutorialType != TutorialType.NONE)
					{
						// A missing record is created before loading, so a type without a record
						// can still take saved data; existing records are updated in place.
						if (!this.tutorials.ContainsKey(tutorialType))
						{
							this.tutorials.Add(tutorialType, new TutorialData(new Action(this.TutorialProgressedCallback), Singleton<GameDataManager>.Instance.TutorialsStaticDataList.Find((TutorialStaticData t) => t.TutorialType == tutorialType)));
						}
						string key = "T_" + (int)tutorialType;
						if (data.ContainsKey(key))
						{
							// A string value comes from the string form of saving; any other value
							// is passed to the object loader.
							if (data[key] is string)
							{
								this.tutorials[tutorialType].LoadFromJSON(data[key].ToString());
							}
							else
							{
								this.tutorials[tutorialType].LoadFromJSONObject(data[key]);
							}
						}
					}
				}

			}
		}

		public void Reset()
		{
			if (tutorials != null)
				tutorials.Clear();
			// The dictionary is replaced with an empty one before InitIfNeeded refills it, so all
			// earlier progress is discarded.
			tutorials = new Dictionary<TutorialType, TutorialData>();
			this.InitIfNeeded();
		}

		private void InitIfNeeded()
		{
			if (tutorials == null)
				tutorials = new Dictionary<TutorialType, TutorialData>();
			foreach (object obj in Enum.GetValues(typeof(TutorialType)))
			{
				TutorialType tutorialType = (TutorialType)((int)obj);
				if (tutorialType != TutorialType.NONE)
				{
					if (!this.tutorials.ContainsKey(tutorialType))
					{
						this.tutorials.Add(tutorialType, new TutorialData(new Action(this.TutorialProgressedCallback), Singleton<GameDataManager>.Instance.TutorialsStaticDataList.Find((TutorialStaticData t) => t.TutorialType == tutorialType)));
					}
				}
			}
		}

		public TutorialData GetTutorialOfType(TutorialType type)
		{
			// Returns null for NONE or for any type without a record instead of throwing.
			return tutorials.ContainsKey (type) ? this.tutorials[type] : null;
		}

		private void TutorialProgressedCallback()
		{
			ShouldBeSaved = true;
		}
	}
}

using System;
using System.Collections.Generic;
using FenvaLin.ResourcesManagement;
using UnityEngine;

namespace TdF.Localization
{
	/// <summary>
	/// The game's texts: the "Localization" sheet, one row per key {Key, English, French, ...}; the language is the
	/// player's choice (PlayerPrefs "Language"), English by default and for missing texts.
	/// </summary>
	public class LocalizationManager : Singleton<LocalizationManager>
	{
		public const string SHEET_LABEL = "Localization";
		private const string LANGUAGE_KEY = "Language";
		private const string DEFAULT_LANGUAGE = "English";

		public event Action OnLanguageChanged;

		private Dictionary<string, string> texts = new Dictionary<string, string>();

		public void LoadLanguages()
		{
			string language = PlayerPrefs.GetString(LANGUAGE_KEY, DEFAULT_LANGUAGE);
			List<object> rows = DownloadedSpreadsheetData.LoadSpreadsheet(SHEET_LABEL);
			texts.Clear();
			if (rows == null)
			{
				Debug.LogError("LocalizationManager::LoadLanguages - no sheet " + SHEET_LABEL);
				return;
			}
			foreach (object row in rows)
			{
				IDictionary<string, object> columns = (IDictionary<string, object>)row;
				object text;
				if (!columns.TryGetValue(language, out text) || text == null || text.ToString().Length == 0)
				{
					columns.TryGetValue(DEFAULT_LANGUAGE, out text);
				}
				texts[columns["Key"].ToString()] = text != null ? text.ToString() : string.Empty;
			}
			if (OnLanguageChanged != null)
			{
				OnLanguageChanged();
			}
		}

		/// <summary>The text of the key in the player's language; the key itself when there is none.</summary>
		public string GetLocalizedString(string key)
		{
			string text;
			if (key != null && texts.TryGetValue(key, out text))
			{
				return text;
			}
			return key;
		}
	}
}

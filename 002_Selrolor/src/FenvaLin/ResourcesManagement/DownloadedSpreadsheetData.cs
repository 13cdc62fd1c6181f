using System.Collections.Generic;

namespace FenvaLin.ResourcesManagement
{
	/// <summary>
	/// Static class holding the downloaded spreadsheets: for each label, its rows (Dictionary&lt;string, object&gt;).
	/// </summary>
	public static class DownloadedSpreadsheetData
	{
		private static readonly Dictionary<string, List<object>> spreadsheets = new Dictionary<string, List<object>>();

		public static List<string> AllSpreadsheetsNames = new List<string>();

		public static bool SpreadsheetsLoaded { get; set; }

		public static void SaveSpreadsheet(string label, List<object> rows)
		{
			spreadsheets[label] = rows;
		}

		/// <summary>
		/// The rows of a spreadsheet, or null if it was not downloaded.
		/// </summary>
		public static List<object> LoadSpreadsheet(string label)
		{
			List<object> rows;
			return spreadsheets.TryGetValue(label, out rows) ? rows : null;
		}
	}
}

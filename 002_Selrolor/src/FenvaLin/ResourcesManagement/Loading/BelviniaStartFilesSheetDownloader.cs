/*
 * Reads a start-files sheet whose rows name files by Type and FileName. It sorts the file names
 * into three lists and gives each list to a downloader assigned in the inspector. By overriding
 * ReadSpreadsheet, it hands the rows to those downloaders and does not store the sheet itself.
 */
using System.Collections.Generic;
using FenvaLin.FileManagement;
using FenvaLin.ResourcesManagement.Handlers;
using UnityEngine;

namespace FenvaLin.ResourcesManagement.Loading
{
	public class BelviniaStartFilesSheetDownloader : BelviniaSheetDownloader
	{
		/// <summary>
		/// Rows are matched by comparing the Type text with these member names through ToString, so
		/// renaming a member changes which rows match.
		/// </summary>
		private enum FileType
		{
			Spreadsheet,
			Encog,
			AssetBundle
		}
		/// <summary>
		/// All three downloaders must be assigned, because ReadSpreadsheet calls each of them
		/// without a null check.
		/// </summary>
		[SerializeField]
		[Header("Start Files Setting")]
		protected BelviniaFileDownloader StaticDataDownloader;

		[SerializeField]
		protected BelviniaFileDownloader EncogDataDownloader;

		[SerializeField]
		protected BelviniaFileDownloader AssetBundleDownloader;

		protected override void ReadSpreadsheet(string spreadsheetLabel, List<object> spreadsheet)
		{
			if (spreadsheet != null)
			{
				List<string> spreadsheetFileNames = new List<string>();
				List<string> encogFileNames = new List<string>();
				List<string> assetsFileFromBundleNames = new List<string>();
				// Each row must be a dictionary with a string "Type" key, or an exception is
				// thrown. Rows with any other Type value are ignored.
				foreach (object obj in spreadsheet)
				{
					Dictionary<string, object> data = obj as Dictionary<string, object>;
					string fileType = data["Type"] as string;
					if (fileType.Equals(FileType.Spreadsheet.ToString()))
					{
						spreadsheetFileNames.Add(data["FileName"] as string);
					}
					else if (fileType.Equals(FileType.Encog.ToString()))
					{
						encogFileNames.Add(data["FileName"] as string);
					}
					else if (fileType.Equals(FileType.AssetBundle.ToString()))
					{
						assetsFileFromBundleNames.Add(data["FileName"] as string);
					}
				}

				// Every downloader receives its list, even when that list is empty.
				StaticDataDownloader.SetFilesToDownload(spreadsheetFileNames);
				EncogDataDownloader.SetFilesToDownload(encogFileNames);
				AssetBundleDownloader.SetFilesToDownload(assetsFileFromBundleNames);
			}
		}
	}
}

/*
 * Turns each downloaded or locally cached sheet into text and parses it as a JSON list. It passes
 * the list to ReadSpreadsheet, adds the label to the shared name list once, and marks spreadsheets
 * as loaded before handing control to the base class.
 */
using System.Collections.Generic;
using System.Linq;
using FenvaLin.FileManagement;
using FenvaLin.ResourcesManagement.Handlers;
using UnityEngine;

namespace FenvaLin.ResourcesManagement.Loading
{
	public class BelviniaSheetDownloader : BelviniaFileDownloader
	{
		protected override void PostDownloading()
		{
			foreach (FileHandlerWithLocalContent fileHandler in fileHandlers)
			{
				if (!DownloadedSpreadsheetData.AllSpreadsheetsNames.Contains(fileHandler.Label))
				{
					DownloadedSpreadsheetData.AllSpreadsheetsNames.Add(fileHandler.Label);
				}
				// Stays empty when the handler has no downloaded or local content.
				string resultString = string.Empty;
				if (fileHandler.HasContent)
				{
					resultString = BelviNiaFilesDecoder.ContentToText(fileHandler.Content);
				}
				else
				{
					byte[] content = fileHandler.LocalContent;
					if (content != null)
					{
						resultString = BelviNiaFilesDecoder.ContentToText(content);
					}
				}
				List<object> values = (from v in JSONUtility.DeserializeMany(resultString) select v).ToList<object>();
				ReadSpreadsheet(fileHandler.Label, values);
			}


			DownloadedSpreadsheetData.SpreadsheetsLoaded = true;

			base.PostDownloading();
		}

		/// <summary>
		/// A virtual hook, so subclasses can handle the rows without saving them into
		/// DownloadedSpreadsheetData.
		/// </summary>
		protected virtual void ReadSpreadsheet(string spreadsheetLabel, List<object> spreadsheet)
		{
			DownloadedSpreadsheetData.SaveSpreadsheet(spreadsheetLabel, spreadsheet);
		}
	}
}

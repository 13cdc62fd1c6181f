/*
 * After the base downloader has fetched its files, reads each file's bytes as ASCII text and
 * compares that text with version values stored in PlayerPrefs to decide whether the static-data
 * check can be skipped. On a first launch with no file history, it unpacks a zip held in a
 * serialized TextAsset into the file directory, once only. It then asks BelviniaManager for login
 * settings and sets a static flag from them. Awake must run before PostDownloading, because it
 * sets the first-launch flag that the unpack step reads.
 */
using System;
using System.Collections.Generic;
using System.IO;
using GameAnalyticsSDK;
using Selrolor.Authentication;
using Selrolor.Belvinia.Entities;
using Selrolor.Belvinia.Services;
using FenvaLin.FileManagement;
using FenvaLin.Messaging;
using FenvaLin.ResourcesManagement.Handlers;
using UnityEngine;

namespace FenvaLin.ResourcesManagement.Loading
{
	public class BelviniaFileVersionCheckFileDownloader : BelviniaFileDownloader
	{
		/// <summary>
		/// Set in Awake. It is true only when the pack feature is on and the file manager reports
		/// no history.
		/// </summary>
		private bool shouldUseInitialPackFile = false;
		[SerializeField]
		private TextAsset androidPackFile;
		private bool INITIAL_FILES_PACK_ENABLED = true;

		void Awake()
		{
			if (INITIAL_FILES_PACK_ENABLED)
			{
				shouldUseInitialPackFile = !Singleton<FileManager>.Instance.HasAnyHistory();
				if (shouldUseInitialPackFile)
				{
					var initialPackFileName = Helpers.GetInitialPackFileName();
				}
			}
		}

		protected override void PostDownloading()
		{
			foreach (FileHandlerWithLocalContent fileHandler in fileHandlers)
			{
				// Stays empty when the handler has neither downloaded nor local content.
				string versionNumberStr = string.Empty;
				if (fileHandler.HasContent)
				{
					versionNumberStr = System.Text.Encoding.ASCII.GetString(fileHandler.Content);
				}
				else
				{
					byte[] content = fileHandler.LocalContent;
					if (content != null)
					{
						versionNumberStr = System.Text.Encoding.ASCII.GetString(content);
					}
				}

				// A missing key falls back to "error_no_version", so the comparison below fails
				// unless the downloaded text is exactly that string.
				string result = PlayerPrefs.HasKey("NEED_TO_CHECK_FOR_DOWNLOAD_STATIC_DATA_KEY") ? PlayerPrefs.GetString("NEED_TO_CHECK_FOR_DOWNLOAD_STATIC_DATA_KEY") : "error_no_version";
				string assetVersion = PlayerPrefs.HasKey("NEED_TO_CHECK_FOR_DOWNLOAD_STATIC_DATA_ASSET_VERSION_KEY") ? PlayerPrefs.GetString("NEED_TO_CHECK_FOR_DOWNLOAD_STATIC_DATA_ASSET_VERSION_KEY") : "error_no_version";
				// Reset to true for every handler and cleared only when both stored values match.
				// With several handlers, the last one decides the flag.
				Globals.NEED_TO_CHECK_FOR_DOWNLOAD_STATIC_DATA = true;
				if (result.Equals(versionNumberStr))
				{
					if (assetVersion.Equals(705.ToString()))
					{
						Debug.Log("Skipping checking for static data updates (to redownload)! (Check FilesVersionNumber resource on Belvinia)");
						Globals.NEED_TO_CHECK_FOR_DOWNLOAD_STATIC_DATA = false;
					}
				}
				// Recorded whether or not the versions matched.
				Globals.NEED_TO_CHECK_FOR_DOWNLOAD_STATIC_DATA_DOWNLOADED_VALUE = versionNumberStr;
			}

			if (INITIAL_FILES_PACK_ENABLED)
			{
				string initialPackDoneKey = "INITIAL_FILES_PACK_DONE";
				// Runs at most once per install, because the done key is set on success and also
				// on failure.
				if (shouldUseInitialPackFile && !PlayerPrefs.HasKey(initialPackDoneKey))
				{
					try
					{
						// History is cleared before the unpack and reloaded afterwards, so it
						// reflects the extracted files.
						Singleton<FileManager>.Instance.ClearFilesHistory();

						string packZipFileName = "properpackzip";

						string unzipPath = FileManager.FilePath;

						string zipPath = FileManager.FilePath + packZipFileName;
						TextAsset pack = null;
						
						pack = androidPackFile;

						// A null pack skips extraction, but history is still reloaded and the pack
						// is marked done.
						if (pack != null)
						{
							File.WriteAllBytes(zipPath, pack.bytes);

							ZipUtil.Unzip(zipPath, unzipPath);
							File.Delete(zipPath);
						}

						Singleton<FileManager>.Instance.ReloadFilesHistory();
						PlayerPrefs.SetInt(initialPackDoneKey, 1);
					}
					catch (System.Exception ex)
					{
						// The pack is marked done before rethrowing, so a failing pack is not
						// retried. The exception then skips the settings request and
						// base.PostDownloading.
						PlayerPrefs.SetInt(initialPackDoneKey, 1);
						Debug.LogError(ex);
						GameAnalytics.NewErrorEvent(GAErrorSeverity.Error, $"InitialPackFilesError - {ex}");
						throw;
					}
				}
			}
			// The flag is reset to false first. It becomes true only when a setting labelled
			// "ADDI_LOG_SETTING" has Data that converts to 1. The failure callback also leaves it
			// false.
			Singleton<BelviniaManager>.Instance.GetAdditionalLoginSettings((IList<Setting> settings) =>
			{
				BelviniaManager.ADDITIONAL_LOGIN_ENABLED = false;
				if (settings != null)
				{
					foreach (Setting setting in settings)
					{
						if (setting.Label.Equals("ADDI_LOG_SETTING"))
						{
							if (setting.Content != null)
							{
								if (setting.Content.Data != null)
								{
									// Convert.ToInt32 throws on data that is not numeric.
									int addiLogSetting = Convert.ToInt32(setting.Content.Data);
									if (addiLogSetting == 1)
									{
										Debug.LogWarning("Additional login enabled!");
										BelviniaManager.ADDITIONAL_LOGIN_ENABLED = true;
										break;
									}
								}
							}
						}
					}
				}

			}, (Exception ex) =>
			{
				BelviniaManager.ADDITIONAL_LOGIN_ENABLED = false;

			});

			base.PostDownloading();
		}
	}
}

using System;
using System.Collections;
using System.Collections.Generic;
using Selrolor.Belvinia;
using Selrolor.Belvinia.Entities;
using Selrolor.Belvinia.Services;
using FenvaLin.ResourcesManagement.Loading;
using TdF.Player;
using TdF.ResourcesManagement;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The boot: opens the player's session, downloads the game's files, loads the static and the player's data, then opens the main menu.
/// A step that fails is shown, then tried again.
/// </summary>
public class ResourcesInitializer : MonoBehaviour
{
	private const float RetryDelaySeconds = 3f;

	[SerializeField]
	private Text statusLabel;

	[SerializeField]
	private BelviniaFileDownloader fileVersionCheckDownloader;
	[SerializeField]
	private BelviniaFileDownloader platformManifestDownloader;
	[SerializeField]
	private BelviniaFileDownloader startFilesDownloader;
	[SerializeField]
	private BelviniaFileDownloader staticDataDownloader;
	[SerializeField]
	private BelviniaFileDownloader encogDataDownloader;
	[SerializeField]
	private BelviniaFileDownloader assetBundleDownloader;

	/// <summary>
	/// The server's Setting resources, read at start.
	/// </summary>
	public List<Setting> Settings { get; private set; }

	/// <summary>The settings read at the last start, for the scenes after it.</summary>
	public static List<Setting> LastSettings { get; private set; }

	void Start()
	{
		StartCoroutine(Initialize());
	}

	private IEnumerator Initialize()
	{
		ShowStatus("Connecting...");
		while (true)
		{
			yield return Registry.SessionProvider.CreateSession();
			if (Registry.SessionProvider.IsSessionValid)
				break;
			yield return Retry(Registry.SessionProvider.SessionCreationError);
		}
		yield return StartCoroutine(LoadSettings());

		ShowStatus("Downloading...");
		Globals.NEED_TO_CHECK_FOR_DOWNLOAD_STATIC_DATA = true;
		BelviniaFileDownloader[] downloaders = { fileVersionCheckDownloader, platformManifestDownloader, startFilesDownloader, staticDataDownloader, encogDataDownloader, assetBundleDownloader };
		foreach (BelviniaFileDownloader downloader in downloaders)
		{
			yield return StartCoroutine(RunStep(delegate (Action done, Action<Exception> fail)
			{
				downloader.RunDownloadingProcess(done, fail);
			}));
		}
		// Every file is on the device now: next time, an unchanged files version skips asking for each file.
		PlayerPrefs.SetString("NEED_TO_CHECK_FOR_DOWNLOAD_STATIC_DATA_KEY", Globals.NEED_TO_CHECK_FOR_DOWNLOAD_STATIC_DATA_DOWNLOADED_VALUE);
		PlayerPrefs.SetString("NEED_TO_CHECK_FOR_DOWNLOAD_STATIC_DATA_ASSET_VERSION_KEY", 705.ToString());
		PlayerPrefs.Save();

		ShowStatus("Loading...");
		if (!TryStep(Singleton<GameDataManager>.Instance.Load))
			yield break;
		yield return StartCoroutine(RunStep(delegate (Action done, Action<Exception> fail)
		{
			StartCoroutine(Singleton<PlayerProfile>.Instance.LoadProfile(done, fail));
		}));
		yield return StartCoroutine(RunStep(delegate (Action done, Action<Exception> fail)
		{
			StartCoroutine(Singleton<ItemDatabase>.Instance.LoadDatabase(done, fail));
		}));
		yield return StartCoroutine(RunStep(Singleton<PlayerInventory>.Instance.LoadPlayerInventory));
		if (!TryStep(Singleton<GameDataManager>.Instance.LoadDynamicData))
			yield break;

		SceneRedirector.LoadScene("MainMenu", "menu-scene");
	}

	private IEnumerator LoadSettings()
	{
		IRequest<IList<Setting>> request = Registry.SettingResourceRequestFactory.PrepareGetResourcesRequest(new Criteria());
		yield return request.Send();
		if (request.IsSuccessful)
		{
			Settings = new List<Setting>(request.Result);
		}
		else
		{
			Singleton<BelviniaManager>.Instance.HandleErrors(request.Error);
			Settings = new List<Setting>();
		}
		LastSettings = Settings;
	}

	/// <summary>
	/// Runs a step that reports through callbacks until it succeeds.
	/// </summary>
	private IEnumerator RunStep(Action<Action, Action<Exception>> step)
	{
		while (true)
		{
			bool finished = false;
			Exception error = null;
			step(delegate
			{
				finished = true;
			}, delegate (Exception ex)
			{
				error = ex ?? new Exception("Unknown error");
				finished = true;
			});
			while (!finished)
				yield return null;
			if (error == null)
				yield break;
			yield return Retry(error);
		}
	}

	private IEnumerator Retry(Exception error)
	{
		string status = statusLabel != null ? statusLabel.text : string.Empty;
		Singleton<BelviniaManager>.Instance.HandleErrors(error);
		ShowStatus("Connection problem, trying again...");
		yield return new WaitForSecondsRealtime(RetryDelaySeconds);
		ShowStatus(status);
	}

	/// <summary>
	/// A data loading step that cannot be tried again: a failure is shown and stops the start.
	/// </summary>
	private bool TryStep(Action step)
	{
		try
		{
			step();
			return true;
		}
		catch (Exception ex)
		{
			Debug.LogException(ex);
			ShowStatus("The game's data could not be loaded.");
			return false;
		}
	}

	private void ShowStatus(string status)
	{
		if (statusLabel != null)
		{
			statusLabel.text = status;
		}
	}
}

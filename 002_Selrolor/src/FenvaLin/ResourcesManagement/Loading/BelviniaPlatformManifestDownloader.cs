/*
 * Loads the asset bundle manifest for the current platform into AssetBundleManager and then
 * finishes through PostDownloading. RunDownloadingProcess works in two passes. On the first pass
 * the manifest is not yet loaded, so it requests the resource details and then either downloads
 * and saves the content or reads the cached file. It passes the bytes to LoadManifest and, when
 * that operation ends, calls RunDownloadingProcess again. On the second pass the manifest is
 * loaded, so PostDownloading runs. Awake picks the platform label and sets the active bundle
 * variant to "hd" or "sd" from the quality setting.
 */
using System;
using System.Collections;
using Selrolor.Belvinia;
using Selrolor.Belvinia.Services;
using FenvaLin.FileManagement;
using FenvaLin.Messaging.Command;
using FenvaLin.ResourcesManagement.Handlers;
using UnityEngine;
using UnityEngine.SceneManagement;
using FenvaLin.Messaging;
using Selrolor.Belvinia.Entities;



namespace FenvaLin.ResourcesManagement.Loading
{
	public class BelviniaPlatformManifestDownloader : BelviniaFileDownloader
	{
		protected string platformManifest;

		protected void Awake()
		{
			this.platformManifest = Utility.GetPlatformName();
			string[] variants = new string[]
			{
				(!Singleton<Controller>.Instance.QualityHD) ? "sd" : "hd"
			};
			Singleton<AssetBundleManager>.Instance.ActiveVariants = variants;
		}

		public override void RunDownloadingProcess(Action onSuccess, Action<System.Exception> onFail, Action<BelviniaFileDownloader> onStart = null)
		{
			OnDownloadingStart = onStart;

			this.onDownloadingDone = onSuccess;
			this.onDownloadingFail = onFail;
			if (!Singleton<AssetBundleManager>.Instance.IsAssetBundleLoaded(this.platformManifest))
			{
				// If a handler for the manifest already exists, this call starts nothing and fires
				// no callback.
				if (!base.CheckExistanceOfFileHandler(this.platformManifest))
				{
					IRequest<FileHandler> request = Registry.FileResourceRequestFactory.PrepareGetResourceByLabelRequest(this.platformManifest, 705u);
					base.StartCoroutine(this.GetResourceDetailsCoroutine(request, delegate (FileHandlerWithLocalContent fh)
					{
						this.GetResourceSuccess(false, fh);
					}, new Action<System.Exception>(this.GetResourceFail)));
				}
			}
			else
			{
				PostDownloading();
			}
		}

		protected override void GetResourceSuccess(bool useStreaming, FileHandlerWithLocalContent item)
		{
			fileHandlers.Add(item);

			// Uses Updated when it has a value and Created otherwise. The same choice is made
			// again when saving.
			item.NeedUpdate = Singleton<FileManager>.Instance.FileNeedUpdate(
				item.FileName,
				!item.Updated.HasValue ? item.Created : item.Updated,
				item.Version,
				item.Size,
				item.Checksum);
			if (item.NeedUpdate)
			{
				base.StartCoroutine(item.DownloadContent(useStreaming, delegate
				{
					this.DownloadContentSuccess(item);
				}, delegate (System.Exception ex)
				{
					this.DownloadContentFail(ex, item);
				}));
			}
			else
			{
				// The cached file is read by Label, while the update check above uses FileName.
				byte[] content = Singleton<FileManager>.Instance.LoadFile(item.Label);
				this.LoadManifest(item.Label, content);
			}

			// OnDownloadingStart fires only when a download was actually started, after its
			// coroutine has begun.
			if (item.NeedUpdate)
			{
				if (OnDownloadingStart != null)
				{
					OnDownloadingStart(this);
				}
			}
		}

		protected override void DownloadContentSuccess(FileHandlerWithLocalContent fh)
		{
			// The file is saved before the manifest is loaded, so the next update check treats it
			// as current.
			Singleton<FileManager>.Instance.SaveFile(
				fh.Label,
				(!fh.Updated.HasValue) ? fh.Created : fh.Updated,
				fh.Content,
				fh.Version,
				false);
			this.LoadManifest(fh.Label, fh.Content);
		}

		protected virtual void LoadManifest(string label, byte[] content)
		{
			AssetBundleLoadManifestOperation request = Singleton<AssetBundleManager>.Instance.LoadAssetBundleManifest(label, content);
			base.StartCoroutine(this.WaitToFinish(request, delegate ()
			{
				// Re-entering with the stored callbacks completes the process on the second pass.
				// Passing null as onStart clears OnDownloadingStart.
				this.RunDownloadingProcess(this.onDownloadingDone, this.onDownloadingFail, null);
			}));
		}

		/// <summary>
		/// A null request goes straight to onDone.
		/// </summary>
		protected virtual IEnumerator WaitToFinish(IEnumerator request, Action onDone = null)
		{
			if (request != null)
			{
				yield return base.StartCoroutine(request);
			}
			if (onDone != null)
			{
				onDone();
			}
			yield break;
		}
	}
}

using System;
using System.Collections;
using System.Collections.Generic;
using Selrolor.Belvinia.Entities;
using Selrolor.Belvinia.Services;
using FenvaLin.FileManagement;
using FenvaLin.ResourcesManagement.Handlers;
using UnityEngine;

namespace FenvaLin.ResourcesManagement.Loading
{
	/// <summary>
	/// Downloads Belvinia file resources by label: asks for each resource, downloads its content when the copy on the
	/// device is missing or older, keeps it through FileManager, then runs PostDownloading with every file's handler.
	/// </summary>
	public class BelviniaFileDownloader : MonoBehaviour
	{
		[SerializeField]
		protected List<string> filesToDownload = new List<string>();

		protected List<FileHandlerWithLocalContent> fileHandlers = new List<FileHandlerWithLocalContent>();
		protected Action onDownloadingDone;
		protected Action<Exception> onDownloadingFail;
		protected Action<BelviniaFileDownloader> OnDownloadingStart;

		private int filesLeft;
		private bool failed;

		public void SetFilesToDownload(List<string> fileNames)
		{
			filesToDownload = fileNames;
		}

		public virtual void RunDownloadingProcess(Action onSuccess, Action<Exception> onFail, Action<BelviniaFileDownloader> onStart = null)
		{
			OnDownloadingStart = onStart;
			onDownloadingDone = onSuccess;
			onDownloadingFail = onFail;
			fileHandlers.Clear();
			failed = false;
			filesLeft = filesToDownload.Count;
			if (filesLeft == 0)
			{
				PostDownloading();
				return;
			}
			foreach (string fileName in new List<string>(filesToDownload))
			{
				// The files version did not change since the last complete start: the copies on the device are current.
				if (!Globals.NEED_TO_CHECK_FOR_DOWNLOAD_STATIC_DATA && Singleton<FileManager>.Instance.LoadFile(fileName) != null)
				{
					fileHandlers.Add(new FileHandlerWithLocalContent(fileName));
					FileReady();
					continue;
				}
				IRequest<FileHandler> request = Registry.FileResourceRequestFactory.PrepareGetResourceByLabelRequest(fileName);
				StartCoroutine(GetResourceDetailsCoroutine(request, delegate (FileHandlerWithLocalContent fh)
				{
					GetResourceSuccess(false, fh);
				}, GetResourceFail));
			}
		}

		protected IEnumerator GetResourceDetailsCoroutine(IRequest<FileHandler> request, Action<FileHandlerWithLocalContent> onSuccess, Action<Exception> onFail)
		{
			yield return request.Send();
			if (request.IsSuccessful && request.Result != null)
			{
				onSuccess(new FileHandlerWithLocalContent(request.Result));
			}
			else
			{
				onFail(request.Error ?? new Exception("No file resource"));
			}
		}

		protected bool CheckExistanceOfFileHandler(string label)
		{
			return fileHandlers.Exists(fh => fh.Label == label);
		}

		protected virtual void GetResourceSuccess(bool useStreaming, FileHandlerWithLocalContent item)
		{
			fileHandlers.Add(item);
			item.NeedUpdate = Singleton<FileManager>.Instance.FileNeedUpdate(
				item.FileName,
				!item.Updated.HasValue ? item.Created : item.Updated,
				item.Version,
				item.Size,
				item.Checksum);
			if (item.NeedUpdate)
			{
				if (OnDownloadingStart != null)
				{
					OnDownloadingStart(this);
				}
				StartCoroutine(item.DownloadContent(useStreaming, delegate
				{
					DownloadContentSuccess(item);
				}, delegate (Exception ex)
				{
					DownloadContentFail(ex, item);
				}));
			}
			else
			{
				FileReady();
			}
		}

		protected virtual void GetResourceFail(Exception ex)
		{
			Fail(ex);
		}

		protected virtual void DownloadContentSuccess(FileHandlerWithLocalContent fh)
		{
			Singleton<FileManager>.Instance.SaveFile(
				fh.Label,
				(!fh.Updated.HasValue) ? fh.Created : fh.Updated,
				fh.Content,
				fh.Version,
				false);
			FileReady();
		}

		protected virtual void DownloadContentFail(Exception ex, FileHandlerWithLocalContent fh)
		{
			fileHandlers.Remove(fh);
			Fail(ex);
		}

		protected virtual void PostDownloading()
		{
			if (onDownloadingDone != null)
			{
				onDownloadingDone();
			}
		}

		private void FileReady()
		{
			filesLeft--;
			if (filesLeft == 0 && !failed)
			{
				PostDownloading();
			}
		}

		/// <summary>
		/// Reports the first failure of a run once; the downloader can be run again.
		/// </summary>
		private void Fail(Exception ex)
		{
			failed = true;
			Action<Exception> onFail = onDownloadingFail;
			onDownloadingFail = null;
			if (onFail != null)
			{
				Debug.LogWarning(GetType().Name + ": downloading failed - " + ex);
				onFail(ex);
			}
		}
	}
}

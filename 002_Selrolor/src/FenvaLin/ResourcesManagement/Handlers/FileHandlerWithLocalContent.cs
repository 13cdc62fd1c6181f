using System;
using System.Collections;
using Selrolor.Belvinia.Entities;
using Selrolor.Belvinia.Services;
using FenvaLin.FileManagement;

namespace FenvaLin.ResourcesManagement.Handlers
{
	/// <summary>
	/// A Belvinia file resource with its downloaded content and the copy kept on the device.
	/// </summary>
	public class FileHandlerWithLocalContent
	{
		private readonly FileHandler fileHandler;
		private readonly string label;

		public FileHandlerWithLocalContent(FileHandler fileHandler)
		{
			this.fileHandler = fileHandler;
			label = fileHandler.Label;
		}

		/// <summary>
		/// A file known only by the copy on the device (its resource was not asked for).
		/// </summary>
		public FileHandlerWithLocalContent(string label)
		{
			this.label = label;
		}

		public string Label { get { return label; } }
		public string FileName { get { return label; } }
		public DateTime? Created { get { return fileHandler != null ? fileHandler.Created : null; } }
		public DateTime? Updated { get { return fileHandler != null ? fileHandler.Updated : null; } }
		public uint Version { get { return fileHandler != null ? fileHandler.Version : 0; } }
		public long? Size { get { return fileHandler != null ? fileHandler.Size : null; } }
		public string Checksum { get { return fileHandler != null ? fileHandler.Checksum : null; } }

		public bool NeedUpdate { get; set; }

		public byte[] Content { get; private set; }

		public bool HasContent { get { return Content != null; } }

		public byte[] LocalContent
		{
			get { return Singleton<FileManager>.Instance.LoadFile(FileName); }
		}

		/// <summary>
		/// Downloads the file from its path. The whole file is read into Content, streamed or not.
		/// </summary>
		public IEnumerator DownloadContent(bool useStreaming, Action onSuccess, Action<Exception> onFail)
		{
			if (fileHandler == null || string.IsNullOrEmpty(fileHandler.Path))
			{
				onFail(new InvalidOperationException("File " + label + " has no path to download from"));
				yield break;
			}
			IBinaryDownloadRequest request = Registry.ExternalDownloadRequestFactory.PrepareDownloadBinaryRequest(fileHandler.Path);
			yield return request.Send();
			if (request.IsSuccessful)
			{
				Content = request.Result ?? new byte[0];
				onSuccess();
			}
			else
			{
				onFail(request.Error);
			}
		}
	}
}

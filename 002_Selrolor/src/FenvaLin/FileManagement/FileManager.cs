using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using TdF.FileManagement;
using UnityEngine;

namespace FenvaLin.FileManagement
{
	/// <summary>
	/// Keeps downloaded files under the persistent data path, with a history of their versions,
	/// so that a file the server has not changed is not downloaded again.
	/// </summary>
	public class FileManager : Singleton<FileManager>
	{
		private const string HistoryFileName = "files_history.txt";

		private Dictionary<string, FileHistoryEntry> history;

		public static string FilePath
		{
			get
			{
				string path = Path.Combine(Application.persistentDataPath, "Files") + Path.DirectorySeparatorChar;
				Directory.CreateDirectory(path);
				return path;
			}
		}

		private Dictionary<string, FileHistoryEntry> History
		{
			get
			{
				if (history == null)
					ReloadFilesHistory();
				return history;
			}
		}

		public bool HasAnyHistory()
		{
			return History.Count > 0;
		}

		public void ClearFilesHistory()
		{
			history = new Dictionary<string, FileHistoryEntry>();
			File.Delete(FilePath + HistoryFileName);
		}

		/// <summary>
		/// Reads the history file: one line per file, "name TAB time-ticks TAB size TAB version".
		/// </summary>
		public void ReloadFilesHistory()
		{
			history = new Dictionary<string, FileHistoryEntry>();
			string historyFile = FilePath + HistoryFileName;
			if (!File.Exists(historyFile))
				return;
			foreach (string line in File.ReadAllLines(historyFile))
			{
				string[] fields = line.Split('\t');
				if (fields.Length < 4)
					continue;
				FileHistoryEntry entry = new FileHistoryEntry();
				entry.fileName = fields[0];
				entry.fileCreationTime = fields[1].Length == 0 ? (DateTime?)null : new DateTime(long.Parse(fields[1], CultureInfo.InvariantCulture));
				entry.fileSize = long.Parse(fields[2], CultureInfo.InvariantCulture);
				entry.version = uint.Parse(fields[3], CultureInfo.InvariantCulture);
				history[entry.fileName] = entry;
			}
		}

		/// <summary>
		/// True unless the same version of the file, with the same time (and size, when the server gives it), is saved here.
		/// The history keeps no checksums, so a checksum alone does not ask for a download.
		/// </summary>
		public bool FileNeedUpdate(string fileName, DateTime? fileTime, uint version, long? size, string checksum)
		{
			FileHistoryEntry entry;
			if (!History.TryGetValue(fileName, out entry) || !File.Exists(FilePath + fileName))
				return true;
			if (entry.version != version || entry.fileCreationTime != fileTime)
				return true;
			return size.HasValue && size.Value != entry.fileSize;
		}

		public byte[] LoadFile(string fileName)
		{
			string path = FilePath + fileName;
			return File.Exists(path) ? File.ReadAllBytes(path) : null;
		}

		/// <summary>
		/// Saves the file and records it in the history; the history file is written now unless deferHistorySave.
		/// </summary>
		public void SaveFile(string fileName, DateTime? fileTime, byte[] content, uint version, bool deferHistorySave)
		{
			File.WriteAllBytes(FilePath + fileName, content);
			FileHistoryEntry entry = new FileHistoryEntry();
			entry.fileName = fileName;
			entry.fileCreationTime = fileTime;
			entry.fileSize = content.LongLength;
			entry.version = version;
			History[fileName] = entry;
			if (!deferHistorySave)
				SaveFilesHistory();
		}

		private void SaveFilesHistory()
		{
			List<string> lines = new List<string>();
			foreach (FileHistoryEntry entry in History.Values)
			{
				string time = entry.fileCreationTime.HasValue ? entry.fileCreationTime.Value.Ticks.ToString(CultureInfo.InvariantCulture) : string.Empty;
				lines.Add(entry.fileName + "\t" + time + "\t" + entry.fileSize.ToString(CultureInfo.InvariantCulture) + "\t" + entry.version.ToString(CultureInfo.InvariantCulture));
			}
			File.WriteAllLines(FilePath + HistoryFileName, lines.ToArray());
		}
	}
}

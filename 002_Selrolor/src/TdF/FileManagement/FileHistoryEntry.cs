using System;

namespace TdF.FileManagement
{
	/// <summary>
	/// File history entry.
	/// </summary>
	[Serializable()]
	public class FileHistoryEntry
	{
		public string fileName;
		/// <summary>
		/// Nullable: an entry may carry no creation time.
		/// </summary>
		public DateTime? fileCreationTime;
		public long fileSize;
		public uint version;
	}
}

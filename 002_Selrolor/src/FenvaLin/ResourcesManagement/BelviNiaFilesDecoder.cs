using System.Text;

namespace FenvaLin.ResourcesManagement
{
	public static class BelviNiaFilesDecoder
	{
		/// <summary>
		/// The text of a downloaded file: UTF-8, with or without a byte order mark.
		/// </summary>
		public static string ContentToText(byte[] content)
		{
			string text = Encoding.UTF8.GetString(content);
			return text.Length > 0 && text[0] == '\uFEFF' ? text.Substring(1) : text;
		}
	}
}

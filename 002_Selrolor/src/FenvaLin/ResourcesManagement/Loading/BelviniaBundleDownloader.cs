using FenvaLin.ResourcesManagement.Handlers;

namespace FenvaLin.ResourcesManagement.Loading
{
	/// <summary>
	/// Downloads asset bundles (file resources labelled with the bundle's name) and loads them into AssetBundleManager.
	/// </summary>
	public class BelviniaBundleDownloader : BelviniaFileDownloader
	{
		protected override void PostDownloading()
		{
			foreach (FileHandlerWithLocalContent fileHandler in fileHandlers)
			{
				byte[] content = fileHandler.HasContent ? fileHandler.Content : fileHandler.LocalContent;
				if (content != null)
				{
					Singleton<AssetBundleManager>.Instance.LoadAssetBundle(fileHandler.Label, content);
				}
			}
			base.PostDownloading();
		}
	}
}

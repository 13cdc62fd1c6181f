using FenvaLin.ResourcesManagement.Loading;
using UnityEngine;

/// <summary>
/// The StartScene scene: the boot component and the downloaders it runs in order, wired to each other
/// as the scene's serialized references wire them.
/// </summary>
public static class StartScene
{
	public static void Setup()
	{
		GameObject root = new GameObject("ResourcesInitializer");
		BelviniaFileDownloader versionCheck = AddDownloader<BelviniaFileVersionCheckFileDownloader>(root, "FileVersionCheckDownloader", "FilesVersionNumber");
		BelviniaFileDownloader platformManifest = AddDownloader<BelviniaPlatformManifestDownloader>(root, "PlatformManifestDownloader", null);
		BelviniaFileDownloader startFiles = AddDownloader<BelviniaStartFilesSheetDownloader>(root, "StartFilesDownloader", "StartFiles");
		// The start-files sheet gives the other three their files.
		BelviniaFileDownloader staticData = AddDownloader<BelviniaSheetDownloader>(root, "StaticDataDownloader", null);
		BelviniaFileDownloader encogData = AddDownloader<BelviniaEncogDownloader>(root, "EncogDataDownloader", null);
		BelviniaFileDownloader assetBundles = AddDownloader<BelviniaBundleDownloader>(root, "AssetBundleDownloader", null);
		MainMenuScene.Wire(startFiles, "StaticDataDownloader", staticData);
		MainMenuScene.Wire(startFiles, "EncogDataDownloader", encogData);
		MainMenuScene.Wire(startFiles, "AssetBundleDownloader", assetBundles);

		ResourcesInitializer initializer = root.AddComponent<ResourcesInitializer>();
		MainMenuScene.Wire(initializer, "fileVersionCheckDownloader", versionCheck);
		MainMenuScene.Wire(initializer, "platformManifestDownloader", platformManifest);
		MainMenuScene.Wire(initializer, "startFilesDownloader", startFiles);
		MainMenuScene.Wire(initializer, "staticDataDownloader", staticData);
		MainMenuScene.Wire(initializer, "encogDataDownloader", encogData);
		MainMenuScene.Wire(initializer, "assetBundleDownloader", assetBundles);
	}

	static BelviniaFileDownloader AddDownloader<T>(GameObject root, string name, string fileName) where T : BelviniaFileDownloader
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(root.transform, false);
		T downloader = go.AddComponent<T>();
		if (fileName != null)
			downloader.SetFilesToDownload(new System.Collections.Generic.List<string> { fileName });
		return downloader;
	}
}

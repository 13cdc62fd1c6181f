using System.Reflection;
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
		Wire(startFiles, "StaticDataDownloader", staticData);
		Wire(startFiles, "EncogDataDownloader", encogData);
		Wire(startFiles, "AssetBundleDownloader", assetBundles);

		ResourcesInitializer initializer = root.AddComponent<ResourcesInitializer>();
		Wire(initializer, "fileVersionCheckDownloader", versionCheck);
		Wire(initializer, "platformManifestDownloader", platformManifest);
		Wire(initializer, "startFilesDownloader", startFiles);
		Wire(initializer, "staticDataDownloader", staticData);
		Wire(initializer, "encogDataDownloader", encogData);
		Wire(initializer, "assetBundleDownloader", assetBundles);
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

	// A serialized reference, set as the scene sets it; the blank the engine made for it goes away.
	static void Wire(Component owner, string fieldName, Component value)
	{
		FieldInfo field = owner.GetType().GetField(fieldName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
		Component blank = field.GetValue(owner) as Component;
		if (blank != null && blank != value)
			Object.Destroy(blank.gameObject);
		field.SetValue(owner, value);
	}
}

/*
 * Static helper that loads a named sprite from an asset bundle through a temporary
 * DontDestroyOnLoad object. If the bundle is loaded, loading starts at once. If another call is
 * already downloading it, this call polls each frame until it is loaded. Otherwise a downloader
 * component is added and the bundle is downloaded. The shared bundlesLoading list tracks downloads
 * in progress. A bundle is removed from it when its sprite finishes loading or its download fails,
 * and the temporary object is destroyed at those same points.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using FenvaLin.FileManagement;
using UnityEngine;
using UnityEngine.UI;

namespace FenvaLin.ResourcesManagement.Loading
{
	public class SpriteLoader
	{
		/// <summary>
		/// Shared by all calls. It lets concurrent requests for one bundle wait on a single
		/// download.
		/// </summary>
		private static List<string> bundlesLoading = new List<string>();

		public static void LoadSprite(Action<Sprite> callback, string bundle, string imageName)
		{
			BelviniaBundleSpriteLoader spriteLoader = PrepareLoader(bundle, imageName);

			Action StartLoading = () =>
		   {
			   spriteLoader.StartLoading(() =>
			   {
				   if (bundlesLoading.Contains(bundle))
				   {
					   bundlesLoading.Remove(bundle);
				   }
				   callback(spriteLoader.LoadedSprite);
				   GameObject.Destroy(spriteLoader.gameObject);
			   });
		   };

			if (Singleton<AssetBundleManager>.Instance.IsAssetBundleLoaded(bundle))
			{
				StartLoading();
			}
			else
			{
				if (bundlesLoading.Contains(bundle))
				{
					// Waits for the download already in progress instead of starting a second one.
					spriteLoader.StartCoroutine(StartLoadingWhenBundleIsReady(bundle, StartLoading));
				}
				else
				{
					BelviniaBundleDownloader spriteDownloader = spriteLoader.gameObject.AddComponent<BelviniaBundleDownloader>();
					List<string> fileNames = new List<string>();
					fileNames.Add(bundle);
					// Added before the download starts, so later calls for this bundle take the
					// waiting path.
					bundlesLoading.Add(bundle);
					spriteDownloader.SetFilesToDownload(fileNames);

					spriteDownloader.RunDownloadingProcess(() =>
					{
						StartLoading();
					}, (exc) =>
					{
						if (bundlesLoading.Contains(bundle))
						{
							bundlesLoading.Remove(bundle);
						}
						GameObject.Destroy(spriteLoader.gameObject);
					});
				}
			}
		}

		private static IEnumerator StartLoadingWhenBundleIsReady(string bundle, Action startLoading)
		{
			while (!Singleton<AssetBundleManager>.Instance.IsAssetBundleLoaded(bundle))
			{
				yield return new WaitForEndOfFrame();
			}
			startLoading();
		}

		/// <summary>
		/// The null check covers an Image destroyed while the sprite was loading.
		/// </summary>
		public static void LoadSprite(Image targetImage, string bundle, string imageName, bool setNativeSize = false, bool preserveAspectRatio = false)
		{
			LoadSprite((Sprite sprite) =>
		   {
			   if (targetImage != null)
			   {
				   targetImage.sprite = sprite;
				   if (setNativeSize)
				   {
					   targetImage.SetNativeSize();
				   }
				   if (preserveAspectRatio)
				   {
					   targetImage.preserveAspect = true;
				   }
			   }
		   }, bundle, imageName);
		}

		static BelviniaBundleSpriteLoader PrepareLoader(string bundle, string imageName)
		{
			GameObject loaderGO = new GameObject("SpriteLoader");
			BelviniaBundleSpriteLoader spriteLoader = loaderGO.AddComponent<BelviniaBundleSpriteLoader>();
			// Kept across scene loads, so the coroutines running on this object continue.
			GameObject.DontDestroyOnLoad(loaderGO);

			spriteLoader.AssetBundleName = bundle;
			spriteLoader.AssetName = imageName;

			return spriteLoader;
		}
	}
}

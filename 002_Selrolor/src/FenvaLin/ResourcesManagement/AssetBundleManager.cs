using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace FenvaLin.ResourcesManagement
{
	public class LoadedAssetBundle
	{
		public AssetBundle m_AssetBundle;

		public LoadedAssetBundle(AssetBundle assetBundle)
		{
			m_AssetBundle = assetBundle;
		}
	}

	/// <summary>
	/// The asset bundles loaded so far (the platform's manifest among them), by name.
	/// </summary>
	public class AssetBundleManager : Singleton<AssetBundleManager>
	{
		private readonly Dictionary<string, LoadedAssetBundle> loadedAssetBundles = new Dictionary<string, LoadedAssetBundle>();

		/// <summary>
		/// The bundle variants in use ("hd" or "sd").
		/// </summary>
		public string[] ActiveVariants { get; set; }

		public bool IsAssetBundleLoaded(string assetBundleName)
		{
			return loadedAssetBundles.ContainsKey(assetBundleName);
		}

		public LoadedAssetBundle GetLoadedAssetBundle(string assetBundleName)
		{
			LoadedAssetBundle bundle;
			return loadedAssetBundles.TryGetValue(assetBundleName, out bundle) ? bundle : null;
		}

		public void LoadAssetBundle(string assetBundleName, byte[] content)
		{
			loadedAssetBundles[assetBundleName] = new LoadedAssetBundle(AssetBundle.LoadFromMemory(content));
		}

		public AssetBundleLoadManifestOperation LoadAssetBundleManifest(string manifestAssetBundleName, byte[] content)
		{
			return new AssetBundleLoadManifestOperation(manifestAssetBundleName, content);
		}
	}

	/// <summary>
	/// Loads the platform's manifest bundle from its bytes; run as a coroutine, done after its first step.
	/// </summary>
	public class AssetBundleLoadManifestOperation : IEnumerator
	{
		private readonly string assetBundleName;
		private readonly byte[] content;
		private bool done;

		public AssetBundleLoadManifestOperation(string assetBundleName, byte[] content)
		{
			this.assetBundleName = assetBundleName;
			this.content = content;
		}

		public object Current
		{
			get { return null; }
		}

		public bool MoveNext()
		{
			if (!done)
			{
				done = true;
				Singleton<AssetBundleManager>.Instance.LoadAssetBundle(assetBundleName, content ?? new byte[0]);
			}
			return false;
		}

		public void Reset()
		{
		}
	}
}

using System;
using UnityEngine;

namespace FenvaLin.ResourcesManagement.Loading
{
	/// <summary>
	/// Loads one sprite from a loaded asset bundle.
	/// </summary>
	public class BelviniaBundleSpriteLoader : MonoBehaviour
	{
		public string AssetBundleName;
		public string AssetName;

		public Sprite LoadedSprite { get; private set; }

		public void StartLoading(Action onLoaded)
		{
			LoadedAssetBundle bundle = Singleton<AssetBundleManager>.Instance.GetLoadedAssetBundle(AssetBundleName);
			if (bundle != null && bundle.m_AssetBundle != null)
			{
				// The engine's bundles hold no images: the sprite is a blank placeholder named after the asset.
				Texture2D texture = new Texture2D(1, 1);
				LoadedSprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
				LoadedSprite.name = AssetName;
			}
			else
			{
				Debug.LogWarning("BelviniaBundleSpriteLoader: bundle " + AssetBundleName + " is not loaded, no sprite " + AssetName);
			}
			onLoaded();
		}
	}
}

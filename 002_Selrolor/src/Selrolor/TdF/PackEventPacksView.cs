using System.Collections.Generic;
using TdF.ResourcesManagement;
using TMPro;
using UnityEngine;

namespace Selrolor.TdF
{
	/// <summary>The packs a pack event offers, with the points the player has.</summary>
	public class PackEventPacksView : MonoBehaviour
	{
		[SerializeField]
		private PackEventPackView packViewPrefab;
		[SerializeField]
		private Transform packsParent;
		[SerializeField]
		private TextMeshProUGUI scoreLabel;

		private readonly List<PackEventPackView> packViews = new List<PackEventPackView>();

		public void Setup(PackEventStaticData staticData, int currentScore)
		{
			scoreLabel.text = currentScore.ToString();
			for (int i = 0; i < staticData.Packs.Length; i++)
			{
				if (i == packViews.Count)
					packViews.Add(Instantiate(packViewPrefab, packsParent));
				PackEventPackStaticData pack = staticData.Packs[i];
				ShopPackItem item = Singleton<ItemDatabase>.Instance.GetItem(pack.PackLabel) as ShopPackItem;
				string name = item != null ? item.NameLocId : pack.PackLabel;
				packViews[i].gameObject.SetActive(true);
				packViews[i].Setup(name, name, "iap-packs-gfx", pack.ScoreNeeded, currentScore >= pack.ScoreNeeded, true, 100f, 100f);
			}
		}
	}
}

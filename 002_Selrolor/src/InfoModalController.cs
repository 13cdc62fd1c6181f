/*
 * Fills a credits list when the object starts: a fixed, ordered list of localization keys becomes
 * one instantiated row per key, each showing the localized string and parented under ListContainer
 * in list order.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using TdF.Localization;

public class InfoModalController : MonoBehaviour
{
	public GameObject PrefabLine;
	public GameObject PrefabTitleLine;
	public RectTransform ListContainer;

	private void Start()
	{
		// The order of this list is the display order, because each new row is appended as the
		// container's last child.
		List<string> textsList = new List<string>();
		textsList.Add("ID_CREDITS_BIG_TITLE");
		textsList.Add("ID_CREDITS_BIG_LABEL");
		textsList.Add("ID_CREDITS_CONTACT_TITLE");
		textsList.Add("ID_CREDITS_CONTACT_LABEL");
		textsList.Add("ID_CREDITS_START_TITLE");
		textsList.Add("ID_CREDITS_TITLE_1");
		textsList.Add("ID_CREDITS_LABEL_1");
		textsList.Add("ID_CREDITS_TEXT_1");
		textsList.Add("ID_CREDITS_LABEL_2");
		textsList.Add("ID_CREDITS_TEXT_2");
		textsList.Add("ID_CREDITS_LABEL_3");
		textsList.Add("ID_CREDITS_TEXT_3");
		textsList.Add("ID_CREDITS_LABEL_4");
		textsList.Add("ID_CREDITS_TEXT_4");
		textsList.Add("ID_CREDITS_TITLE_2");
		textsList.Add("ID_CREDITS_LABEL_5");
		textsList.Add("ID_CREDITS_TEXT_5");
		textsList.Add("ID_CREDITS_LABEL_6");
		textsList.Add("ID_CREDITS_TEXT_6");
		textsList.Add("ID_CREDITS_LABEL_7");
		textsList.Add("ID_CREDITS_TEXT_7");
		textsList.Add("ID_CREDITS_LABEL_8");
		textsList.Add("ID_CREDITS_TEXT_8");
		textsList.Add("ID_CREDITS_LABEL_9");
		textsList.Add("ID_CREDITS_TEXT_9");
		textsList.Add("ID_CREDITS_LABEL_10");
		textsList.Add("ID_CREDITS_TEXT_10");
		textsList.Add("ID_CREDITS_LABEL_11");
		textsList.Add("ID_CREDITS_TEXT_11");
		textsList.Add("ID_CREDITS_LABEL_12");
		textsList.Add("ID_CREDITS_TEXT_12");
		textsList.Add("ID_CREDITS_LABEL_13");
		textsList.Add("ID_CREDITS_TEXT_13");
		textsList.Add("ID_CREDITS_LABEL_14");
		textsList.Add("ID_CREDITS_TEXT_14");
		textsList.Add("ID_CREDITS_LABEL_15");
		textsList.Add("ID_CREDITS_TEXT_15");

		
		for (int i = 0; i < textsList.Count; i++) 
		{
			// Keys containing "TEXT" (for example ID_CREDITS_TEXT_3) use PrefabTitleLine. Every
			// other key, titles and labels included, uses PrefabLine.
			GameObject prefab = PrefabLine;
			if(textsList[i].Contains("TEXT"))
				prefab = PrefabTitleLine;

			GameObject newObj = Instantiate(prefab);
			// The prefab needs a TextMeshProUGUI somewhere in its hierarchy, and
			// GetComponentInChildren takes the first one it finds.
			newObj.GetComponentInChildren<TMPro.TextMeshProUGUI>().text = Singleton<LocalizationManager>.Instance.GetLocalizedString(textsList[i]);
			// Passing false keeps the prefab's local position, scale and anchors rather than its
			// world placement, so the row sits under the container as authored.
			newObj.transform.SetParent(ListContainer, false);
		}
	
	}

	void Update () {
	
	}


}

/*
 * Summarizes a reward of one bike part type across levels 2 to 10. Setup shows only the first
 * indexShown + 1 label and background slots, writes each level's quantity into its slot, and adds
 * the quantities into a total. The icon shows the highest level that has a positive quantity, and
 * the name label shows the localized name of the part type. Slot i always holds level i + 2, so
 * the label list needs at least nine entries.
 */
namespace Selrolor.TdF
{
    using UnityEngine;
    using UnityEngine.UI;
    using System.Collections.Generic;
    using global::TdF.ResourcesManagement;
    using global::TdF.Localization;
    using TMPro;
    using global::FenvaLin.ResourcesManagement.Loading;
    
    public class BikePartRewardViewWithAllLevels : MonoBehaviour
    {
        [SerializeField]
        private Image icon;
        
        [SerializeField]
        private TextMeshProUGUI nameLabel;
        
        [SerializeField]
        private TextMeshProUGUI totalAmount;
        
        [SerializeField]
        private List<TextMeshProUGUI> labelsList;
        
        [SerializeField]
        private List<Image> backgroundsList;
        
        public void Setup(int indexShown, BikePartType type, BikePartItemReward lvl2, BikePartItemReward lvl3, BikePartItemReward lvl4, BikePartItemReward lvl5,
            BikePartItemReward lvl6, BikePartItemReward lvl7, BikePartItemReward lvl8, BikePartItemReward lvl9, BikePartItemReward lvl10)
        {
            
            // The loop stops at the shorter of the two lists. With indexShown 2, slots 0 to 2 are
            // shown and all others are hidden.
            for (var i = 0; i < labelsList.Count && i < backgroundsList.Count; i++)
            {
              labelsList[i].gameObject.SetActive(i <= indexShown);
              backgroundsList[i].gameObject.SetActive(i <= indexShown);
            }
            
            // Level 2 stays the icon level when no reward has a positive quantity.
            int highestLevelAquired = 2;
            int totalQuantity = 0;
            int amountToAdd = 0;
            
            // Each later positive amount overwrites the level. With lvl3 = 2 and lvl7 = 1 and all
            // others null, the total is 3 and the icon level is 7.
            amountToAdd = SetupBikePartLabel(lvl2, labelsList[0]);
            totalQuantity += amountToAdd;
            if (amountToAdd > 0)
            {
                highestLevelAquired = 2;
            }
            amountToAdd = SetupBikePartLabel(lvl3, labelsList[1]);
            totalQuantity += amountToAdd;
            if (amountToAdd > 0)
            {
                highestLevelAquired = 3;
            }
            amountToAdd = SetupBikePartLabel(lvl4, labelsList[2]);
            totalQuantity += amountToAdd;
            if (amountToAdd > 0)
            {
                highestLevelAquired = 4;
            }
            amountToAdd = SetupBikePartLabel(lvl5, labelsList[3]);
            totalQuantity += amountToAdd;
            if (amountToAdd > 0)
            {
                highestLevelAquired = 5;
            }
            amountToAdd = SetupBikePartLabel(lvl6, labelsList[4]);
            totalQuantity += amountToAdd;
            if (amountToAdd > 0)
            {
                highestLevelAquired = 6;
            }
            amountToAdd = SetupBikePartLabel(lvl7, labelsList[5]);
            totalQuantity += amountToAdd;
            if (amountToAdd > 0)
            {
                highestLevelAquired = 7;
            }
            amountToAdd = SetupBikePartLabel(lvl8, labelsList[6]);
            totalQuantity += amountToAdd;
            if (amountToAdd > 0)
            {
                highestLevelAquired = 8;
            }
            amountToAdd = SetupBikePartLabel(lvl9, labelsList[7]);
            totalQuantity += amountToAdd;
            if (amountToAdd > 0)
            {
                highestLevelAquired = 9;
            }
            amountToAdd = SetupBikePartLabel(lvl10, labelsList[8]);
            totalQuantity += amountToAdd;
            if (amountToAdd > 0)
            {
                highestLevelAquired = 10;
            }
            
           
            // The icon is the item in the type's list whose Level equals the highest level found,
            // not the one at a list index.
            BikePartItem item = ItemDatabase.Instance.GetBikePartList(type).Find(b => b.Level == highestLevelAquired);
            SpriteLoader.LoadSprite(icon,item.BundleName, item.ImageName, false, true);
            
            // The localization key is the enum member's name as written, such as "FRAME".
            nameLabel.text = Singleton<LocalizationManager>.Instance.GetLocalizedString(type.ToString());
            // The total always carries the "x" prefix, so an empty reward reads "x0".
            totalAmount.text = "x" + totalQuantity.ToString();
        }
        
        /// <summary>
        /// A missing reward writes "x0", greys the label and counts as 0. A present reward writes
        /// and returns its quantity even when that quantity is zero, which keeps it from changing
        /// the icon level.
        /// </summary>
        private int SetupBikePartLabel(BikePartItemReward reward, TextMeshProUGUI label)
        {
            if (reward != null)
            {
                label.text = "x" + reward.Quantity.ToString();
                return reward.Quantity;
            }
            label.text = "x0";
            // This is an opaque mid grey, with each colour channel at 0.62.
            label.color = new Color(0.620f, 0.620f, 0.620f, 1);
            return 0;
        }
        
        
    }
}

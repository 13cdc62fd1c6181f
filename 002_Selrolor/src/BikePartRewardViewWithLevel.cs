/*
 * Displays a bike part reward together with its level. SetData turns on the parent, writes the
 * amount and a level caption to the labels and their outline copies, and loads either a generic
 * icon or the sprite for that level from the item database. The level label must be assigned,
 * while both outline labels and the amount label may be left empty.
 */
using DG.Tweening;
using Selrolor.TdF;
using UnityEngine;
using TdF.Resources;
using TdF.ResourcesManagement;
using FenvaLin.ResourcesManagement.Loading;
using UnityEngine.UI;
using TMPro;

public class BikePartRewardViewWithLevel : MonoBehaviour
{
    [SerializeField]
    private GameObject parent;

    [SerializeField]
    private Image icon;
    
    [SerializeField] 
    private TextMeshProUGUI amountLabel;
    [SerializeField] 
    private TextMeshProUGUI amountLabelOutline;
    
    [SerializeField] 
    private TextMeshProUGUI levelLabel;
    [SerializeField] 
    private TextMeshProUGUI levelLabelOutline;
    
    public void SetActive(bool isActive)
    {
        parent.SetActive(isActive);
    }

    public void SetData(BikePartType partType, int bikePartLevel, int quantity, bool addX = true, bool useGenericBikePartIcon = false)
    {
        parent.SetActive(true);
        string amount = (addX ? "x" : string.Empty) + quantity;
        if (amountLabel != null)
        {
           amountLabel.text = amount;
        }
        if (amountLabelOutline != null)
        {
            amountLabelOutline.text = amount;
        }
        
        // The level sits above the word on two lines, so level 4 becomes "4\nlvl".
        string level = bikePartLevel + "\nlvl";
        levelLabel.text = level;
        if (levelLabelOutline != null)
        {
            levelLabelOutline.text = level;;
        }
        
        if (useGenericBikePartIcon)
        {
            SpriteLoader.LoadSprite(icon, "bike-parts-gfx", "genericBikePart", false);
        }
        else
        {
            var bikeParts = ItemDatabase.Instance.GetBikePartList(partType);
            // Level L reads index L - 1, so level 3 needs at least three entries. A shorter or
            // null list leaves the icon unchanged.
            if (bikeParts != null && bikeParts.Count > bikePartLevel - 1)
            {
                var part = bikeParts[bikePartLevel - 1];
                SpriteLoader.LoadSprite(icon, part.BundleName, part.ImageName); 
            }
        }
    }
}

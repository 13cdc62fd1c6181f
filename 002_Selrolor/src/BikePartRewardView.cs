/*
 * Displays one bike part reward: it turns on its root object, writes the quantity to the amount
 * label and its optional outline copy, and loads an icon sprite into the image. The icon is either
 * a generic sprite from a fixed bundle or the sprite of the second entry in the item database's
 * list for the given part type.
 */
using UnityEngine;
using UnityEngine.UI;
using TdF.ResourcesManagement;
using FenvaLin.ResourcesManagement.Loading;
using TMPro;

public class BikePartRewardView : MonoBehaviour
{
    public GameObject GameObject;

    public Image Icon;
    public TextMeshProUGUI Amount;
    public TextMeshProUGUI AmountOutline;

    public void SetActive(bool isActive)
    {
        GameObject.SetActive(isActive);
    }

    public void SetData(BikePartType partType, uint quantity, bool addX = true, bool showGenericIcon = false)
    {
        GameObject.SetActive(true);
        // With quantity 3 the label reads "x3" when addX is true and "3" when it is false.
        Amount.text = (addX ? "x" : string.Empty) + quantity;

        // The outline label is optional, so it only gets a copy of the final text when it is
        // assigned.
        if (AmountOutline != null)
        {
            AmountOutline.text = Amount.text;
        }

        if (showGenericIcon)
        {
            SpriteLoader.LoadSprite(Icon, "bike-parts-gfx", "genericBikePart", false, false);
            // Returning here skips the per-type lookup, so partType is ignored when the generic
            // icon is requested.
            return;
        }
        // A part type with no case here leaves whatever sprite the icon already had.
        switch (partType)
        {
            case BikePartType.FRAME:
                 // Index 2 - 1 is 1, so every case shows the second entry of that type's list
                 // whatever the quantity is, and the list needs at least two entries.
                 var framePart = ItemDatabase.Instance.GetBikePartList(BikePartType.FRAME)[2 - 1];
                 SpriteLoader.LoadSprite(Icon, framePart.BundleName, framePart.ImageName); 
                break;
            case BikePartType.HANDLEBAR:
                var handlebarPart = ItemDatabase.Instance.GetBikePartList(BikePartType.HANDLEBAR)[2 - 1];
                SpriteLoader.LoadSprite(Icon, handlebarPart.BundleName, handlebarPart.ImageName); 
                break;
            case BikePartType.PEDAL:
                var pedalPart = ItemDatabase.Instance.GetBikePartList(BikePartType.PEDAL)[2 - 1];
                SpriteLoader.LoadSprite(Icon, pedalPart.BundleName, pedalPart.ImageName); 
                break;
            case BikePartType.SHIFTER:
                var shifterPart = ItemDatabase.Instance.GetBikePartList(BikePartType.SHIFTER)[2 - 1];
                SpriteLoader.LoadSprite(Icon, shifterPart.BundleName, shifterPart.ImageName); 
                break;
            case BikePartType.WHEEL:
                var wheelPart = ItemDatabase.Instance.GetBikePartList(BikePartType.WHEEL)[2 - 1];
                SpriteLoader.LoadSprite(Icon, wheelPart.BundleName, wheelPart.ImageName);
                break;
        }
    }
}

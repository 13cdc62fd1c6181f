/*
 * Supplies the horizontal axis to the InfiniteScroll base: an item's size is its layout element's
 * minimum width plus the content group's spacing, positions come from x, and offsets are negated.
 */
using UnityEngine;

public class InfiniteHorizontalScroll : InfiniteScroll
{

    #region implemented abstract members of InfiniteScroll

    protected override float GetSize (RectTransform item)
    {
        return item.GetComponent<UnityEngine.UI.LayoutElement> ().minWidth + content.GetComponent<UnityEngine.UI.HorizontalLayoutGroup> ().spacing;
    }

    protected override float GetDimension (Vector2 vector)
    {
        return vector.x;
    }

    protected override Vector2 GetVector (float value)
    {
        return new Vector2 (-value, 0);
    }

    protected override float GetPos (RectTransform item)
    {
        // Both local x values are negated, so an item at x 300 in content at x -100 gives -300 -
        // (-100) = -200.
        return - item.localPosition.x  - content.localPosition.x;
    }

    protected override int OneOrMinusOne ()
    {
        return -1;
    }

    protected override int ScreenBorder ()
    {
        return Screen.width;
    }

    #endregion
}

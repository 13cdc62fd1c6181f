using UnityEngine;

public class InfiniteVerticalScroll : InfiniteScroll
{
	protected override float GetSize(RectTransform item)
	{
		return item.GetComponent<UnityEngine.UI.LayoutElement>().minHeight + content.GetComponent<UnityEngine.UI.VerticalLayoutGroup>().spacing;
	}

	protected override float GetDimension(Vector2 vector)
	{
		return vector.y;
	}

	protected override Vector2 GetVector(float value)
	{
		return new Vector2(0, -value);
	}

	protected override float GetPos(RectTransform item)
	{
		return item.localPosition.y + content.localPosition.y;
	}

	protected override int OneOrMinusOne()
	{
		return 1;
	}

	protected override int ScreenBorder()
	{
		return Screen.height;
	}
}

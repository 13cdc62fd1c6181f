using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A list of maxItem numbered rows (1 to maxItem) with only the row objects that fit on the screen, and one more: a row that
/// scrolls out at the start comes back at the end as the next number (and the other way), built again by onCreateCallback.
/// Subclasses give the axis: a row's size, the vector along the axis, and how far past the start a row is.
/// </summary>
public abstract class InfiniteScroll : MonoBehaviour
{
	public RectTransform prefab;
	public RectTransform content;
	public int maxItem;
	public Action<RectTransform, int> onCreateCallback;

	private readonly List<RectTransform> items = new List<RectTransform>();
	private int firstNumber = 1;
	private bool paused = true;
	private float lastScroll = float.NaN;

	protected abstract float GetSize(RectTransform item);
	protected abstract float GetDimension(Vector2 vector);
	protected abstract Vector2 GetVector(float value);
	protected abstract float GetPos(RectTransform item);
	protected abstract int OneOrMinusOne();
	protected abstract int ScreenBorder();

	/// <summary>The rows from the first number, as many as fit.</summary>
	public void Init()
	{
		foreach (RectTransform item in items)
		{
			if (item != null)
				Destroy(item.gameObject);
		}
		items.Clear();
		firstNumber = 1;
		content.localPosition = Vector3.zero;
		int count = Mathf.Min(maxItem, Mathf.CeilToInt(ScreenBorder() / GetSize(prefab)) + 1);
		for (int i = 0; i < count; i++)
		{
			RectTransform item = Instantiate(prefab, content);
			item.gameObject.SetActive(true);
			items.Add(item);
			Place(item, i + 1);
		}
		paused = false;
	}

	public void Restart()
	{
		Init();
	}

	/// <summary>The rows stay as they are until the list starts again.</summary>
	public void Pause()
	{
		paused = true;
	}

	void Update()
	{
		float scroll = GetDimension(content.localPosition);
		if (paused || items.Count == 0 || scroll == lastScroll)
			return;
		lastScroll = scroll;
		float size = GetSize(prefab);
		while (GetPos(items[0]) > size && firstNumber + items.Count <= maxItem)
		{
			RectTransform item = items[0];
			items.RemoveAt(0);
			items.Add(item);
			Place(item, firstNumber + items.Count);
			firstNumber++;
		}
		while (GetPos(items[items.Count - 1]) < -ScreenBorder() && firstNumber > 1)
		{
			RectTransform item = items[items.Count - 1];
			items.RemoveAt(items.Count - 1);
			items.Insert(0, item);
			firstNumber--;
			Place(item, firstNumber);
		}
	}

	private void Place(RectTransform item, int number)
	{
		item.localPosition = GetVector(OneOrMinusOne() * GetSize(item) * (number - 1));
		item.name = "Row" + number;
		onCreateCallback(item, number);
	}
}

using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Pages side by side, the panel showing one at a time: the fixed pages set in the scene, then the pages added while
/// the screen builds. GoTo slides to a page (a drag does too, unless dragging is off); completeGo runs once it shows.
/// </summary>
public class DraggedPanel : MonoBehaviour, IEndDragHandler
{
	public RectTransform content;
	public List<GameObject> fixedPages = new List<GameObject>();
	public Action completeGo;

	private List<GameObject> pages = new List<GameObject>();
	private List<GameObject> dynamicPages = new List<GameObject>();
	private int currentID;
	private bool dragActive = true;

	public void Init()
	{
		pages.Clear();
		pages.AddRange(fixedPages);
	}

	public GameObject addDynamicContent(GameObject prefab)
	{
		GameObject page = Instantiate(prefab, content, false);
		dynamicPages.Add(page);
		pages.Add(page);
		return page;
	}

	public void DestroyContents()
	{
		for (int i = 0; i < dynamicPages.Count; i++)
		{
			pages.Remove(dynamicPages[i]);
			DestroyImmediate(dynamicPages[i]);
		}
		dynamicPages.Clear();
	}

	/// <summary>Lays the pages out side by side, each a panel wide.</summary>
	public void Build()
	{
		for (int i = 0; i < pages.Count; i++)
		{
			pages[i].transform.localPosition = new Vector3(i * content.rect.width, 0f, 0f);
		}
	}

	public void Reset()
	{
		GoTo(0, 0f, true, false);
	}

	public int GetCurrentID()
	{
		return currentID;
	}

	/// <summary>Shows the page at id after delay seconds; instant skips the slide, silent skips completeGo.</summary>
	public void GoTo(int id, float delay, bool instant, bool silent)
	{
		currentID = Mathf.Clamp(id, 0, Mathf.Max(0, pages.Count - 1));
		content.DOKill(false);
		Tweener slide = content.DOLocalMoveX(-currentID * content.rect.width, instant ? 0f : 0.3f).SetDelay(delay);
		if (!silent)
		{
			slide.OnComplete(delegate {
				if (completeGo != null)
					completeGo();
			});
		}
	}

	public void OnEndDrag(PointerEventData eventData)
	{
		if (dragActive && eventData.delta.x != 0f)
		{
			GoTo(currentID + (eventData.delta.x < 0f ? 1 : -1), 0f, false, false);
		}
	}

	public void Fade(float from, float to, float duration, float delay)
	{
		CanvasGroup group = GetComponent<CanvasGroup>();
		Fader.Fade(group != null ? group : gameObject.AddComponent<CanvasGroup>(), from, to, duration, delay);
	}

	public void DeativeDrag()
	{
		dragActive = false;
	}
}

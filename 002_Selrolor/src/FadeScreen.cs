using System;
using System.Collections.Generic;
using DG.Tweening;
using UIManager;
using UnityEngine;

/// <summary>
/// A screen that fades in and out through the CanvasGroup on its object.
/// </summary>
public class FadeScreen : AbstractScreen
{
	public float fadeDuration = 0.3f;

	public override void TransitionIn()
	{
		base.TransitionIn();
		CanvasGroup group = Group();
		group.DOKill(false);
		group.alpha = 0f;
		group.DOFade(1f, fadeDuration);
	}

	public override void TransitionOut(IInteractiveElement _nextScreen = null, List<Action> callbacks = null)
	{
		CanvasGroup group = Group();
		group.DOKill(false);
		group.DOFade(0f, fadeDuration).OnComplete(delegate {
			base.TransitionOut(_nextScreen, callbacks);
		});
	}

	private CanvasGroup Group()
	{
		CanvasGroup group = GetComponent<CanvasGroup>();
		return group != null ? group : gameObject.AddComponent<CanvasGroup>();
	}
}

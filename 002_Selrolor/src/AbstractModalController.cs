using System;
using System.Collections.Generic;
using UIManager;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A modal of the menus: an object under the screen manager, active while it is open, over the current screen.
/// </summary>
public abstract class AbstractModalController : MonoBehaviour, IInteractiveElement
{
	public Action confirmCallback;
	public Button confirmButton;
	public Button buttonClose;

	/// <summary>Whether it is open now.</summary>
	protected bool opened;

	public virtual void Start()
	{
	}

	public virtual void Open(UnityEngine.Object param = null)
	{
		TransitionIn();
	}

	public virtual void Close(UnityEngine.Object param = null)
	{
		TransitionOut();
	}

	/// <summary>
	/// The player confirmed: the callback runs and the modal closes.
	/// </summary>
	public virtual void onConfirm()
	{
		Action callback = confirmCallback;
		Close();
		if (callback != null)
			callback();
	}

	protected virtual void Update()
	{
	}

	public virtual void TransitionIn()
	{
		opened = true;
		Enable();
		transform.SetAsLastSibling();
	}

	public virtual void TransitionOut(IInteractiveElement _nextScreen = null, List<Action> callbacks = null)
	{
		opened = false;
		Disable();
		if (callbacks != null)
		{
			for (int i = 0; i < callbacks.Count; i++)
				callbacks[i]();
		}
	}

	public void Enable()
	{
		gameObject.SetActive(true);
	}

	public void Disable()
	{
		gameObject.SetActive(false);
	}

	public Canvas getContainer()
	{
		return GetComponentInParent<Canvas>();
	}
}

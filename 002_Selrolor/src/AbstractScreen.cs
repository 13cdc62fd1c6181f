using System;
using System.Collections.Generic;
using UIManager;
using UnityEngine;

/// <summary>
/// A screen of the menus: an object under the screen manager, active while it shows.
/// </summary>
public abstract class AbstractScreen : MonoBehaviour, IInteractiveElement
{
	protected ScreenManager screenManager
	{
		get { return ScreenManager.Instance; }
	}

	/// <summary>
	/// Once, when the screen manager starts.
	/// </summary>
	public virtual void Build()
	{
	}

	public virtual void Start()
	{
	}

	public virtual void startLoad(Action callback)
	{
		gameObject.SetActive(true);
		callback();
	}

	public virtual void TransitionIn()
	{
		Enable();
	}

	public virtual void TransitionOut(IInteractiveElement _nextScreen = null, List<Action> callbacks = null)
	{
		endTransitionOut();
		if (callbacks != null)
		{
			for (int i = 0; i < callbacks.Count; i++)
				callbacks[i]();
		}
	}

	public virtual void endTransitionOut()
	{
		Disable();
	}

	/// <summary>
	/// Where back goes from here: by default the screen shown before this one.
	/// </summary>
	public virtual AbstractScreen CustomPrevScreen()
	{
		return screenManager.PreviousScreen();
	}

	public void Enable()
	{
		gameObject.SetActive(true);
	}

	public void Disable()
	{
		gameObject.SetActive(false);
	}

	public void Open(UnityEngine.Object param = null)
	{
		TransitionIn();
	}

	public void Close(UnityEngine.Object param = null)
	{
		TransitionOut();
	}

	public Canvas getContainer()
	{
		return GetComponentInParent<Canvas>();
	}
}

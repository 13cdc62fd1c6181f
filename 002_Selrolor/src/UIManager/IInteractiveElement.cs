using UnityEngine;
using System;
using System.Collections.Generic;

namespace UIManager
{
	/// <summary>
	/// Interface for Interactive element.
	/// </summary>
	public interface IInteractiveElement
	{
		/// <summary>
		/// Transition In this instance and makes it visible
		/// </summary>
		void TransitionIn();

		/// <summary>
		/// Transition Out this instance and makes it not visible and disabled (can be enabled again).
		/// </summary>
		void TransitionOut(IInteractiveElement _nextScreen = null, List<Action> callbacks = null);

		/// <summary>
		/// For example you can change is sibling index as is element after enabled.
		/// </summary>
		void Enable();

		/// <summary>
		/// Set is enabled to false.
		/// </summary>
		void Disable();

		/// <summary>
		/// Open this instance.
		/// </summary>
		void Open(UnityEngine.Object param = null);

		/// <summary>
		/// Close this instance.
		/// </summary>
		void Close(UnityEngine.Object param = null);

		/// <summary>
		/// Gets the container.
		/// </summary>
		/// <returns>The container.</returns>
		UnityEngine.Canvas getContainer();

	}
}

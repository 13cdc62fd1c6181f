using UnityEngine;

namespace UIManager
{
  /// <summary>
  /// Assign Transition class for interactive elements.
  /// </summary>
  public interface ITransition
  {
		/// <summary>
		/// Build information of select Transition algorithm implementation.
		/// </summary>
		void Build (IInteractiveElement target);

    /// <summary>
    /// Transition in the observed object.
    /// </summary>
    void TransitionIn();

		/// <summary>
		/// Transition Out the observed object.
		/// </summary>
		void TransitionOut();
  }
}

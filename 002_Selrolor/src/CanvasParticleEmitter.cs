using UnityEngine;

/// <summary>
/// A particle effect over the UI: its object shows while it emits (the particles themselves are art).
/// </summary>
public class CanvasParticleEmitter : MonoBehaviour
{
	public void RestartEmitter()
	{
		gameObject.SetActive(true);
	}

	public void PauseEmitter()
	{
		gameObject.SetActive(false);
	}
}

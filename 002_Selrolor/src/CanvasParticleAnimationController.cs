/*
 * Starts and pauses a top and bottom particle emitter together, and can switch them off after a
 * countdown that runs faster when gameplay is fast-forwarded.
 */
using UnityEngine;
using UnityEngine.UI;

public class CanvasParticleAnimationController : MonoBehaviour
{
	[SerializeField]
	private CanvasParticleEmitter top;
	[SerializeField]
	private CanvasParticleEmitter bottom;

	private bool emitting;
	private float timer;

	private void Update()
	{
		if (timer > 0) {
			timer -= Time.deltaTime * GameplayController.Instance.GetFastForwardingSpeed();
			if (timer <= 0) {
				UpdateAnimationEmitters (false, -1);
			}
		}
	}

	/// <summary>
	/// A time of zero or less sets no countdown, so the emitters stay as chosen; the emitting flag
	/// keeps repeated calls from restarting emitters already running.
	/// </summary>
	public void UpdateAnimationEmitters(bool enable = true, float time = -1)
	{
		timer = time;
		if (enable && !Singleton<Controller>.Instance.ShouldOptimizePerformance)
		{
			if (!emitting)
			{
				emitting = true;
				top.RestartEmitter();
				bottom.RestartEmitter();
			}
		}
		else
		{
			if (emitting)
			{
				emitting = false;
				top.PauseEmitter();
				bottom.PauseEmitter();
			}
		}
	}
}

using UnityEngine;

/// <summary>A rider's sprite animation: the animation played and its frame rate (the art is a blank placeholder).</summary>
public class CyclistAnimationMain : MonoBehaviour
{
	public bool shouldUpdate = true;
	public string CurrentAnimation;
	public int FrameRate;

	public void SetFrameRate(int frameRate)
	{
		FrameRate = frameRate;
	}

	public void PlayCyclistAnimation(string animationName)
	{
		CurrentAnimation = animationName;
	}
}

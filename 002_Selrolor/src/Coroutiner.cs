using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Runs coroutines for code that is not a MonoBehaviour, on an object kept across scenes.
/// </summary>
public static class Coroutiner
{
	private class CoroutinerBehaviour : MonoBehaviour
	{
	}

	private static CoroutinerBehaviour runner;

	public static Coroutine StartCoroutine(IEnumerator routine)
	{
		if (!runner)
		{
			GameObject go = new GameObject("Coroutiner");
			UnityEngine.Object.DontDestroyOnLoad(go);
			runner = go.AddComponent<CoroutinerBehaviour>();
		}
		return runner.StartCoroutine(routine);
	}

	public static void CallMethodWithDelay(Action method, float delayInSeconds)
	{
		StartCoroutine(CallAfter(method, delayInSeconds));
	}

	private static IEnumerator CallAfter(Action method, float delayInSeconds)
	{
		yield return new WaitForSeconds(delayInSeconds);
		method();
	}

	public static void CallMethodWithDelayUnscaled(Action method, float delayInSeconds)
	{
		StartCoroutine(CallAfterUnscaled(method, delayInSeconds));
	}

	private static IEnumerator CallAfterUnscaled(Action method, float delayInSeconds)
	{
		yield return new WaitForSecondsRealtime(delayInSeconds);
		method();
	}
}

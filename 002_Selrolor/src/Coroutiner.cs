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
			Object.DontDestroyOnLoad(go);
			runner = go.AddComponent<CoroutinerBehaviour>();
		}
		return runner.StartCoroutine(routine);
	}

	public static void CallMethodWithDelay(System.Action method, float delay)
	{
		StartCoroutine(CallAfter(method, new WaitForSeconds(delay)));
	}

	public static void CallMethodWithDelayUnscaled(System.Action method, float delay)
	{
		StartCoroutine(CallAfter(method, new WaitForSecondsRealtime(delay)));
	}

	private static IEnumerator CallAfter(System.Action method, object wait)
	{
		yield return wait;
		method();
	}
}

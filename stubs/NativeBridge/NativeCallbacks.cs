// Stand-in for the phone plugins' messages back to the game (UnitySendMessage): each answer is delivered on a
// later frame by a hidden object made on demand.
using System;
using System.Collections;
using UnityEngine;

internal class NativeCallbacks : MonoBehaviour
{
	static NativeCallbacks _runner;

	public static void Later(Action answer)
	{
		if (_runner == null)
		{
			_runner = new GameObject("NativeCallbacks").AddComponent<NativeCallbacks>();
		}
		_runner.StartCoroutine(NextFrame(answer));
	}

	static IEnumerator NextFrame(Action answer)
	{
		yield return null;
		answer();
	}
}

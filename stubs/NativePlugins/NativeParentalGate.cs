// Stand-in for the native parental gate plugin (an adults-only check before store or links): a plain stand-in,
// not rebuilt. The gate is not passed, unless a test's own call (SetNextAnswerForTest(true)) set the next answer.
using System;
using UnityEngine;

public static class NativeParentalGate
{
	private static bool sNextAnswer;

	/// <summary>Answers at once: false (not passed), or the answer a test set for this one call.</summary>
	public static void Show (Action<bool> onFinished)
	{
		bool tPassed = sNextAnswer;
		sNextAnswer = false;
		Debug.Log ("[NativeParentalGate] shown: " + (tPassed ? "passed" : "not passed"));
		if (onFinished != null)
			onFinished (tPassed);
	}

	/// <summary>For tests only: the answer of the next Show (then it is back to false).</summary>
	public static void SetNextAnswerForTest (bool passed)
	{
		sNextAnswer = passed;
	}
}

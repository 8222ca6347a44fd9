/*
 * Both coroutines lerp a CanvasGroup's alpha from its current value to the target over duration,
 * one step per frame, then set the target exactly. The direction depends only on the alpha
 * argument.
 */
using System.Collections;

using UnityEngine;

namespace Ricimi
{
	/// <summary>
	/// Global utility methods.
	/// </summary>
	public static class Utils
	{
		public static IEnumerator FadeIn(CanvasGroup group,
			float alpha,
			float duration)
		{
			float time = 0;
			float originalAlpha = group.alpha;
			while (time < duration)
			{
				time += Time.deltaTime;
				// Example: going from 0 to 1 over 0.1 seconds with 0.02-second frames gives 0.2,
				// 0.4 and so on. A duration of 0 skips the loop entirely.
				group.alpha = Mathf.Lerp(originalAlpha, alpha, time / duration);
				yield return new WaitForEndOfFrame();
			}
			group.alpha = alpha;
		}

		public static IEnumerator FadeOut(CanvasGroup group,
			float alpha,
			float duration)
		{
			float time = 0;  // Time since the coroutine started
			float originalAlpha = group.alpha;
			while (time < duration)
			{
				time += Time.deltaTime;
				group.alpha = Mathf.Lerp(originalAlpha, alpha, time / duration);
				yield return new WaitForEndOfFrame();
			}
			group.alpha = alpha;
		}
	}
}

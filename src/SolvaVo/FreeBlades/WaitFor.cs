/*
 * Coroutine helper that yields null once per frame, frameCount times; a count of zero or less ends
 * at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
	public static class WaitFor
	{
		public static IEnumerator Frames(int frameCount) {
			while (frameCount > 0) {
				frameCount--;
				yield return null;
			}
		}
	}
}

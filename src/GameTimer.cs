/*
 * Exposes Unity's smoothed frame delta through DeltaTime.
 */
using UnityEngine;

public class GameTimer
{
	private const float FRAMES_30_TIME = 1.0f / 30.0f;
	private const float FRAMES_60_TIME = 1.0f / 60.0f;
	private const float FRAMES_120_TIME = 1.0f / 120.0f;

	public static void SetTargetFps(int _targetFps)
	{
	}

	public static float DeltaTime()
	{
		return Time.smoothDeltaTime;
	}
}

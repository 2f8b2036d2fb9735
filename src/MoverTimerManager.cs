/*
 * Broadcasts one per-frame update to every registered timer through a static multicast delegate,
 * passing scaled and unscaled delta times, each capped at TIMELINE_TIME_MAX.
 */
using System;
using UnityEngine;
using SolvaVo.Collections;

public class MoverTimerManager : Singleton<MoverTimerManager>
{
	private static Action<float, float> actionUpdate = null;
	public const float TIMELINE_TIME_MAX = 0.05f;
	
	public static void AddActionUpdate(Action< float, float> action)
	{
		Instance._AddActionUpdate(action);
	}

	private void _AddActionUpdate(Action<float, float> action)
	{
		// Removing first keeps a handler from being added twice.
		actionUpdate -= action;
		actionUpdate += action;
	}

	public static void RemoveActionUpdate(Action< float, float> action)
	{
		// Removal is skipped when InstanceOnDisable is null.
		if(InstanceOnDisable != null)
		{
			InstanceOnDisable._RemoveActionUpdate(action);
		}
	}

	private void _RemoveActionUpdate(Action<float, float> action)
	{
		actionUpdate -= action;
	}

	private void Update()
	{
		// A 0.2-second frame advances timers by only 0.05.
		float deltaTime = Mathf.Min(Time.deltaTime, TIMELINE_TIME_MAX);
		float unscaledDeltaTime = Mathf.Min(Time.unscaledDeltaTime, TIMELINE_TIME_MAX);

		if(actionUpdate != null)
		{
			actionUpdate(deltaTime, unscaledDeltaTime);
		}
	}
}

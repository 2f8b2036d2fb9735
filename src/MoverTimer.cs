/*
 * Runs a progress timer with no object to move: it reports eased progress between two percents to
 * a callback and fires a success callback at the end. MoveTo resets state and registers UpdateMove
 * with MoverTimerManager. The manager's per-frame broadcast supplies either scaled or unscaled
 * delta time, chosen by timeType. Reaching the end, StopMoveTo, OnDisable or OnDestroy unregisters
 * the timer, and the updateMove flag keeps each registration paired with one removal.
 */
using UnityEngine;
using System;

public class MoverTimer : MonoBehaviour
{
	#region Types
	public enum TimeType
	{
		DeltaTime = 0,
		UnscaledDeltaTime = 0 + 10,
	}
	#endregion

	#region Value Directly
	#endregion

	#region Reference Directly
	#endregion

	#region Value Indirectly
	/// <summary>
	/// Set by GetMover; each call overwrites it on the shared component.
	/// </summary>
	private TimeType timeType = TimeType.DeltaTime;
	private Action EventMoveToSuccess_ = null;
	private Action<float> EventMoveToProgress_ = null;

	private float moveToTime_ = 0;
	private float moveTime_ = 0;
	private float startPercent_ = -1;
	private float endPercent_ = -1;

	/// <summary>
	/// True while UpdateMove is registered with the manager.
	/// </summary>
	private bool updateMove = false;
	#endregion

	#region Reference Indirectly
	#endregion

	#region Reference Temp
	#endregion

	#region Serialize Field
	#endregion

	//---------- Static Function ----------
	#region Static Function

	public static MoverTimer GetMover(GameObject _gameObject, TimeType timeType)
	{
		var mover = _gameObject.GetComponent<MoverTimer>();
		if(mover == null)
		{
			mover = _gameObject.AddComponent<MoverTimer>();
		}
		if(mover != null)
		{
			mover.timeType = timeType;
		}
		return mover;
	}

	#endregion

	//---------- Working Function ----------
	#region Working Function

	private void EventMoveToSuccess()
	{
		if(EventMoveToSuccess_ != null)
		{
			EventMoveToSuccess_();
		}
	}

	private void EventMoveToProgress(float _progress)
	{
		if(EventMoveToProgress_ != null)
		{
			EventMoveToProgress_(_progress);
		}
	}

	private void StartMoveTo()
	{
		if(updateMove == false)
		{
			updateMove = true;
			MoverTimerManager.AddActionUpdate(UpdateMove);
		}
	}

	public void StopMoveTo()
	{
		if(updateMove == true)
		{
			updateMove = false;
			MoverTimerManager.RemoveActionUpdate(UpdateMove);
		}
	}

	private void OnDisable()
	{
		if(updateMove == true)
		{
			updateMove = false;
			MoverTimerManager.RemoveActionUpdate(UpdateMove);
		}
	}

	private void OnDestroy()
	{
		if(updateMove == true)
		{
			updateMove = false;
			MoverTimerManager.RemoveActionUpdate(UpdateMove);
		}
	}

	private void UpdateMove(float deltaTime, float unscaledDeltaTime)
	{
		// Picks which of the manager's two capped deltas advances the timer.
		switch(timeType)
		{
		case TimeType.DeltaTime:
			{
				UpdateMoveTo(deltaTime);
			}
			break;

		case TimeType.UnscaledDeltaTime:
			{
				UpdateMoveTo(unscaledDeltaTime);
			}
			break;
		}
	}

	private void UpdateMoveTo(float _time)
	{
		// Skips the tick while inactive, so time does not accumulate for a hidden object.
		if(gameObject.activeInHierarchy == false)
		{
			return;
		}
		moveTime_ += _time;
		float percent = Mathf.SmoothStep(0, 1, moveTime_/moveToTime_);
		EventMoveToProgress(startPercent_ + (percent * (endPercent_ - startPercent_)));
		if(percent >= 1)
		{
			// Unregisters before success, so a success callback can start a new MoveTo that
			// registers again.
			StopMoveTo();
			EventMoveToSuccess();
		}
	}

	public void MovoToResetCurrentToStart()
	{
		// Restarts the elapsed time without reporting progress; the next tick continues from the
		// start percent.
		moveTime_ = 0;
	}

	public void MoveTo(float _time, float _startPercent, float _endPercent, System.Action _successAction = null, System.Action<float> _progessAction = null)
	{
		EventMoveToSuccess_ = _successAction;
		EventMoveToProgress_ = _progessAction;

		// Percents are used as given, with no clamping, and the duration is not scaled by their
		// span.
		startPercent_ = _startPercent;
		endPercent_ = _endPercent;
		EventMoveToProgress(startPercent_);

		moveTime_ = 0;
		moveToTime_ = _time;

		// Stopping first leaves no registration behind in the zero-duration branch and lets
		// StartMoveTo register afresh.
		StopMoveTo();
		if(moveToTime_ == 0)
		{
			EventMoveToProgress(endPercent_);
			EventMoveToSuccess();
		}
		else
		{
			StartMoveTo();
		}
	}

	public void MoveTo(float _time, float _startPercent, float _endPercent, float _activePercent, System.Action _successAction = null, System.Action<float> _progessAction = null)
	{
		EventMoveToSuccess_ = _successAction;
		EventMoveToProgress_ = _progessAction;

		startPercent_ = _startPercent;
		endPercent_ = _endPercent;
		EventMoveToProgress(_activePercent);

		if(_endPercent != _startPercent)
		{
			// Resumes partway: elapsed time is set to the linear share of _time that
			// _activePercent covers, so _time 2, start 0, end 1 and active 0.5 start the timer at
			// 1 second. Equal percents start at zero.
			moveTime_ = _time * (_activePercent - _startPercent) / (_endPercent - _startPercent);
		}
		else
		{
			moveTime_ = 0;
		}
		moveToTime_ = _time;

		StopMoveTo();
		if(moveToTime_ == 0)
		{
			EventMoveToProgress(endPercent_);
			EventMoveToSuccess();
		}
		else
		{
			StartMoveTo();
		}
	}
	#endregion
}

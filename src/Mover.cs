/*
 * Tweens a RectTransform's local position, scale and rotation toward a target over time, or sets
 * them at once through WarpTo. MoveTo records the current values as the start and keeps only the
 * channels that differ from the target. It then schedules InvokeMoveTo every 0.01 seconds. Each
 * tick eases the elapsed time with SmoothStep, writes the blended values and reports remapped
 * progress; on reaching 1 it cancels itself and fires the success callback. Both methods write
 * through the RectTransform cached in OnEnable, so they rely on OnEnable having run.
 */
using UnityEngine;
using System;

public class Mover : MonoBehaviour
{
	#region Value Directly
	#endregion

	#region Reference Directly
	#endregion

	#region Value Indirectly
	/// <summary>
	/// Cached in OnEnable and read or written by WarpTo, MoveTo and InvokeMoveTo.
	/// </summary>
	private RectTransform rectTransform_ = null;
	private Action EventMoveToSuccess_ = null;
	private Action<float> EventMoveToProgress_ = null;

	/// <summary>
	/// Time.time at MoveTo or at the previous tick, used to measure how much time each repeating
	/// call adds to moveTime_.
	/// </summary>
	private float lastTimeInvokeMoveTo_ = 0;
	/// <summary>
	/// Per-channel flags set by MoveTo; a channel whose start already equals its target is never
	/// written during the tween.
	/// </summary>
	private bool isMoveToPosition_ = false;
	private Vector3 moveToPositionStart_ = Vector3.zero;
	private Vector3 moveToPositionEnd_ = Vector3.zero;
	private bool isMoveToScale_ = false;
	private Vector3 moveToScaleStart_ = Vector3.zero;
	private Vector3 moveToScaleEnd_ = Vector3.zero;
	private bool isMoveToRotation_ = false;
	private Quaternion moveToRotationStart_ = Quaternion.identity;
	private Quaternion moveToRotationEnd_ = Quaternion.identity;
	/// <summary>
	/// Tween duration after scaling by the percent span; moveTime_ is the elapsed part, and their
	/// ratio drives the easing.
	/// </summary>
	private float moveToTime_ = 0;
	private float moveTime_ = 0;
	/// <summary>
	/// Clamped to 0..1 by MoveTo; progress callbacks receive values interpolated between these two.
	/// </summary>
	private float startPercent_ = -1;
	private float endPercent_ = -1;
	#endregion

	#region Reference Indirectly
	#endregion

	#region Reference Temp
	#endregion

	#region Serialize Field
	#endregion

	//---------- Static Function ----------
	#region Static Function

	public static Mover GetMover(GameObject _gameObject)
	{
		// Reuses an existing Mover, so repeated calls on one GameObject share a single tween
		// state.
		var mover = _gameObject.GetComponent<Mover>();
		if(mover == null)
		{
			mover = _gameObject.AddComponent<Mover>();
		}
		return mover;
	}
	#endregion

	//---------- Working Function ----------
	#region Working Function

	private void OnEnable()
	{
		rectTransform_ = GetComponent<RectTransform>();
	}

	void Start()
	{

	}

	#region date to Date

	public void WarpTo(RectTransform _rectTransform)
	{
		WarpTo(_rectTransform.localPosition, _rectTransform.localScale, _rectTransform.localRotation);
	}

	public void WarpTo(Vector3 _position, Vector3 _scale, Quaternion _rotation)
	{
		rectTransform_.localPosition = _position;
		rectTransform_.localScale = _scale;
		rectTransform_.localRotation = _rotation;
	}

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

	private void InvokeMoveTo()
	{
		float deltaTime = Time.time;
		// The elapsed time since the last tick passes through MassUtils.GetFrameTime before being
		// added, and the timestamp is then advanced so the next tick measures only its own
		// interval.
		float frameDeltaTime = MassUtils.GetFrameTime(deltaTime - lastTimeInvokeMoveTo_);
		moveTime_ += frameDeltaTime;
		lastTimeInvokeMoveTo_ = deltaTime;

		// SmoothStep clamps its input, so percent eases in and out and reaches exactly 1 once
		// moveTime_ meets moveToTime_.
		float percent = Mathf.SmoothStep(0, 1, moveTime_/moveToTime_);
		if(isMoveToPosition_)
		{
			rectTransform_.localPosition = moveToPositionStart_ * (1 - percent) + moveToPositionEnd_ * percent;
		}

		if(isMoveToScale_)
		{
			rectTransform_.localScale = moveToScaleStart_ * (1 - percent) + moveToScaleEnd_ * percent;
		}

		if(isMoveToRotation_)
		{
			rectTransform_.localRotation = Quaternion.Slerp(moveToRotationStart_, moveToRotationEnd_, percent);
		}

		// Maps the eased percent into the start..end range; with start 0.25, end 0.75 and percent
		// 0.5, listeners get 0.5.
		EventMoveToProgress(startPercent_ + (percent * (endPercent_ - startPercent_)));
		if(percent >= 1)
		{
			// Final progress is reported before success, and stopping the repeating invoke makes
			// success fire once.
			CancelInvoke("InvokeMoveTo");
			EventMoveToSuccess();
		}
	}

	public void MoveTo(RectTransform _rectTransform, float _time, float _startPercent, float _endPercent, System.Action _successAction = null, System.Action<float> _progessAction = null)
	{
		MoveTo(_rectTransform.localPosition, _rectTransform.localScale, _rectTransform.localRotation, _time, _startPercent, _endPercent, _successAction, _progessAction);
	}

	public void MoveTo(Vector3 _position, Vector3 _scale, Quaternion _rotation, float _time, float _startPercent, float _endPercent, System.Action _successAction = null, System.Action<float> _progessAction = null)
	{
		// The callbacks replace any earlier ones, so a tween interrupted by a new MoveTo never
		// fires its old success callback.
		EventMoveToSuccess_ = _successAction;
		EventMoveToProgress_ = _progessAction;

		startPercent_ = _startPercent;
		if(startPercent_ > 1)
		{
			startPercent_ = 1;
		}
		else if(startPercent_ < 0)
		{
			startPercent_ = 0;
		}
		endPercent_ = _endPercent;
		if(endPercent_ > 1)
		{
			endPercent_ = 1;
		}
		else if(endPercent_ < 0)
		{
			endPercent_ = 0;
		}
		// The starting progress is reported before anything moves.
		EventMoveToProgress(startPercent_);

		moveToPositionStart_ = rectTransform_.localPosition;
		moveToPositionEnd_ = _position;
		isMoveToPosition_ = moveToPositionStart_  != moveToPositionEnd_;
		moveToScaleStart_ = rectTransform_.localScale;
		moveToScaleEnd_ = _scale;
		isMoveToScale_ = moveToScaleStart_ != moveToScaleEnd_;
		moveToRotationStart_ = rectTransform_.localRotation;
		moveToRotationEnd_ = _rotation;
		isMoveToRotation_ = moveToRotationStart_ != moveToRotationEnd_;

		moveTime_ = 0;
		moveToTime_ = _time;
		// Duration scales with the span of percents: _time 2, start 0.25 and end 0.75 give 1
		// second, and equal percents give 0, which takes the instant branch below.
		moveToTime_ *= Mathf.Abs(endPercent_ - startPercent_);
		lastTimeInvokeMoveTo_ = Time.time;
		// Cancelling first keeps a single repeating tick active, so a new MoveTo restarts from the
		// current values.
		if(IsInvoking("InvokeMoveTo"))
		{
			CancelInvoke("InvokeMoveTo");
		}

		// With no duration, the changed channels snap to the target, and end progress and success
		// both fire inside this call.
		if(moveToTime_ == 0)
		{
			if(isMoveToPosition_)
			{
				rectTransform_.localPosition = moveToPositionEnd_;
			}
			if(isMoveToScale_)
			{
				rectTransform_.localScale = moveToScaleEnd_;
			}
			if(isMoveToRotation_)
			{
				rectTransform_.localRotation = moveToRotationEnd_;
			}

			EventMoveToProgress(endPercent_);
			EventMoveToSuccess();
		}
		else
		{
			InvokeRepeating("InvokeMoveTo", 0, 0.01f);
		}
	}
	#endregion
	#endregion
}

/*
 * Animates a Transform's local position, scale and rotation from their current values to a target,
 * or applies a target immediately with WarpTo. MoveTo records the start values, flags the channels
 * that must change, and schedules InvokeMoveTo every 0.01 seconds. Each call eases the elapsed
 * fraction with SmoothStep, blends the flagged channels and passes remapped progress to the
 * listener; at 1 it stops the schedule and fires success. The Transform used throughout is the one
 * cached in OnEnable.
 */
using UnityEngine;
using System;

public class Mover3D : MonoBehaviour
{
    #region Value Indirectly
	/// <summary>
	/// Set in OnEnable; all movement methods write through this reference.
	/// </summary>
	private Transform transform_ = null;
	private Action EventMoveToSuccess_ = null;
	private Action<float> EventMoveToProgress_ = null;

	/// <summary>
	/// Time.time at MoveTo or at the last tick; its difference to the current time is what each
	/// tick adds to moveTime_.
	/// </summary>
	private float lastTimeInvokeMoveTo_ = 0;
	/// <summary>
	/// A false flag means the start already matched the target, so that channel is left untouched
	/// while the tween runs.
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
	private float moveToTime_ = 0;
	private float moveTime_ = 0;
	/// <summary>
	/// Both are clamped to 0..1 in MoveTo; reported progress runs from startPercent_ to
	/// endPercent_.
	/// </summary>
	private float startPercent_ = -1;
	private float endPercent_ = -1;
	#endregion
	
	public static Mover3D GetMover(GameObject _gameObject)
	{
		// Returns the existing component when present, so all callers on one GameObject drive the
		// same tween.
		var mover = _gameObject.GetComponent<Mover3D>();
		if(mover == null)
		{
			mover = _gameObject.AddComponent<Mover3D>();
		}
		return mover;
	}
	
	private void OnEnable()
	{
		transform_ = GetComponent<Transform>();
	}

	void Start()
	{
	}

	#region date to Date

	public void WarpTo(Transform _transform)
	{
		WarpTo(_transform.localPosition, _transform.localScale, _transform.localRotation);
	}

	public void WarpTo(Vector3 _position, Vector3 _scale, Quaternion _rotation)
	{
		transform_.localPosition = _position;
		transform_.localScale = _scale;
		transform_.localRotation = _rotation;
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
		// The gap between now and the previous tick passes through MassUtils.GetFrameTime;
		// updating the timestamp afterward keeps intervals from overlapping.
		float frameDeltaTime = MassUtils.GetFrameTime(deltaTime - lastTimeInvokeMoveTo_);
		moveTime_ += frameDeltaTime;
		lastTimeInvokeMoveTo_ = deltaTime;

		// Because SmoothStep clamps to 0..1, percent stays at 1 once the duration has passed,
		// which ends the tween below.
		float percent = Mathf.SmoothStep(0, 1, moveTime_/moveToTime_);
		if(isMoveToPosition_)
		{
			// Linear blend of start and end with the eased weight; at percent 0.5 the position is
			// the midpoint.
			transform_.localPosition = moveToPositionStart_ * (1 - percent) + moveToPositionEnd_ * percent;
		}

		if(isMoveToScale_)
		{
			transform_.localScale = moveToScaleStart_ * (1 - percent) + moveToScaleEnd_ * percent;
		}

		if(isMoveToRotation_)
		{
			transform_.localRotation = Quaternion.Slerp(moveToRotationStart_, moveToRotationEnd_, percent);
		}

		// With start 1, end 0 and percent 0.25, listeners receive 0.75, so progress can run
		// downward.
		EventMoveToProgress(startPercent_ + (percent * (endPercent_ - startPercent_)));
		if(percent >= 1)
		{
			CancelInvoke("InvokeMoveTo");
			EventMoveToSuccess();
		}
	}

	public void MoveTo(Transform _transform, float _time, float _startPercent, float _endPercent, System.Action _successAction = null, System.Action<float> _progessAction = null)
	{
		MoveTo(_transform.localPosition, _transform.localScale, _transform.localRotation, _time, _startPercent, _endPercent, _successAction, _progessAction);
	}

	public void MoveTo(Vector3 _position, Vector3 _scale, Quaternion _rotation, float _time, float _startPercent, float _endPercent, System.Action _successAction = null, System.Action<float> _progessAction = null)
	{
		// Earlier callbacks are dropped, so an interrupted tween reports nothing further.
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
		EventMoveToProgress(startPercent_);

		moveToPositionStart_ = transform_.localPosition;
		moveToPositionEnd_ = _position;
		isMoveToPosition_ = moveToPositionStart_  != moveToPositionEnd_;
		moveToScaleStart_ = transform_.localScale;
		moveToScaleEnd_ = _scale;
		isMoveToScale_ = moveToScaleStart_ != moveToScaleEnd_;
		moveToRotationStart_ = transform_.localRotation;
		moveToRotationEnd_ = _rotation;
		isMoveToRotation_ = moveToRotationStart_ != moveToRotationEnd_;

		moveTime_ = 0;
		moveToTime_ = _time;
		// The duration shrinks with the covered span: _time 4 with percents 0 and 0.5 runs for 2
		// seconds, and equal percents finish instantly.
		moveToTime_ *= Mathf.Abs(endPercent_ - startPercent_);
		lastTimeInvokeMoveTo_ = Time.time;
		// Cancelling the previous schedule restarts the tween from wherever the Transform
		// currently is.
		if(IsInvoking("InvokeMoveTo"))
		{
			CancelInvoke("InvokeMoveTo");
		}

		// Zero duration applies the changed channels at once, then fires end progress and success
		// before returning.
		if(moveToTime_ == 0)
		{
			if(isMoveToPosition_)
			{
				transform_.localPosition = moveToPositionEnd_;
			}
			if(isMoveToScale_)
			{
				transform_.localScale = moveToScaleEnd_;
			}
			if(isMoveToRotation_)
			{
				transform_.localRotation = moveToRotationEnd_;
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
}

/*
 * Turns mouse-button drags that begin inside an optional RectTransform into start, per-frame move,
 * end and swipe events for registered listeners. While the button is held, it keeps up to five
 * recent velocity samples. On release it averages them and raises a swipe only when the average
 * speed reaches swipeSpeedMin_. Arrow keys and WASD raise a synthetic start, swipe and end in one
 * frame. The static ActivateController switches every enabled instance on or off and clears any
 * gesture in progress.
 */
using UnityEngine;
using System;

public class PageSwipeController : MonoBehaviour
{
	#region Value Directly
	/// <summary>
	/// Minimum average speed, in screen pixels per second, for a release to count as a swipe; also
	/// the magnitude of keyboard swipes.
	/// </summary>
	public float swipeSpeedMin_ = 100;
	#endregion

	#region Reference Directly
	public RectTransform rectTransform_ = null;
	public Camera camera_ = null;
	#endregion

	#region Value Indirectly
	private Vector3 previousTouchPosition_ = Vector3.zero;
	private Vector3 lastTouchPosition_ = Vector3.zero;
	private bool swipeStarted_ = false;
	private bool swipeEnded_ = false;
	private int swipeTouchId_ = int.MinValue;

	private const int SWIPE_SPEED_NUMBER_MAX = 5;
	private int swipeSpeedNumber_ = 0;
	/// <summary>
	/// Recent velocities with the newest at index 0; swipeSpeedNumber_ counts the filled entries,
	/// up to SWIPE_SPEED_NUMBER_MAX.
	/// </summary>
	private Vector3[] swipeSpeed_= new Vector3[SWIPE_SPEED_NUMBER_MAX];
	private Vector3 swipeSpeedAverage_ = Vector3.zero;

	/// <summary>
	/// Static, so one ActivateController call reaches every instance subscribed in OnEnable.
	/// </summary>
	private static Action<bool> eventActivateController_ = null;
	private bool activated_ = false;

	private Action<Vector2> eventsSwipe_ = null;
	private Action<Vector2> eventsMove_ = null;
	private Action<Vector2> eventsStartMove_ = null;
	private Action<Vector2> eventsEndMove_ = null;
	#endregion

	#region Reference Indirectly
	#endregion

	#region Reference Temp
	#endregion

	#region Serialize Field
	#endregion

	#region Static Function
	#endregion

	//---------- Working Function ----------
	#region Working Function
	void Start()
	{
	}

	private bool IsPositionInsideRectangle(Vector3 _screenPosition)
	{
		// Without both references any press counts as inside, so the whole screen is accepted.
		if((rectTransform_ == null)
		|| (camera_ == null))
		{
			return true;
		}
		return RectTransformUtility.RectangleContainsScreenPoint(rectTransform_, _screenPosition, camera_);
	}

	private void OnEnable()
	{
		swipeStarted_ = false;
		swipeEnded_ = false;
		activated_ = true;
		// Unsubscribing first keeps repeated enables from adding the handler twice.
		eventActivateController_ -= EventActivateController;
		eventActivateController_ += EventActivateController;
	}

	private void OnDisable()
	{
		eventActivateController_ -= EventActivateController;
		activated_ = false;
	}

	public static void ActivateController(bool _activate)
	{
		if(eventActivateController_ != null)
		{
			eventActivateController_(_activate);
		}
	}

	private void EventActivateController(bool _activate)
	{
		activated_ = _activate;

		// Clearing the flags drops a gesture in progress without raising an end event.
		swipeStarted_ = false;
		swipeEnded_ = false;
	}

	private void Update()
	{
		if(activated_ == false)
		{
			return;
		}

		bool actived = false;
		if(swipeStarted_ == false)
		{
			if(Input.GetMouseButtonDown(0))
			{
				if(IsPositionInsideRectangle(Input.mousePosition))
				{
					previousTouchPosition_ = Input.mousePosition;
					lastTouchPosition_ = Input.mousePosition;
					swipeStarted_ = true;
					swipeEnded_ = false;
					// A new press clears the velocity history, so speeds from a previous drag do
					// not leak into this average.
					swipeSpeedNumber_ = 0;
					for(int i = 0; i < SWIPE_SPEED_NUMBER_MAX; i += 1)
					{
						swipeSpeed_[i] = Vector3.zero;
					}
					swipeSpeedAverage_ = Vector3.zero;
					EventStartMove(lastTouchPosition_);
					actived = true;
				}
			}
		}
		else
		{
			if(Input.GetMouseButton(0))
			{
				lastTouchPosition_ = Input.mousePosition;

				// Zero delta time, for example with timeScale 0, would divide by zero, so no
				// sample is taken that frame; the move event still fires.
				if(Time.deltaTime > 0)
				{
					// Shifts the samples one slot older, discarding the oldest.
					for(int i = SWIPE_SPEED_NUMBER_MAX - 1; i >= 1; i -= 1)
					{
						swipeSpeed_[i] = swipeSpeed_[i - 1];
					}
					swipeSpeed_[0] = (lastTouchPosition_ - previousTouchPosition_) / Time.deltaTime;
					swipeSpeedNumber_ += 1;
					if(swipeSpeedNumber_ > SWIPE_SPEED_NUMBER_MAX)
					{
						swipeSpeedNumber_ = SWIPE_SPEED_NUMBER_MAX;
					}
					swipeSpeedAverage_ = Vector3.zero;
					// Averages only filled slots: after two frames at (1000,0) and (600,0) pixels
					// per second the average is (800,0), which passes the field's default minimum
					// of 100.
					for(int i = 0; i < swipeSpeedNumber_; i += 1)
					{
						swipeSpeedAverage_ += swipeSpeed_[i];
					}
					swipeSpeedAverage_ /= swipeSpeedNumber_;
				}

				// Passes this frame's screen-space delta; the implicit conversion to Vector2 drops
				// z.
				EventMove(lastTouchPosition_ - previousTouchPosition_);
				previousTouchPosition_ = lastTouchPosition_;
				actived = true;
			}
			else
			{
				// Release is handled once, because clearing swipeStarted_ sends the next frame
				// back to waiting for a press.
				swipeStarted_ = false;
				if(swipeEnded_ == false)
				{
					float swipeSpeedMagnitude = swipeSpeedAverage_.magnitude;
					swipeEnded_ = true;
					// A slow release still ends the move but raises no swipe.
					if(swipeSpeedMagnitude >= swipeSpeedMin_)
					{
						EventSwipe(swipeSpeedAverage_);
					}
				}
				EventEndMove(lastTouchPosition_);
				actived = true;
			}
		}

		// Keyboard input needs only activation, not a press inside the rectangle, and passes zero
		// positions for start and end.
		if(Input.GetKeyDown(KeyCode.LeftArrow)
		|| Input.GetKeyDown(KeyCode.A))
		{
			EventStartMove(Vector2.zero);
			EventSwipe(new Vector2(-swipeSpeedMin_, 0));
			EventEndMove(Vector2.zero);
		}
		if(Input.GetKeyDown(KeyCode.RightArrow)
		|| Input.GetKeyDown(KeyCode.D))
		{
			EventStartMove(Vector2.zero);
			EventSwipe(new Vector2(swipeSpeedMin_, 0));
			EventEndMove(Vector2.zero);
		}
		if(Input.GetKeyDown(KeyCode.UpArrow)
		|| Input.GetKeyDown(KeyCode.W))
		{
			EventStartMove(Vector2.zero);
			EventSwipe(new Vector2(0, swipeSpeedMin_));
			EventEndMove(Vector2.zero);
		}
		if(Input.GetKeyDown(KeyCode.DownArrow)
		|| Input.GetKeyDown(KeyCode.S))
		{
			EventStartMove(Vector2.zero);
			EventSwipe(new Vector2(0, -swipeSpeedMin_));
			EventEndMove(Vector2.zero);
		}

		if(actived == false)
		{
			if(swipeStarted_ == true)
			{
				swipeStarted_ = false;
			}
		}
	}

	private void EventSwipe(Vector2 _swipeSpeed)
	{
		if(eventsSwipe_ != null)
		{
			eventsSwipe_ (_swipeSpeed);
		}
	}
	private void EventMove(Vector2 _swipeMove)
	{
		if(eventsMove_ != null)
		{
			eventsMove_ (_swipeMove);
		}
	}

	private void EventStartMove(Vector2 _startMove)
	{
		if(eventsStartMove_ != null)
		{
			eventsStartMove_(_startMove);
		}
	}

	private void EventEndMove(Vector2 _endMove)
	{
		if(eventsEndMove_ != null)
		{
			eventsEndMove_(_endMove);
		}
	}

	public void AddSwipeListener(Action<Vector2> _eventSwipe)
	{
		// Removing first means adding the same listener twice registers it once.
		RemoveSwipeListener(_eventSwipe);
		this.eventsSwipe_ += _eventSwipe;
	}
	public void RemoveSwipeListener(Action<Vector2> _eventSwipe)
	{
		this.eventsSwipe_ -= _eventSwipe;
	}
	public void AddMoveListener(Action<Vector2> _eventMove)
	{
		RemoveMoveListener(_eventMove);
		this.eventsMove_ += _eventMove;
	}
	public void RemoveMoveListener(Action<Vector2> _eventMove)
	{
		this.eventsMove_ -= _eventMove;
	}

	public void AddStartMoveListener(Action<Vector2> _eventStartMove)
	{
		RemoveStartMoveListener(_eventStartMove);
		this.eventsStartMove_ += _eventStartMove;
	}
	public void RemoveStartMoveListener(Action<Vector2> _eventStartMove)
	{
		this.eventsStartMove_ -= _eventStartMove;
	}

	public void AddEndMoveListener(Action<Vector2> _eventEndMove)
	{
		RemoveEndMoveListener(_eventEndMove);
		this.eventsEndMove_ += _eventEndMove;
	}
	public void RemoveEndMoveListener(Action<Vector2> _eventEndMove)
	{
		this.eventsEndMove_ -= _eventEndMove;
	}
	#endregion
}

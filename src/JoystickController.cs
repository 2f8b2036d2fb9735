/*
 * Turns a mouse drag that starts inside an optional screen rectangle into a virtual joystick
 * vector, and maps arrow and WASD keys to unit vectors. Each frame, Update either waits for a
 * press or, while the button is held, measures the offset from the press point and passes it to
 * the move listeners. A static event shared by every enabled instance lets ActivateController
 * switch them all on or off at once.
 */
using UnityEngine;
using System;

public class JoystickController : MonoBehaviour
{
  public float joystickSizeMax_ = 0.1F;
  public RectTransform rectTransform_;
  public Camera camera_;
  private Vector3 firstTouchPosition_;
  private Vector3 lastTouchPosition_;
  private bool joystickStarted_ = false;
  private int joystickTouchId_;
  private static Action<bool> eventActivateController_ = null;
  private bool activated_;
  private Action<Vector2> eventsMove_ = null;

  private void Start()
  {
  }

  private bool IsPositionInsideRectangle(Vector3 _screenPosition)
  {
    // Without both the rectangle and the camera, a press anywhere on screen starts the joystick.
    if (rectTransform_ == null || camera_ == null)
    {
      return true;
    }
    return RectTransformUtility.RectangleContainsScreenPoint(rectTransform_, _screenPosition, camera_);
  }

  private void OnEnable()
  {
    joystickStarted_ = false;
    activated_ = true;
    // Removing before adding keeps one subscription per instance even if OnEnable runs twice.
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
    if (eventActivateController_ != null)
    {
      eventActivateController_(_activate);
    }
  }

  private void EventActivateController(bool _activate)
  {
    activated_ = _activate;
    // Dropping a drag in progress means a reactivated joystick waits for a fresh press.
    joystickStarted_ = false;
  }

  private void Update()
  {
    if (activated_ == false)
    {
      return;
    }

    if (joystickStarted_ == false)
    {
      if (Input.GetMouseButtonDown(0) && IsPositionInsideRectangle(Input.mousePosition) == true)
      {
        firstTouchPosition_ = Input.mousePosition;
        lastTouchPosition_ = Input.mousePosition;
        joystickStarted_ = true;
      }
    }
    else
    {
      if (Input.GetMouseButton(0))
      {
        lastTouchPosition_ = Input.mousePosition;

        Vector3 _swipeMove = lastTouchPosition_ - firstTouchPosition_;
        float _distance = _swipeMove.magnitude;

        // The drag radius scales with screen width: with the default 0.1 on a 1000-pixel-wide
        // screen it is 100 pixels, so a 50-pixel drag to the right sends (0.5, 0) and a 300-pixel
        // drag is clamped to length 1.
        float _distanceMax = joystickSizeMax_ * Screen.width;

        // A zero offset is skipped, so nothing is sent while the pointer rests on the press point.
        if (_distance > 0)
        {
          if (_distance > _distanceMax)
          {
            _distance = _distanceMax;
          }
          _swipeMove.Normalize();
          _swipeMove *= (_distance / _distanceMax);
          EventMove(_swipeMove);
        }
      }
      else
      {
        joystickStarted_ = false;
      }
    }

    // Keys are checked even while the joystick is idle, and each held key raises its own call, so
    // listeners may get several vectors in one frame.
    if (Input.GetKey(KeyCode.LeftArrow) || Input.GetKey(KeyCode.A))
    {
      EventMove(new Vector2(-1, 0));
    }
    if (Input.GetKey(KeyCode.RightArrow) || Input.GetKey(KeyCode.D))
    {
      EventMove(new Vector2(1, 0));
    }
    if (Input.GetKey(KeyCode.UpArrow) || Input.GetKey(KeyCode.W))
    {
      EventMove(new Vector2(0, 1));
    }
    if (Input.GetKey(KeyCode.DownArrow) || Input.GetKey(KeyCode.S))
    {
      EventMove(new Vector2(0, -1));
    }
  }

  private void EventMove(Vector2 _swipeMove)
  {
    if (eventsMove_ != null)
    {
      eventsMove_(_swipeMove);
    }
  }

  public void AddMoveListener(Action<Vector2> _eventMove)
  {
    // Removing first keeps the same listener from being invoked twice.
    RemoveMoveListener(_eventMove);
    eventsMove_ += _eventMove;
  }

  public void RemoveMoveListener(Action<Vector2> _eventMove)
  {
    eventsMove_ -= _eventMove;
  }
}

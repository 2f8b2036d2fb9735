/*
 * A Unity component that polls input every frame and turns it into callbacks. Update measures
 * elapsed real time, caches the screen size, runs three key-group processors (escape, enter,
 * space), and then runs a touch processor that follows one finger as a drag. Each key group keeps
 * its own key list and three delegate chains: pressed, released and holding. The groups share
 * in-progress flags, so while one group's key is down the other two skip polling. Drag state is
 * shared by the touch, mouse and pad processors: start, previous and last positions, plus a
 * ten-entry speed history and its average. These processors fire start-move, move, end-move and
 * swipe callbacks. Joystick detection matches button presses against device names and raises a
 * change callback when the detected type changes.
 */
using System;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.EventSystems;

namespace BrataDor.Controls {
/// <summary>
/// Keys are registered with AddButtonEscape, AddButtonEnter and AddButtonSpace, and listeners with
/// the Add...Listener methods. A key group with no keys added polls nothing, because its loop runs
/// over an empty array.
/// </summary>
public class SmartController: MonoBehaviour {
// =======================================
// ============== ESCAPE BUTTON ===============
// =======================================
   private KeyCode[] buttonEscapeKeyCode = new KeyCode[0];
   /// <summary>
   /// These delegate chains stay null until a listener is added. They are only invoked through the
   /// private wrappers below, which check for null first.
   /// </summary>
   private Action eventButtonEscapePressed_ = null;
   private Action eventButtonEscapeReleased_ = null;
   private Action eventButtonEscapeHolding_ = null;
   /// <summary>
   /// Invoking a null delegate would throw NullReferenceException, so each wrapper fires only when
   /// at least one listener is attached.
   /// </summary>
   private void EventButtonEscapePressed()
   {
      if(eventButtonEscapePressed_ != null)
         eventButtonEscapePressed_();
   }
   private void EventButtonEscapeReleased()
   {
      if(eventButtonEscapeReleased_!= null)
         eventButtonEscapeReleased_();
   }
   private void EventButtonEscapeHolding()
   {
      if(eventButtonEscapeHolding_ != null)
         eventButtonEscapeHolding_();
   }
   /// <summary>
   /// The method removes before it adds, so registering the same method twice still leaves it
   /// subscribed once: -= drops the existing copy and += adds one back. A null argument is skipped,
   /// so a caller can subscribe to only the phases it needs, for example released alone.
   /// </summary>
   public void AddButtonEscapeListener(Action _eventButtonEscapePressed = null, Action _eventButtonEscapeReleased = null, Action _eventButtonEscapeHolding = null)
   {
      RemoveButtonEscapeListener(_eventButtonEscapePressed, _eventButtonEscapeReleased, _eventButtonEscapeHolding);

      if(_eventButtonEscapePressed != null)
         eventButtonEscapePressed_ += _eventButtonEscapePressed;
      if(_eventButtonEscapeReleased != null)
         eventButtonEscapeReleased_ += _eventButtonEscapeReleased;
      if(_eventButtonEscapeHolding != null)
         eventButtonEscapeHolding_ += _eventButtonEscapeHolding;
   }
   /// <summary>
   /// Removing a method that is not subscribed leaves the chain unchanged. Removing the last one
   /// sets the field back to null, which the wrappers treat as no listeners.
   /// </summary>
   public void RemoveButtonEscapeListener(Action _eventButtonEscapePressed = null, Action _eventButtonEscapeReleased = null, Action _eventButtonEscapeHolding = null)
   {
      if(_eventButtonEscapePressed != null)
         eventButtonEscapePressed_ -= _eventButtonEscapePressed;
      if(_eventButtonEscapeReleased != null)
         eventButtonEscapeReleased_ -= _eventButtonEscapeReleased;
      if(_eventButtonEscapeHolding != null)
         eventButtonEscapeHolding_ -= _eventButtonEscapeHolding;
   }
   /// <summary>
   /// The array grows by one on each call by copying into a new array; for example, [Escape] plus
   /// Backspace becomes [Escape, Backspace]. Duplicates are not filtered out, so a key added twice
   /// is polled twice per frame and fires its callbacks twice.
   /// </summary>
   public void AddButtonEscape(KeyCode keyCode)
   {
      KeyCode[] tmpArray = new KeyCode [buttonEscapeKeyCode.Length + 1];
      for(int i = 0; i < buttonEscapeKeyCode.Length; i++)
      {
         tmpArray[i] = buttonEscapeKeyCode[i];
      }
      tmpArray[buttonEscapeKeyCode.Length] = keyCode;
      buttonEscapeKeyCode = tmpArray;
   }
   /// <summary>
   /// An in-progress flag is true while a key of its group was found down or held in that group's
   /// latest poll; the other groups read it to decide whether to skip. A started flag records that
   /// pressed has already fired for the current hold, so the GetKey branch does not fire it again.
   /// </summary>
   private bool processButtonEscapeInProgress_ = false;
   private bool processButtonEnterInProgress_ = false;
   private bool processButtonSpaceInProgress_ = false;
   private bool processButtonEscapeStarted_ = false;
   private bool processButtonEnterStarted_ = false;
   private bool processButtonSpaceStarted_ = false;
   /// <summary>
   /// Trace for one escape key: on the frame it goes down, GetKeyDown and GetKey are both true, so
   /// pressed fires once (the started flag blocks the second call) and holding fires in the same
   /// frame. Later frames fire only holding. On the release frame GetKey is false and GetKeyUp is
   /// true, so the started flag is cleared and released fires.
   /// </summary>
   private void ProcessButtonEscape()
   {
      // Update runs escape first, so here the enter and space flags still hold last frame's
      // values. If escape and enter go down in the same first frame, escape fires and sets its
      // flag, and ProcessButtonEnter then returns early, so escape wins.
      if(processButtonEnterInProgress_ || processButtonSpaceInProgress_)
         return;

      // The flag is recomputed from scratch each poll. If no key is down, it stays false and the
      // other groups are unblocked in their next poll.
      processButtonEscapeInProgress_ = false;

      // Keys are walked from the most recently added to the first added. Each key is tested on its
      // own, so any key of the group can start, hold or end it.
      for(int i = buttonEscapeKeyCode.Length - 1; i >= 0; i--)
      {
         if(Input.GetKeyDown(buttonEscapeKeyCode[i]))
         {
            processButtonEscapeInProgress_ = true;
            processButtonEscapeStarted_ = true;
            EventButtonEscapePressed();
         }
         if(Input.GetKey(buttonEscapeKeyCode[i]))
         {
            processButtonEscapeInProgress_ = true;
            if(processButtonEscapeStarted_ == false)
            {
               processButtonEscapeStarted_ = true;
               EventButtonEscapePressed();
            }
            EventButtonEscapeHolding();
         }
         if(Input.GetKeyUp(buttonEscapeKeyCode[i]))
         {
            processButtonEscapeInProgress_ = false;
            if(processButtonEscapeStarted_ == false)
            {
               processButtonEscapeStarted_ = false;
               EventButtonEscapePressed();
            }
            // Clearing the started flag lets the next hold fire pressed again from the GetKey
            // branch, even if its GetKeyDown frame was missed.
            processButtonEscapeStarted_ = false;
            EventButtonEscapeReleased();
         }
      }
   }
// =======================================
// ============== ENTER BUTTON ===============
// =======================================
   private KeyCode[] buttonEnterKeyCode = new KeyCode[0];
   private Action eventButtonEnterPressed_ = null;
   private Action eventButtonEnterReleased_ = null;
   private Action eventButtonEnterHolding_ = null;
   private void EventButtonEnterPressed()
   {
      if(eventButtonEnterPressed_ != null)
         eventButtonEnterPressed_();
   }
   private void EventButtonEnterReleased()
   {
      if(eventButtonEnterReleased_!= null)
         eventButtonEnterReleased_();
   }
   private void EventButtonEnterHolding()
   {
      if(eventButtonEnterHolding_ != null)
         eventButtonEnterHolding_();
   }
   public void AddButtonEnterListener(Action _eventButtonEnterPressed = null, Action _eventButtonEnterReleased = null, Action _eventButtonEnterHolding = null)
   {
      RemoveButtonEnterListener(_eventButtonEnterPressed, _eventButtonEnterReleased, _eventButtonEnterHolding);

      if(_eventButtonEnterPressed != null)
         eventButtonEnterPressed_ += _eventButtonEnterPressed;
      if(_eventButtonEnterReleased != null)
         eventButtonEnterReleased_ += _eventButtonEnterReleased;
      if(_eventButtonEnterHolding != null)
         eventButtonEnterHolding_ += _eventButtonEnterHolding;
   }
   public void RemoveButtonEnterListener(Action _eventButtonEnterPressed = null, Action _eventButtonEnterReleased = null, Action _eventButtonEnterHolding = null)
   {
      if(_eventButtonEnterPressed != null)
         eventButtonEnterPressed_ -= _eventButtonEnterPressed;
      if(_eventButtonEnterReleased != null)
         eventButtonEnterReleased_ -= _eventButtonEnterReleased;
      if(_eventButtonEnterHolding != null)
         eventButtonEnterHolding_ -= _eventButtonEnterHolding;
   }
   public void AddButtonEnter(KeyCode keyCode)
   {
      // Same copy-and-grow as AddButtonEscape: existing keys keep their positions and the new key
      // goes last.
      KeyCode[] tmpArray = new KeyCode [buttonEnterKeyCode.Length + 1];
      for(int i = 0; i < buttonEnterKeyCode.Length; i++)
      {
         tmpArray[i] = buttonEnterKeyCode[i];
      }
      tmpArray[buttonEnterKeyCode.Length] = keyCode;
      buttonEnterKeyCode = tmpArray;
   }
   /// <summary>
   /// Works like the escape processor for the enter keys. By the time it runs, the escape flag
   /// already reflects this frame while the space flag is still from the previous frame.
   /// </summary>
   private void ProcessButtonEnter()
   {
      // The early return leaves the enter flag at its old value, so an enter hold that was in
      // progress stays marked as in progress while it is blocked.
      if(processButtonEscapeInProgress_ || processButtonSpaceInProgress_)
         return;

      processButtonEnterInProgress_ = false;

      for(int i = buttonEnterKeyCode.Length - 1; i >= 0; i--)
      {
         if(Input.GetKeyDown(buttonEnterKeyCode[i]))
         {
            processButtonEnterInProgress_ = true;
            processButtonEnterStarted_ = true;
            EventButtonEnterPressed();
         }
         if(Input.GetKey(buttonEnterKeyCode[i]))
         {
            processButtonEnterInProgress_ = true;
            if(processButtonEnterStarted_ == false)
            {
               processButtonEnterStarted_ = true;
               EventButtonEnterPressed();
            }
            EventButtonEnterHolding();
         }
         if(Input.GetKeyUp(buttonEnterKeyCode[i]))
         {
            processButtonEnterInProgress_ = false;
            if(processButtonEnterStarted_ == false)
            {
               processButtonEnterStarted_ = false;
               EventButtonEnterPressed();
            }
            EventButtonEnterReleased();
         }
      }
   }
// =======================================
// ============== SPACE BUTTON ===============
// =======================================
   private KeyCode[] buttonSpaceKeyCode = new KeyCode[0];
   private Action eventButtonSpacePressed_ = null;
   private Action eventButtonSpaceReleased_ = null;
   private Action eventButtonSpaceHolding_ = null;
   private void EventButtonSpacePressed()
   {
      if(eventButtonSpacePressed_ != null)
         eventButtonSpacePressed_();
   }
   private void EventButtonSpaceReleased()
   {
      if(eventButtonSpaceReleased_!= null)
         eventButtonSpaceReleased_();
   }
   private void EventButtonSpaceHolding()
   {
      if(eventButtonSpaceHolding_ != null)
         eventButtonSpaceHolding_();
   }
   public void AddButtonSpaceListener(Action _eventButtonSpacePressed = null, Action _eventButtonSpaceReleased = null, Action _eventButtonSpaceHolding = null)
   {
      RemoveButtonSpaceListener(_eventButtonSpacePressed, _eventButtonSpaceReleased, _eventButtonSpaceHolding);

      if(_eventButtonSpacePressed != null)
         eventButtonSpacePressed_ += _eventButtonSpacePressed;
      if(_eventButtonSpaceReleased != null)
         eventButtonSpaceReleased_ += _eventButtonSpaceReleased;
      if(_eventButtonSpaceHolding != null)
         eventButtonSpaceHolding_ += _eventButtonSpaceHolding;
   }
   public void RemoveButtonSpaceListener(Action _eventButtonSpacePressed = null, Action _eventButtonSpaceReleased = null, Action _eventButtonSpaceHolding = null)
   {
      if(_eventButtonSpacePressed != null)
         eventButtonSpacePressed_ -= _eventButtonSpacePressed;
      if(_eventButtonSpaceReleased != null)
         eventButtonSpaceReleased_ -= _eventButtonSpaceReleased;
      if(_eventButtonSpaceHolding != null)
         eventButtonSpaceHolding_ -= _eventButtonSpaceHolding;
   }
   /// <summary>
   /// Same copy-and-grow as the other key groups.
   /// </summary>
   public void AddButtonSpace(KeyCode keyCode)
   {
      KeyCode[] tmpArray = new KeyCode [buttonSpaceKeyCode.Length + 1];
      for(int i = 0; i < buttonSpaceKeyCode.Length; i++)
      {
         tmpArray[i] = buttonSpaceKeyCode[i];
      }
      tmpArray[buttonSpaceKeyCode.Length] = keyCode;
      buttonSpaceKeyCode = tmpArray;
   }
   /// <summary>
   /// Space is polled last, so both the escape and enter flags it checks are already current for
   /// this frame. Space therefore fires only when neither of those groups has a key down.
   /// </summary>
   private void ProcessButtonSpace()
   {
      if(processButtonEscapeInProgress_ || processButtonEnterInProgress_)
         return;

      processButtonSpaceInProgress_ = false;

      for(int i = buttonSpaceKeyCode.Length - 1; i >= 0; i--)
      {
         if(Input.GetKeyDown(buttonSpaceKeyCode[i]))
         {
            processButtonSpaceInProgress_ = true;
            processButtonSpaceStarted_ = true;
            EventButtonSpacePressed();
         }
         if(Input.GetKey(buttonSpaceKeyCode[i]))
         {
            processButtonSpaceInProgress_ = true;
            if(processButtonSpaceStarted_ == false)
            {
               processButtonSpaceStarted_ = true;
               EventButtonSpacePressed();
            }
            EventButtonSpaceHolding();
         }
         if(Input.GetKeyUp(buttonSpaceKeyCode[i]))
         {
            processButtonSpaceInProgress_ = false;
            if(processButtonSpaceStarted_ == false)
            {
               processButtonSpaceStarted_ = false;
               EventButtonSpacePressed();
            }
            EventButtonSpaceReleased();
         }
      }
   }
// =======================================
// ============== DRAG & SWIPE ===============
// =======================================
   private Vector3 firstTouchPosition_;
   /// <summary>
   /// For mouse and touch, positions are in viewport units, 0 to 1 across each screen axis. For the
   /// pad, they accumulate from an origin at zero.
   /// </summary>
   private Vector3 previousTouchPosition_;
   private Vector3 lastTouchPosition_;
   private bool swipeStarted_ = false;
   private bool swipeEnded_ = false;
   /// <summary>
   /// Holds the fingerId of the touch that started the current drag; during a drag only that finger
   /// is followed.
   /// </summary>
   private int swipeTouchId_ = 0;
   private const int SWIPE_SPEED_NUMBER_MAX = 10;
   /// <summary>
   /// Recent per-frame velocities, with index 0 the newest. swipeSpeedNumber_ counts the filled
   /// entries, capped at SWIPE_SPEED_NUMBER_MAX, and swipeSpeedAverage_ is their mean.
   /// </summary>
   private Vector3[] swipeSpeed_ = new Vector3[SWIPE_SPEED_NUMBER_MAX];
   private int swipeSpeedNumber_ = 0;
   private Vector3 swipeSpeedAverage_;

   /// <summary>
   /// Width divided by height and its inverse, recomputed every frame by RefreshScreen. For
   /// 1920x1080 these are about 1.778 and 0.5625. They are static, so every instance writes the
   /// same pair.
   /// </summary>
   public static float screenProportion;
   public static float screenProportionDiv;
   private float screenWidth;
   private float screenHeight;
   /// <summary>
   /// Time.time when the current drag started; end-move reports Time.time minus this value as the
   /// drag duration.
   /// </summary>
   private float startTouchTimer_;
   /// <summary>
   /// Swipe receives the average speed. Move receives the change since the last sample and the
   /// offset from the drag start. Start-move receives the start position, and end-move receives the
   /// last position, the first position and the duration.
   /// </summary>
   private Action<Vector2> eventsSwipe_ = null;
   private Action<Vector2,Vector2> eventsMove_ = null;
   private Action<Vector2> eventsStartMove_ = null;
   private Action<Vector2,Vector2,float> eventsEndMove_ = null;

   private void EventSwipe(Vector2 _swipeSpeed)
   {
      if(eventsSwipe_ != null)
         eventsSwipe_(_swipeSpeed);
   }
   /// <summary>
   /// Removing before adding keeps one subscription per method. Unlike the key listeners there is
   /// no null check, but combining or removing a null delegate leaves the chain unchanged.
   /// </summary>
   public void AddSwipeListener(Action<Vector2> _eventSwipe)
   {
      RemoveSwipeListener(_eventSwipe);
      eventsSwipe_ += _eventSwipe;
   }
   public void RemoveSwipeListener(Action<Vector2> _eventSwipe)
   {
      eventsSwipe_ -= _eventSwipe;
   }

   private void EventMove(Vector2 _swipeMove, Vector2 _startMove)
   {
      if(eventsMove_ != null)
         eventsMove_(_swipeMove, _startMove);
   }
   public void AddMoveListener(Action<Vector2,Vector2> _eventMove)
   {
      RemoveMoveListener(_eventMove);
      eventsMove_ += _eventMove;
   }
   public void RemoveMoveListener(Action<Vector2,Vector2> _eventMove)
   {
      eventsMove_ -= _eventMove;
   }

   private void EventStartMove(Vector2 _startMove)
   {
      if(eventsStartMove_ != null)
         eventsStartMove_(_startMove);
   }
   public void AddStartMoveListener(Action<Vector2> _eventStartMove)
   {
      RemoveStartMoveListener(_eventStartMove);
      eventsStartMove_ += _eventStartMove;
   }
   public void RemoveStartMoveListener(Action<Vector2> _eventStartMove)
   {
      eventsStartMove_ -= _eventStartMove;
   }

   private void EventEndMove(Vector2 _endMove, Vector2 _startMove, float _time)
   {
      if(eventsEndMove_ != null)
         eventsEndMove_(_endMove, _startMove, _time);
   }
   public void AddEndMoveListener(Action<Vector2,Vector2,float> _eventEndMove)
   {
      RemoveEndMoveListener(_eventEndMove);
      eventsEndMove_ += _eventEndMove;
   }
   public void RemoveEndMoveListener(Action<Vector2,Vector2,float> _eventEndMove)
   {
      eventsEndMove_ -= _eventEndMove;
   }
   /// <summary>
   /// Reading the screen size every frame keeps viewport conversion correct after a resize or
   /// rotation.
   /// </summary>
   private void RefreshScreen()
   {
      screenWidth = Screen.width;
      screenHeight = Screen.height;
      screenProportion = screenWidth / screenHeight;
      screenProportionDiv = 1f / screenProportion;
   }
   /// <summary>
   /// Divides pixel coordinates by the cached screen size, so (960, 540) on a 1920x1080 screen
   /// becomes (0.5, 0.5). This relies on RefreshScreen having run earlier in the same Update.
   /// </summary>
   private Vector2 GetViewportPosition(Vector2 _pixelPosition)
   {
      Vector2 pixelPosition = _pixelPosition;

      if(IsAppleTvRemoteActive())
      {
         pixelPosition.x /= (screenWidth);
         pixelPosition.y /= (screenHeight);
      }
      else
      {
         pixelPosition.x /= (screenWidth);
         pixelPosition.y /= (screenHeight);
      }
      return pixelPosition;
   }
   /// <summary>
   /// The raw direction from the previous pad poll, kept so the next poll can see when the input
   /// shrinks.
   /// </summary>
   private Vector3 _previousPadPosition = Vector3.zero;
   /// <summary>
   /// Compared against sqrMagnitude. Key directions have a squared length of 0, 1 or 2, so any
   /// pressed direction passes.
   /// </summary>
   private const float PAD_DEAD_ZONE = 0.1f;
   private const float PAD_SPEED = 2.5f;
   /// <summary>
   /// Turns WASD into a unit-step direction; A wins over D and S wins over W when both keys of a
   /// pair are held. While a direction is held, the position moves at PAD_SPEED units per second.
   /// </summary>
   private void ProcessPad(float _time)
   {
      float x = 0;
      if(Input.GetKey(KeyCode.A))
         x--;
      else if(Input.GetKey(KeyCode.D))
         x++;
      float y = 0;
      if(Input.GetKey(KeyCode.S))
         y--;
      else if(Input.GetKey(KeyCode.W))
         y++;
      Vector3 touchPosition = new Vector3(x,y,0);

      // A shorter vector than last poll counts as no input for this poll, which ends the drag. For
      // example, releasing W while holding D drops the length from about 1.414 to 1. On the next
      // poll (1,0) is no shorter than the stored (1,0), so a new drag starts.
      if(touchPosition.magnitude < _previousPadPosition.magnitude)
      {
         _previousPadPosition = touchPosition;
         touchPosition = Vector3.zero;
      }
      else
      {
         _previousPadPosition = touchPosition;
      }
      if(swipeStarted_ == false)
      {
         // The start sets first to the origin and last to the direction itself; pressing D gives
         // last = (1,0,0). Previous is then set to last, so the first move delta covers only later
         // motion.
         if(touchPosition.sqrMagnitude > PAD_DEAD_ZONE)
         {
            startTouchTimer_ = Time.time;
            firstTouchPosition_ = Vector3.zero;
            previousTouchPosition_ = Vector3.zero;
            lastTouchPosition_ = touchPosition;
            swipeStarted_ = true;
            swipeEnded_ = false;
            swipeSpeedNumber_ = 0;
            for(int i = 0; i < SWIPE_SPEED_NUMBER_MAX; i++)
            {
               swipeSpeed_[i] = Vector3.zero;
            }

            EventStartMove(lastTouchPosition_);
            previousTouchPosition_ = lastTouchPosition_;

            return;
         }
      }
      else
      {
         if(touchPosition.sqrMagnitude > PAD_DEAD_ZONE)
         {
            // With dt = 0.02 and direction (1,0), the position advances 0.05 along x.
            lastTouchPosition_ += touchPosition * (_time * PAD_SPEED);
            if(_time > 0)
            {
               // Each entry shifts one slot older and the oldest, at index 9, is dropped, so the
               // newest speed can go into index 0.
               for(int i = SWIPE_SPEED_NUMBER_MAX-1; i >= 1; i--)
               {
                  swipeSpeed_[i] = swipeSpeed_[i-1];
               }
               swipeSpeed_[0] = (lastTouchPosition_ - previousTouchPosition_) / _time;
               // The count stops at ten, so the average covers at most the last ten samples.
               // Before that it covers only the samples taken, so the first sample's average
               // equals that sample.
               swipeSpeedNumber_++;
               if(swipeSpeedNumber_ > SWIPE_SPEED_NUMBER_MAX)
                  swipeSpeedNumber_ = SWIPE_SPEED_NUMBER_MAX;
               swipeSpeedAverage_ = Vector3.zero;
               for(int i = 0; i < swipeSpeedNumber_; i++)
               {
                  swipeSpeedAverage_ += swipeSpeed_[i];
               }
               swipeSpeedAverage_ /= swipeSpeedNumber_;
            }

            EventMove(lastTouchPosition_ - previousTouchPosition_, lastTouchPosition_ - firstTouchPosition_);
            previousTouchPosition_ = lastTouchPosition_;
            return;
         }
         else
         {
            // A pad drag reports end-move only; unlike the mouse and touch paths it never fires
            // swipe.
            swipeStarted_ = false;
            if(swipeEnded_ == false)
            {
               swipeEnded_ = true;
            }
            EventEndMove(lastTouchPosition_, firstTouchPosition_, Time.time - startTouchTimer_);
         }
      }
   }
   /// <summary>
   /// Follows the left mouse button. The cursor position is converted on every call, even when no
   /// button is down.
   /// </summary>
   private void ProcessMouse(float _time)
   {
      Vector2 touchPosition = GetViewportPosition(Input.mousePosition);
      if(swipeStarted_ == false)
      {
         if(Input.GetMouseButtonDown(0))
         {
            startTouchTimer_ = Time.time;
            firstTouchPosition_ = touchPosition;
            previousTouchPosition_ = touchPosition;
            lastTouchPosition_ = touchPosition;
            swipeStarted_ = true;
            swipeEnded_ = false;
            swipeSpeedNumber_ = 0;
            for(int i = 0; i < SWIPE_SPEED_NUMBER_MAX; i++)
            {
               swipeSpeed_[i] = Vector3.zero;
            }

            EventStartMove(lastTouchPosition_);
         }
      }
      else
      {
         // While the button is held, each call takes a velocity sample. Moving 0.01 of the screen
         // width in 0.016 s gives a speed of 0.625 viewport widths per second.
         if(Input.GetMouseButton(0))
         {
            lastTouchPosition_ = touchPosition;
            // A zero frame time would divide by zero, so that call records no speed sample but
            // still fires move.
            if(_time > 0)
            {
               for(int i = SWIPE_SPEED_NUMBER_MAX-1; i >= 1; i--)
               {
                  swipeSpeed_[i] = swipeSpeed_[i-1];
               }
               swipeSpeed_[0] = (lastTouchPosition_ - previousTouchPosition_) / _time;
               swipeSpeedNumber_++;
               if(swipeSpeedNumber_ > SWIPE_SPEED_NUMBER_MAX)
                  swipeSpeedNumber_ = SWIPE_SPEED_NUMBER_MAX;
               swipeSpeedAverage_ = Vector3.zero;
               for(int i = 0; i < swipeSpeedNumber_; i++)
               {
                  swipeSpeedAverage_ += swipeSpeed_[i];
               }
               swipeSpeedAverage_ /= swipeSpeedNumber_;
            }

            EventMove(lastTouchPosition_ - previousTouchPosition_, lastTouchPosition_ - firstTouchPosition_);
            previousTouchPosition_ = lastTouchPosition_;
            return;
         }
         else
         {
            // On release, swipe fires at most once per drag, guarded by swipeEnded_, using the
            // current average speed. End-move fires afterwards.
            swipeStarted_ = false;
            if(swipeEnded_ == false)
            {
               swipeEnded_ = true;
               EventSwipe(swipeSpeedAverage_);
            }
            EventEndMove(lastTouchPosition_, firstTouchPosition_, Time.time - startTouchTimer_);
         }
      }
   }
   /// <summary>
   /// Follows only the finger whose Began phase starts a drag while none is active; other fingers
   /// are ignored. Returning after the tracked finger is handled stops the remaining touches of
   /// this frame from being examined.
   /// </summary>
   private void ProcessTouch(float _time)
   {
      // With no touches at all, the drag state is reset silently: no end-move or swipe fires for a
      // drag that ends this way.
      if(Input.touchCount == 0)
         swipeStarted_ = false;

      Vector2 touchPosition;
      for( int i = 0; i < Input.touchCount; i++ )
      {
         Touch aTouch = Input.GetTouch(i);
         // Touches are scanned in index order, so when several fingers begin in the same frame the
         // lowest index starts the drag. Later touches in that loop then fall into the
         // tracked-finger branch.
         if(swipeStarted_ == false)
         {
            if(aTouch.phase == TouchPhase.Began)
            {
               touchPosition = GetViewportPosition(aTouch.position);
               startTouchTimer_ = Time.time;
               firstTouchPosition_ = touchPosition;
               previousTouchPosition_ = touchPosition;
               lastTouchPosition_ = touchPosition;
               swipeTouchId_ = aTouch.fingerId;
               swipeStarted_ = true;
               swipeEnded_ = false;
               swipeSpeedNumber_ = 0;
               for(int j = 0; j < SWIPE_SPEED_NUMBER_MAX; j++)
               {
                  swipeSpeed_[j] = Vector3.zero;
               }

               EventStartMove(lastTouchPosition_);
            }
         }
         else
         {
            if((aTouch.fingerId == swipeTouchId_))
            {
               // Stationary frames also add a sample. A finger held still adds zero speeds, so a
               // flick followed by a pause yields a weak swipe average.
               if(aTouch.phase == TouchPhase.Moved || aTouch.phase == TouchPhase.Stationary)
               {
                  touchPosition = GetViewportPosition(aTouch.position);
                  lastTouchPosition_ = touchPosition;
                  if(_time > 0)
                  {
                     for(int j = SWIPE_SPEED_NUMBER_MAX-1; j >= 1; j--)
                     {
                        swipeSpeed_[j] = swipeSpeed_[j-1];
                     }
                     swipeSpeed_[0] = (lastTouchPosition_ - previousTouchPosition_) / _time;
                     swipeSpeedNumber_++;
                     if(swipeSpeedNumber_ > SWIPE_SPEED_NUMBER_MAX)
                        swipeSpeedNumber_ = SWIPE_SPEED_NUMBER_MAX;
                     swipeSpeedAverage_ = Vector3.zero;
                     for(int j = 0; j < swipeSpeedNumber_; j++)
                     {
                        swipeSpeedAverage_ += swipeSpeed_[j];
                     }
                     swipeSpeedAverage_ /= swipeSpeedNumber_;
                  }

                  EventMove(lastTouchPosition_ - previousTouchPosition_, lastTouchPosition_ - firstTouchPosition_);
                  previousTouchPosition_ = lastTouchPosition_;
                  return;
               }
               else if(aTouch.phase == TouchPhase.Ended || aTouch.phase == TouchPhase.Canceled)
               {
                  touchPosition = GetViewportPosition(aTouch.position);
                  lastTouchPosition_ = touchPosition;
                  swipeStarted_ = false;
                  if(swipeEnded_ == false)
                  {
                     swipeEnded_ = true;
                     EventSwipe(swipeSpeedAverage_);
                  }
                  EventEndMove(lastTouchPosition_, firstTouchPosition_, Time.time - startTouchTimer_);
                  return;
               }
            }
         }
      }
   }
// =======================================
// ============== ACCELEROMETER ===============
// =======================================
   public const int ACCELEROMETER_GESTURE_UNKNOWN = -1;
   public const int ACCELEROMETER_GESTURE_SWIPE_LEFT = 10;
   public const int ACCELEROMETER_GESTURE_SWIPE_RIGHT = 20;
   public const int ACCELEROMETER_GESTURE_SWIPE_UP = 30;
   public const int ACCELEROMETER_GESTURE_SWIPE_DOWN = 40;
   /// <summary>
   /// Because q and -q describe the same rotation, the result is equivalent to (-x, -y, z, w): the
   /// same angle, with the x and y parts of the rotation axis flipped.
   /// </summary>
   private static Quaternion ConvertRotation(Quaternion q)
   {
      return new Quaternion(q.x, q.y, -q.z, -q.w);
   }
   /// <summary>
   /// Each input is scaled to degrees by 90, so 1 means 90 degrees. The resulting rotation and its
   /// inverse are each applied to Input.acceleration. Two text lines come back, with the components
   /// multiplied by 100 and tagged with the sample number.
   /// </summary>
   private string TestGyro(float x, float y, float z, int number)
   {
      string message ="";
      Quaternion rotation = Quaternion.identity;
      rotation.eulerAngles = new Vector3(x*90, y*90, z*90);
      rotation = ConvertRotation(rotation);
      Vector3 absoluteAcceleration = Quaternion.Inverse(rotation) * Input.acceleration;
      Vector3 absoluteAcceleration2 = rotation * Input.acceleration;
      message += "_absoluteAcceleration " + number + ": (" + absoluteAcceleration.x*100 + "," + absoluteAcceleration.y*100 + "," + absoluteAcceleration.z*100 + ")\n";
      message += "_absoluteAcceleration2 " + number + ": (" + absoluteAcceleration2.x*100 + "," + absoluteAcceleration2.y*100 + "," + absoluteAcceleration2.z*100 + ")\n";
      return message;
   }

   /// <summary>
   /// Runs only when a gyro exists and is enabled. The gravity components, with z shifted by 1, go
   /// through TestGyro in 48 combinations: 6 axis orders times 8 sign patterns, numbered 0 to 47.
   /// </summary>
   private void ProcessAccelerometer(float _time)
   {
      var gyro = Input.gyro;
      if(gyro != null && gyro.enabled)
      {
         string message ="";
         Vector3 gravity = gyro.gravity;
         int number = 0;
         message += TestGyro(gravity.x, gravity.y, gravity.z + 1, number++);
         message += TestGyro(gravity.x, gravity.y, -(gravity.z + 1), number++);
         message += TestGyro(-gravity.x, gravity.y, gravity.z + 1, number++);
         message += TestGyro(-gravity.x, gravity.y, -(gravity.z + 1), number++);
         message += TestGyro(gravity.x, -gravity.y, gravity.z + 1, number++);
         message += TestGyro(gravity.x, -gravity.y, -(gravity.z + 1), number++);
         message += TestGyro(-gravity.x, -gravity.y, gravity.z + 1, number++);
         message += TestGyro(-gravity.x, -gravity.y, -(gravity.z + 1), number++);

         message += TestGyro(gravity.y, gravity.x, gravity.z + 1, number++);
         message += TestGyro(gravity.y, gravity.x, -(gravity.z + 1), number++);
         message += TestGyro(-gravity.y, gravity.x, gravity.z + 1, number++);
         message += TestGyro(-gravity.y, gravity.x, -(gravity.z + 1), number++);
         message += TestGyro(gravity.y, -gravity.x, gravity.z + 1, number++);
         message += TestGyro(gravity.y, -gravity.x, -(gravity.z + 1), number++);
         message += TestGyro(-gravity.y, -gravity.x, gravity.z + 1, number++);
         message += TestGyro(-gravity.y, -gravity.x, -(gravity.z + 1), number++);

         message += TestGyro(gravity.x, gravity.z + 1, gravity.y, number++);
         message += TestGyro(gravity.x, -(gravity.z + 1), gravity.y, number++);
         message += TestGyro(-gravity.x, gravity.z + 1, gravity.y, number++);
         message += TestGyro(-gravity.x, -(gravity.z + 1), gravity.y, number++);
         message += TestGyro(gravity.x, gravity.z + 1, -gravity.y, number++);
         message += TestGyro(gravity.x, -(gravity.z + 1), -gravity.y, number++);
         message += TestGyro(-gravity.x, gravity.z + 1, -gravity.y, number++);
         message += TestGyro(-gravity.x, -(gravity.z + 1), -gravity.y, number++);

         message += TestGyro(gravity.y, gravity.z + 1, gravity.x, number++);
         message += TestGyro(gravity.y, -(gravity.z + 1), gravity.x, number++);
         message += TestGyro(-gravity.y, gravity.z + 1, gravity.x, number++);
         message += TestGyro(-gravity.y, -(gravity.z + 1), gravity.x, number++);
         message += TestGyro(gravity.y, gravity.z + 1, -gravity.x, number++);
         message += TestGyro(gravity.y, -(gravity.z + 1), -gravity.x, number++);
         message += TestGyro(-gravity.y, gravity.z + 1, -gravity.x, number++);
         message += TestGyro(-gravity.y, -(gravity.z + 1), -gravity.x, number++);

         message += TestGyro(gravity.z + 1, gravity.x, gravity.y, number++);
         message += TestGyro(-(gravity.z + 1), gravity.x, gravity.y, number++);
         message += TestGyro(gravity.z + 1, -gravity.x, gravity.y, number++);
         message += TestGyro(-(gravity.z + 1), -gravity.x, gravity.y, number++);
         message += TestGyro(gravity.z + 1, gravity.x, -gravity.y, number++);
         message += TestGyro(-(gravity.z + 1), gravity.x, -gravity.y, number++);
         message += TestGyro(gravity.z + 1, -gravity.x, -gravity.y, number++);
         message += TestGyro(-(gravity.z + 1), -gravity.x, -gravity.y, number++);

         message += TestGyro(gravity.z + 1, gravity.y, gravity.x, number++);
         message += TestGyro(-(gravity.z + 1), gravity.y, gravity.x, number++);
         message += TestGyro(gravity.z + 1, -gravity.y, gravity.x, number++);
         message += TestGyro(-(gravity.z + 1), -gravity.y, gravity.x, number++);
         message += TestGyro(gravity.z + 1, gravity.y, -gravity.x, number++);
         message += TestGyro(-(gravity.z + 1), gravity.y, -gravity.x, number++);
         message += TestGyro(gravity.z + 1, -gravity.y, -gravity.x, number++);
         message += TestGyro(-(gravity.z + 1), -gravity.y, -gravity.x, number++);
      }
   }
// =======================================
// ============== MISCELLANEOUS ==============
// =======================================
   public static bool IsAppleTvRemoteActive()
   {
      return false;
   }
   /// <summary>
   /// Reports the same value as IsPs4PadActive, which is currently a constant false.
   /// </summary>
   public static bool IsPadActive()
   {
      return IsPs4PadActive();
   }
   public static bool IsPs4PadActive()
   {
      return false;
   }

   /// <summary>
   /// If the remote check were true this would return height divided by width, for example 0.5625
   /// at 1920x1080. Otherwise it returns 1.
   /// </summary>
   public static float MultiplayerX()
   {
      if(IsAppleTvRemoteActive())
         return SmartController.screenProportionDiv;
      else
         return 1;
   }
// =======================================
// ============== IDENTIFY CONTROLLER ===============
// =======================================
   public class ControllerInfo
   {
      public int type;
      public string name;
   }

   private Action<int> eventsControllerChange_ = null;

   /// <summary>
   /// Type codes stored in activeControllerType_ and passed to the change callback.
   /// CONTROLLER_INVALID is only the starting value inside ActivateController.
   /// </summary>
   public const string KEYBOARD_AND_MOUSE_DEVICE = "KeyboardAndMouse";
   public const int CONTROLLER_INVALID = -1;
   public const int MOUSE_AND_KEYBOARD = 0;
   public const int APPLE_TV_REMOTE = 10;
   public const int UNKNOWN_JOYSTICK = 20;

   /// <summary>
   /// Starts at 0, which is MOUSE_AND_KEYBOARD, even before InitControllers runs.
   /// </summary>
   private int activeControllerType_;

   private void EventControllerChange(int _controllerType)
   {
      if(eventsControllerChange_ != null)
         eventsControllerChange_(_controllerType);
   }
   /// <summary>
   /// Remove-then-add keeps one subscription per method, as with the other listener lists.
   /// </summary>
   public void AddControllerChangeListener(Action<int> _eventControllerChange)
   {
      RemoveControllerChangeListener(_eventControllerChange);
      eventsControllerChange_ += _eventControllerChange;
   }
   public void RemoveControllerChangeListener(Action<int> _eventControllerChange)
   {
      eventsControllerChange_ -= _eventControllerChange;
   }
   private void InitControllers()
   {
      activeControllerType_ = MOUSE_AND_KEYBOARD;
   }
   private void AddControllers()
   {
   }
   /// <summary>
   /// A name containing "Remote" in any letter case maps to APPLE_TV_REMOTE, and any other name
   /// maps to UNKNOWN_JOYSTICK. The callback fires only on a change of type, so repeated presses on
   /// the same device report once.
   /// </summary>
   private void ActivateController(int id, string name)
   {
      int controllerType = CONTROLLER_INVALID;

      // Regex.IsMatch throws on a null name. ProcessControllers never passes null or empty names.
      if(Regex.IsMatch(name, "Remote", RegexOptions.IgnoreCase))
      {
         controllerType = APPLE_TV_REMOTE;
      }
      else
      {
         controllerType = UNKNOWN_JOYSTICK;
      }

      if(controllerType != activeControllerType_)
      {
         activeControllerType_ = controllerType;
         EventControllerChange(activeControllerType_);
      }
   }
   /// <summary>
   /// The literal 0 equals MOUSE_AND_KEYBOARD. The change callback fires only when switching away
   /// from another type.
   /// </summary>
   private void ActivateMouseAndKeyboard()
   {
      if(activeControllerType_ != 0)
      {
         activeControllerType_ = MOUSE_AND_KEYBOARD;
         EventControllerChange(activeControllerType_);
      }
   }
   /// <summary>
   /// Only runs the scan on frames where some key or button went down. Only the first four joystick
   /// slots are checked, and an empty name marks an unused slot. A slot counts as active when any
   /// of its buttons 0 to 19 went down this frame.
   /// </summary>
   private void ProcessControllers()
   {
      string[] names = Input.GetJoystickNames();

      if(Input.anyKeyDown)
      {
         // If two slots both have a button go down in one frame, they are processed in index
         // order. For example, slot 0 named "Remote" and slot 1 named otherwise give two change
         // callbacks, the last leaving UNKNOWN_JOYSTICK active.
         for(int i = 0; i < names.Length; i++)
         {
            if (!string.IsNullOrEmpty(names[i]))
            {
               switch (i)
               {
                  case 0:
                  {
                     if(Input.GetKeyDown(KeyCode.Joystick1Button0) || Input.GetKeyDown(KeyCode.Joystick1Button1) ||
                        Input.GetKeyDown(KeyCode.Joystick1Button2) || Input.GetKeyDown(KeyCode.Joystick1Button3) ||
                        Input.GetKeyDown(KeyCode.Joystick1Button4) || Input.GetKeyDown(KeyCode.Joystick1Button5) ||
                        Input.GetKeyDown(KeyCode.Joystick1Button6) || Input.GetKeyDown(KeyCode.Joystick1Button7) ||
                        Input.GetKeyDown(KeyCode.Joystick1Button8) || Input.GetKeyDown(KeyCode.Joystick1Button9) ||
                        Input.GetKeyDown(KeyCode.Joystick1Button10) || Input.GetKeyDown(KeyCode.Joystick1Button11) ||
                        Input.GetKeyDown(KeyCode.Joystick1Button12) || Input.GetKeyDown(KeyCode.Joystick1Button13) ||
                        Input.GetKeyDown(KeyCode.Joystick1Button14) || Input.GetKeyDown(KeyCode.Joystick1Button15) ||
                        Input.GetKeyDown(KeyCode.Joystick1Button16) || Input.GetKeyDown(KeyCode.Joystick1Button17) ||
                        Input.GetKeyDown(KeyCode.Joystick1Button18) || Input.GetKeyDown(KeyCode.Joystick1Button19))
                     {
                        ActivateController(i, names[i]);
                     }
                     break;
                  }
                  case 1:
                  {
                     if(Input.GetKeyDown(KeyCode.Joystick2Button0) || Input.GetKeyDown(KeyCode.Joystick2Button1) ||
                        Input.GetKeyDown(KeyCode.Joystick2Button2) || Input.GetKeyDown(KeyCode.Joystick2Button3) ||
                        Input.GetKeyDown(KeyCode.Joystick2Button4) || Input.GetKeyDown(KeyCode.Joystick2Button5) ||
                        Input.GetKeyDown(KeyCode.Joystick2Button6) || Input.GetKeyDown(KeyCode.Joystick2Button7) ||
                        Input.GetKeyDown(KeyCode.Joystick2Button8) || Input.GetKeyDown(KeyCode.Joystick2Button9) ||
                        Input.GetKeyDown(KeyCode.Joystick2Button10) || Input.GetKeyDown(KeyCode.Joystick2Button11) ||
                        Input.GetKeyDown(KeyCode.Joystick2Button12) || Input.GetKeyDown(KeyCode.Joystick2Button13) ||
                        Input.GetKeyDown(KeyCode.Joystick2Button14) || Input.GetKeyDown(KeyCode.Joystick2Button15) ||
                        Input.GetKeyDown(KeyCode.Joystick2Button16) || Input.GetKeyDown(KeyCode.Joystick2Button17) ||
                        Input.GetKeyDown(KeyCode.Joystick2Button18) || Input.GetKeyDown(KeyCode.Joystick2Button19))
                     {
                        ActivateController(i, names[i]);
                     }
                     break;
                  }
                  case 2:
                  {
                     if(Input.GetKeyDown(KeyCode.Joystick3Button0) || Input.GetKeyDown(KeyCode.Joystick3Button1) ||
                        Input.GetKeyDown(KeyCode.Joystick3Button2) || Input.GetKeyDown(KeyCode.Joystick3Button3) ||
                        Input.GetKeyDown(KeyCode.Joystick3Button4) || Input.GetKeyDown(KeyCode.Joystick3Button5) ||
                        Input.GetKeyDown(KeyCode.Joystick3Button6) || Input.GetKeyDown(KeyCode.Joystick3Button7) ||
                        Input.GetKeyDown(KeyCode.Joystick3Button8) || Input.GetKeyDown(KeyCode.Joystick3Button9) ||
                        Input.GetKeyDown(KeyCode.Joystick3Button10) || Input.GetKeyDown(KeyCode.Joystick3Button11) ||
                        Input.GetKeyDown(KeyCode.Joystick3Button12) || Input.GetKeyDown(KeyCode.Joystick3Button13) ||
                        Input.GetKeyDown(KeyCode.Joystick3Button14) || Input.GetKeyDown(KeyCode.Joystick3Button15) ||
                        Input.GetKeyDown(KeyCode.Joystick3Button16) || Input.GetKeyDown(KeyCode.Joystick3Button17) ||
                        Input.GetKeyDown(KeyCode.Joystick3Button18) || Input.GetKeyDown(KeyCode.Joystick3Button19))
                     {
                        ActivateController(i, names[i]);
                     }
                     break;
                  }
                  case 3:
                  {
                     if(Input.GetKeyDown(KeyCode.Joystick4Button0) || Input.GetKeyDown(KeyCode.Joystick4Button1) ||
                        Input.GetKeyDown(KeyCode.Joystick4Button2) || Input.GetKeyDown(KeyCode.Joystick4Button3) ||
                        Input.GetKeyDown(KeyCode.Joystick4Button4) || Input.GetKeyDown(KeyCode.Joystick4Button5) ||
                        Input.GetKeyDown(KeyCode.Joystick4Button6) || Input.GetKeyDown(KeyCode.Joystick4Button7) ||
                        Input.GetKeyDown(KeyCode.Joystick4Button8) || Input.GetKeyDown(KeyCode.Joystick4Button9) ||
                        Input.GetKeyDown(KeyCode.Joystick4Button10) || Input.GetKeyDown(KeyCode.Joystick4Button11) ||
                        Input.GetKeyDown(KeyCode.Joystick4Button12) || Input.GetKeyDown(KeyCode.Joystick4Button13) ||
                        Input.GetKeyDown(KeyCode.Joystick4Button14) || Input.GetKeyDown(KeyCode.Joystick4Button15) ||
                        Input.GetKeyDown(KeyCode.Joystick4Button16) || Input.GetKeyDown(KeyCode.Joystick4Button17) ||
                        Input.GetKeyDown(KeyCode.Joystick4Button18) || Input.GetKeyDown(KeyCode.Joystick4Button19))
                     {
                        ActivateController(i, names[i]);
                     }
                     break;
                  }
               }
            }
         }

      }
   }
// =======================================
   private float previousRealTime_ = 0;
// =======================================
   private void Update()
   {
      float realTimeSinceStartup = Time.realtimeSinceStartup;
      // The raw interval is real time and is unaffected by Time.timeScale.
      // MassUtils.GetRealFrameTime turns it into the dt used for the touch speed samples.
      float dt = MassUtils.GetRealFrameTime(realTimeSinceStartup - previousRealTime_);
      previousRealTime_ = realTimeSinceStartup;
      // Must run before ProcessTouch, because viewport conversion divides by the screen size
      // cached here.
      RefreshScreen();
      // This order sets key-group priority: when groups go down in the same frame, escape beats
      // enter and enter beats space.
      ProcessButtonEscape();
      ProcessButtonEnter();
      ProcessButtonSpace();
      ProcessTouch(dt);
   }
}
}

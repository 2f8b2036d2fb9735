/*
 * Turns left-button pointer input on its RectTransform into swipe, move, start, end and tap
 * callbacks for subscribers added through the Add and Remove listener methods. Drag handlers
 * convert screen points to local coordinates and record the latest position. LateUpdate keeps a
 * rolling average of drag speed over up to five frames. On the first frame after a drag ends, it
 * emits a swipe if that average is fast enough, followed by the end position. Taps are reported on
 * pointer up unless a drag began after pointer down, and a static event lets ActivateController
 * reset every enabled instance.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

namespace UnityEngine.UI
{
    [ RequireComponent(typeof(RectTransform)) ]
    public class UiPageSwipeController : UIBehaviour, IInitializePotentialDragHandler, IBeginDragHandler, IEndDragHandler, IDragHandler, IScrollHandler, ICanvasElement, IPointerDownHandler, IPointerUpHandler
    {
        /// <summary>
        /// Position stored at the last LateUpdate; move deltas and speed samples are measured from
        /// it.
        /// </summary>
        private Vector2 previousTouchPosition_;
        /// <summary>
        /// Latest local position written by the drag handlers.
        /// </summary>
        private Vector2 lastTouchPosition_;
        
        /// <summary>
        /// True from OnBeginDrag until LateUpdate has handled the end of the drag.
        /// </summary>
        private bool swipeStarted_;
        private int swipeTouchId_;
        
        /// <summary>
        /// Set on pointer down and cleared by a drag start or a reset, so only presses without a
        /// drag become taps.
        /// </summary>
        private bool tapStarted_;
        private Vector2 startTapPosition_;
        private Vector2 endTapPosition_;
        private float startTapTime_;

        /// <summary>
        /// Minimum magnitude of the averaged speed (position change divided by frame time) for
        /// EventSwipe to fire.
        /// </summary>
        public float swipeSpeedMin_ = 100f;
        private const int SWIPE_SPEED_NUMBER_MAX = 5;
        
        /// <summary>
        /// Recent speed samples, newest at index 0.
        /// </summary>
        private Vector2[] swipeSpeed_ = new Vector2[SWIPE_SPEED_NUMBER_MAX];
        /// <summary>
        /// Count of filled samples, capped at SWIPE_SPEED_NUMBER_MAX, so early in a drag the
        /// average ignores zeroed slots.
        /// </summary>
        private int swipeSpeedNumber_;
        private Vector2 swipeSpeedAverage_;
        
        /// <summary>
        /// Shared by all instances; each enabled controller subscribes once.
        /// </summary>
        private static Action<bool> eventActivateController_;
        
        protected override void OnEnable()
        {
            base.OnEnable();

            swipeStarted_ = false;
            tapStarted_ = false;
            
            // Removing before adding keeps a re-enabled component from being subscribed twice.
            UiPageSwipeController.eventActivateController_ -= EventActivateController;
            UiPageSwipeController.eventActivateController_ += EventActivateController;
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            UiPageSwipeController.eventActivateController_ -= EventActivateController;
        }
        
        /// <summary>
        /// Resets gesture tracking on every enabled controller.
        /// </summary>
        public static void ActivateController(bool _activate)
        {
            if(eventActivateController_ != null)
            {
                eventActivateController_(_activate);
            }
        }
        
        private void EventActivateController(bool _activate)
        {
            swipeStarted_ = false;
            tapStarted_ = false;
        }
        
        private void LateUpdate()
        {
            if (!IsActive())
            {
                return;
            }

            float deltaTime = MassUtils.GetFrameTime(Time.smoothDeltaTime);

            if (m_Dragging == true)
            {
                // Shifts the samples one slot older, dropping the oldest, before this frame's
                // speed goes into index 0.
                for (int i = swipeSpeed_.Length - 1; i >= 1; --i)
                {
                    swipeSpeed_[i] = swipeSpeed_[i - 1];
                }
                
                swipeSpeed_[0] = (lastTouchPosition_ - previousTouchPosition_) / deltaTime;
                swipeSpeedNumber_++;
                if (swipeSpeedNumber_ > SWIPE_SPEED_NUMBER_MAX)
                {
                    swipeSpeedNumber_ = SWIPE_SPEED_NUMBER_MAX;
                }
                
                swipeSpeedAverage_ = Vector3.zero;
                // Example: two dragging frames moving (6,0) and then (4,0) at a frame time of 0.02
                // give samples (200,0) and (300,0), a count of 2 and an average of (250,0), which
                // clears the default minimum of 100.
                for (int i = 0; i < swipeSpeedNumber_; ++i)
                {
                    swipeSpeedAverage_ += swipeSpeed_[i];
                }
                swipeSpeedAverage_ /= (float)swipeSpeedNumber_;
            }
            else if(swipeStarted_ == true)
            {
                // Runs on the first frame after OnEndDrag. The average from the last dragging
                // frames decides the swipe, and the end position is reported either way.
                swipeStarted_ = false;
                if (swipeSpeedAverage_.magnitude >= swipeSpeedMin_)
                {
                    EventSwipe(swipeSpeedAverage_);
                }
                EventEndMove(lastTouchPosition_);
            }
            
            // Done every frame, so OnDrag deltas are measured from the position at the end of the
            // previous frame.
            previousTouchPosition_ = lastTouchPosition_;
        }
        
        /// <summary>
        /// Cached on first use; RequireComponent makes sure this transform is a RectTransform.
        /// </summary>
        protected RectTransform viewRect
        {
            get
            {
                if (m_ViewRect == null)
                {
                    m_ViewRect = (RectTransform)transform;
                }

                return m_ViewRect;
            }
        }

        /// <summary>
        /// ICanvasElement members with nothing to do here.
        /// </summary>
        public virtual void Rebuild(CanvasUpdate executing)
        {
        }

        public virtual void GraphicUpdateComplete()
        {
        }

        public virtual void LayoutComplete()
        {
        }

        /// <summary>
        /// Scroll input is accepted but produces no callback.
        /// </summary>
        public virtual void OnScroll(PointerEventData data)
        {
            if (!IsActive())
            {
                return;
            }
        }

        public virtual void OnInitializePotentialDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left)
            {
                return;
            }

            if (!IsActive())
            {
                return;
            }
        }

        /// <summary>
        /// Starts a gesture: both positions are set to the press point, the sample history is
        /// cleared, any pending tap is cancelled and the start position is reported.
        /// </summary>
        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left)
            {
                return;
            }

            if (!IsActive())
            {
                return;
            }

            lastTouchPosition_ = Vector2.zero;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(viewRect, eventData.position, eventData.pressEventCamera, out lastTouchPosition_);

            previousTouchPosition_ = lastTouchPosition_;
            
            m_Dragging = true;
            swipeStarted_ = true;
            tapStarted_ = false;
            
            swipeSpeedNumber_ = 0;
            for (int i = 0; i < swipeSpeed_.Length; ++i)
            {
                swipeSpeed_[i] = Vector3.zero;
            }

            EventStartMove(lastTouchPosition_);
        }

        /// <summary>
        /// Only clears the dragging flag and stores the final point; the swipe and end callbacks
        /// come from the next LateUpdate. If the point cannot be converted, the last dragged
        /// position stays.
        /// </summary>
        public virtual void OnEndDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left)
            {
                return;
            }

            if (!IsActive())
            {
                return;
            }

            m_Dragging = false;

            Vector2 endTouchPosition;
            if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(viewRect, eventData.position, eventData.pressEventCamera, out endTouchPosition))
            {
                return;
            }

            lastTouchPosition_ = endTouchPosition;
        }

        /// <summary>
        /// Ignored unless OnBeginDrag has started a drag. The delta sent is taken from the position
        /// stored at the last LateUpdate.
        /// </summary>
        public virtual void OnDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left)
            {
                return;
            }

            if (!IsActive())
            {
                return;
            }

            if (m_Dragging == false)
            {
                return;
            }

            Vector2 newTouchPosition;
            if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(viewRect, eventData.position, eventData.pressEventCamera, out newTouchPosition))
            {
                return;
            }
            
            lastTouchPosition_ = newTouchPosition;
            
            EventMove(lastTouchPosition_ - previousTouchPosition_);
        }
        
        /// <summary>
        /// Marks a possible tap and stores its start time and point.
        /// </summary>
        public virtual void OnPointerDown(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left)
            {
                return;
            }

            if (!IsActive())
            {
                return;
            }
            
            tapStarted_ = true;
            
            Vector2 newTouchPosition;
            if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(viewRect, eventData.position, eventData.pressEventCamera, out newTouchPosition))
            {
                return;
            }

            startTapTime_ = Time.time;
            startTapPosition_ = newTouchPosition;
        }
        
        /// <summary>
        /// Reports, at most once per press, the time since pointer down and the release point,
        /// unless a drag cancelled the tap.
        /// </summary>
        public virtual void OnPointerUp(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left)
            {
                return;
            }

            if (!IsActive())
            {
                return;
            }
            
            Vector2 newTouchPosition;
            if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(viewRect, eventData.position, eventData.pressEventCamera, out newTouchPosition))
            {
                return;
            }
            
            if (tapStarted_ == true)
            {
                tapStarted_ = false;
                endTapPosition_ = newTouchPosition;
                EventTap(Time.time - startTapTime_, endTapPosition_);
            }
        }
        
        /// <summary>
        /// Each Event helper invokes its listener list only when it has subscribers.
        /// </summary>
        private void EventSwipe(Vector2 _swipeSpeed)
        {
            if (eventsSwipe_ != null)
            {
                eventsSwipe_(_swipeSpeed);
            }
        }
        
        private void EventMove(Vector2 _swipeMove)
        {
            if (eventsMove_ != null)
            {
                eventsMove_(_swipeMove);
            }
        }
                
        private void EventStartMove(Vector2 _startMove)
        {
            if (eventsStartMove_ != null)
            {
                eventsStartMove_(_startMove);
            }
        }
        
        private void EventEndMove(Vector2 _endMove)
        {
            if (eventsEndMove_ != null)
            {
                eventsEndMove_(_endMove);
            }
        }

        private void EventTap(float _time, Vector2 _endTap)
        {
            if (eventsTap_ != null)
            {
                eventsTap_(_time, _endTap);
            }
        }
        
        private RectTransform m_ViewRect;

        private bool m_Dragging;
        
        /// <summary>
        /// Per-instance listener lists, filled through the Add and Remove methods.
        /// </summary>
        private Action<Vector2> eventsSwipe_;
        private Action<Vector2> eventsMove_;
        private Action<Vector2> eventsStartMove_;
        private Action<Vector2> eventsEndMove_;
        private Action<float,Vector2> eventsTap_;
        
        /// <summary>
        /// Removing first means adding the same delegate twice still leaves one subscription; the
        /// other Add methods work the same way.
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
        
        
        public void AddMoveListener(Action<Vector2> _eventMove)
        {
            RemoveMoveListener(_eventMove);
            eventsMove_ += _eventMove;
        }
        
        public void RemoveMoveListener(Action<Vector2> _eventMove)
        {
            eventsMove_ -= _eventMove;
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
        
        
        public void AddEndMoveListener(Action<Vector2> _eventEndMove)
        {
            RemoveEndMoveListener(_eventEndMove);
            eventsEndMove_ += _eventEndMove;
        }
        
        public void RemoveEndMoveListener(Action<Vector2> _eventEndMove)
        {
            eventsEndMove_ -= _eventEndMove;
        }
        
        
        public void AddTapListener(Action<float,Vector2> _eventTap)
        {
            RemoveTapListener(_eventTap);
            eventsTap_ += _eventTap;
        }
        
        public void RemoveTapListener(Action<float,Vector2> _eventTap)
        {
            eventsTap_ -= _eventTap;
        }
    }
}

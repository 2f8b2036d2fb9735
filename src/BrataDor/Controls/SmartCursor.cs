/*
 * Turns raw controller input into either plain pass-through events or a virtual cursor that moves
 * in discrete steps. A lazily created SmartController supplies button, swipe and move callbacks,
 * which OnEnable subscribes and OnDisable unsubscribes. The Space, swipe and move handlers check
 * IsCursor. When it is false they re-raise the input unchanged to this class's own listeners. When
 * it is true, moves and swipes accumulate into analogPosition, and a unit direction is sent
 * through the set-position event whenever that offset leaves a small radius. Swipes keep stepping
 * the cursor with decaying speed in LateUpdate, which also clears the per-frame flag that an
 * Escape or Enter hold sets to suspend cursor mode.
 */
using System;
using UnityEngine;
using SolvaVo.Collections;

namespace BrataDor.Controls {
    public class SmartCursor : Singleton<SmartCursor> {
        /// <summary>
        /// Only _Reset writes this, centring it at (0.5, 0.5) before announcing it.
        /// </summary>
        private Vector2 position;
        
        /// <summary>
        /// Backing field for the lazy smartController property; it stays null until the property is
        /// first read.
        /// </summary>
        private SmartController smartController_;
        /// <summary>
        /// Set by ShowCursor and cleared by HideCursor; IsCursor also needs the no-cursor flag to
        /// be clear.
        /// </summary>
        private bool isCursorActive_; 
        
        /// <summary>
        /// Divisor applied to every move and swipe step before it is added to analogPosition, so
        /// larger values need more input per cursor step.
        /// </summary>
        private float resistance_ = MAIN_RESISTANCE;
        private const float MAIN_RESISTANCE = 1.25f;
        
        /// <summary>
        /// Offset accumulated since the last cursor step; it is cleared when a step is emitted and
        /// when a move starts or ends.
        /// </summary>
        private Vector2 analogPosition = Vector2.zero;
        private float analogSpeed;
        private bool analogSwipe;
        /// <summary>
        /// Upper bound on swipe speed, applied both when a swipe starts and on every RunSwipeMove
        /// frame.
        /// </summary>
        private float analogSpeedMax = 4;
        /// <summary>
        /// Speed lost per second of real time while a swipe coasts.
        /// </summary>
        private float analogDeacceleration = 12;
        private const float ANALOG_RADIUS = 0.1f;
        /// <summary>
        /// Squared step threshold compared with sqrMagnitude, so no square root is needed; an
        /// offset longer than 0.1 triggers a step.
        /// </summary>
        private const float ANALOG_RADIUS2 = 0.1f * 0.1f;
        /// <summary>
        /// Unit direction of the current swipe, always horizontal because _StartAnalogSwipe zeroes
        /// y.
        /// </summary>
        private Vector2 analogSpeedVector = Vector2.zero;

        /// <summary>
        /// Raised by an Escape or Enter hold callback and cleared at the end of every LateUpdate.
        /// </summary>
        private bool isNoCursorButtonPressed_;

        /// <summary>
        /// Starts at zero, so on the first LateUpdate the raw difference passed to GetRealFrameTime
        /// is the whole time since startup.
        /// </summary>
        private float previousRealTime_;
        
        private void Awake() {
            Initialize();
        }

        /// <summary>
        /// On first read this adds a SmartController component to this GameObject, fetches it, and
        /// maps Escape, Return and Space. When the Apple TV remote or PS4 pad checks pass, it maps
        /// extra joystick buttons to the same three actions. Later reads return the cached
        /// component without mapping again.
        /// </summary>
        SmartController smartController {
            get {
                if (smartController_ == null) {
                    gameObject.AddComponent<SmartController>();
                    smartController_ = gameObject.GetComponent<SmartController>();
                    smartController_.AddButtonEscape(KeyCode.Escape);
                    smartController_.AddButtonEnter(KeyCode.Return);
                    smartController_.AddButtonSpace(KeyCode.Space);
                    if (SmartController.IsAppleTvRemoteActive()) {
                        smartController_.AddButtonEscape(KeyCode.JoystickButton0);
                        smartController_.AddButtonEnter(KeyCode.JoystickButton15);
                        smartController_.AddButtonSpace(KeyCode.JoystickButton14);
                    }
                    if (SmartController.IsPs4PadActive()) {
                        smartController_.AddButtonEscape(KeyCode.JoystickButton1);
                        smartController_.AddButtonEnter(KeyCode.JoystickButton3);
                        smartController_.AddButtonSpace(KeyCode.JoystickButton0);
                    }
                }
                return smartController_;
            }
        }

        /// <summary>
        /// The property read itself creates and maps the controller; the method returns either way,
        /// so that read is its only effect.
        /// </summary>
        void InitializeController() {
            if (smartController == null) {
                return;
            }
        }

        void Initialize() {
            InitializeController();
            // Reset acts through the singleton's Instance and announces the centred position to
            // any set-position listeners already registered.
            Reset();
        }

        /// <summary>
        /// OnDisable removes exactly these delegates, so the two lists must stay identical, or a
        /// disabled cursor keeps receiving controller callbacks.
        /// </summary>
        void OnEnable() {
            var scrptCtrlr = smartController;
            if (scrptCtrlr == null) {
                return;
            }
            scrptCtrlr.AddButtonEscapeListener(EventButtonEscapePressed,
                EventButtonEscapeReleased, EventButtonEscapeHolding);
            scrptCtrlr.AddButtonEnterListener(EventButtonEnterPressed, 
                EventButtonEnterReleased, EventButtonEnterHolding);
            scrptCtrlr.AddButtonSpaceListener(EventButtonSpacePressed, 
                EventButtonSpaceReleased, EventButtonSpaceHolding);
            scrptCtrlr.AddSwipeListener(_EventSwipe);
            scrptCtrlr.AddMoveListener(_EventMove);
            scrptCtrlr.AddStartMoveListener(_EventStartMove);
            scrptCtrlr.AddEndMoveListener(_EventEndMove);
        }

        void OnDisable() {
            var scrptCtrlr = smartController;
            if (scrptCtrlr == null) {
                return;
            }
            scrptCtrlr.RemoveButtonEscapeListener(EventButtonEscapePressed,
                EventButtonEscapeReleased, EventButtonEscapeHolding);
            scrptCtrlr.RemoveButtonEnterListener(EventButtonEnterPressed, 
                EventButtonEnterReleased, EventButtonEnterHolding);
            scrptCtrlr.RemoveButtonSpaceListener(EventButtonSpacePressed, 
                EventButtonSpaceReleased, EventButtonSpaceHolding);
            scrptCtrlr.RemoveSwipeListener(_EventSwipe);
            scrptCtrlr.RemoveMoveListener(_EventMove);
            scrptCtrlr.RemoveStartMoveListener(_EventStartMove);
            scrptCtrlr.RemoveEndMoveListener(_EventEndMove);
        }

        public void ShowCursor() {
            isCursorActive_ = true;
        }
        
        public void HideCursor() {
            isCursorActive_ = false;
        }

        /// <summary>
        /// While this is false, Space, swipe and move input goes to the pass-through listeners
        /// instead of driving the cursor.
        /// </summary>
        public bool IsCursor() {
            return isCursorActive_ && !isNoCursorButtonPressed_;
        }

        public bool IsCursorActive() {
            return isCursorActive_;
        }

        /// <summary>
        /// Static entry point that works on Instance, which need not be the object the caller
        /// holds.
        /// </summary>
        public static void Reset() {
            Instance._Reset();
        }

        void _Reset() {
            // Later cursor steps send unit direction vectors through the same event, not points
            // like this one.
            position = new Vector2(0.5f, 0.5f);
            EventSetPosition(position);
        }

        /// <summary>
        /// Scales the base value by the argument. SetResistance(2) gives 2.5, so a move of length 1
        /// adds 0.4 to the offset instead of 0.8. Zero or negative arguments fall back to 1.25.
        /// </summary>
        public void SetResistance(float _resistance) {
            resistance_ = _resistance * MAIN_RESISTANCE;
            if (resistance_ <= 0) {
                resistance_ = MAIN_RESISTANCE;
            }
        }

        #region EventButton
        void EventButtonEscapePressed() {
            EventEscapePressed();
        }

        void EventButtonEscapeReleased() {
            EventEscapeReleased();
        }

        /// <summary>
        /// The flag is set before listeners run, so they and any Space, swipe or move input until
        /// the next LateUpdate see IsCursor as false.
        /// </summary>
        void EventButtonEscapeHolding() {
            isNoCursorButtonPressed_ = true;
            EventEscapeHolding();
        }

        /// <summary>
        /// Enter and Escape press and release are forwarded the same way whether or not the cursor
        /// is active.
        /// </summary>
        void EventButtonEnterPressed() {
            EventEnterPressed();
        }

        void EventButtonEnterReleased() {
            EventEnterReleased();
        }

        /// <summary>
        /// Like an Escape hold, this suspends cursor mode until the next LateUpdate.
        /// </summary>
        void EventButtonEnterHolding() {
            isNoCursorButtonPressed_ = true;
            EventEnterHolding();
        }

        /// <summary>
        /// In cursor mode Space acts as the cursor's click: pressed listeners fire first, then
        /// refresh listeners. Otherwise it is raised as a plain Space press.
        /// </summary>
        void EventButtonSpacePressed() {
            if (!IsCursor()) {
                EventSpacePressed();
            } else {
                EventPressed();
                EventRefreshCursor();
            }
        }

        void EventButtonSpaceReleased() {
            if (!IsCursor()) {
                EventSpaceReleased();
            } else {
                EventReleased();
                EventRefreshCursor();
            }
        }

        void EventButtonSpaceHolding() {
            if (!IsCursor()) {
                EventSpaceHolding();
            } else {
                EventHolding();
                EventRefreshCursor();
            }
        }
        #endregion

        #region Analog
        public static void ResetAnalog() {
            Instance._ResetAnalog();
        }

        /// <summary>
        /// Clears only the accumulated offset; a coasting swipe keeps its speed and direction.
        /// </summary>
        public void _ResetAnalog() {
            analogPosition = Vector2.zero;
        }
        #endregion
        
        #region SwipeAccelerate
        
        public static void StopAnalogSwipe() {
            Instance._StopAnalogSwipe();
        }

        /// <summary>
        /// After this, RunSwipeMove returns at once until another swipe starts.
        /// </summary>
        void _StopAnalogSwipe() {
            analogSpeed = 0;
            analogSpeedVector = Vector2.zero;
            analogSwipe = false;
        }

        /// <summary>
        /// Splits the swipe into a horizontal unit direction and a capped speed. For example, (6,
        /// 3) becomes (6, 0), speed 6, direction (1, 0), and the speed is capped to 4. A zero or
        /// purely vertical swipe sets the speed to zero and leaves analogSwipe unchanged, so a
        /// swipe already coasting stops on the next RunSwipeMove.
        /// </summary>
        void _StartAnalogSwipe(Vector2 _analogSpeedVector) {
            analogSpeedVector = _analogSpeedVector;
            analogSpeedVector.y = 0;
            analogSpeed = analogSpeedVector.magnitude;
            if (analogSpeed > 0) {
                analogSwipe = true;
                analogSpeedVector /= analogSpeed;
                if (analogSpeed > analogSpeedMax) {
                    analogSpeed = analogSpeedMax;
                }
            }
        }
        #endregion
        
        void _EventSwipe(Vector2 _swipeSpeed) {
            if (!IsCursor()) {
                EventSwipe(_swipeSpeed);
            } else {
                // Only x is scaled by MultiplayerX; y is discarded anyway when the swipe starts.
                Vector2 swp_swpSpd = _swipeSpeed;
                swp_swpSpd.x *= SmartController.MultiplayerX();
                _StartAnalogSwipe(swp_swpSpd);
            }
        }

        /// <summary>
        /// A drag cancels swipe inertia, then adds the scaled move divided by resistance. Small
        /// drags accumulate across calls: with resistance 1.25, a move of (0, 0.05) adds 0.04 each
        /// time, so the third call reaches 0.12 and emits one step of (0, 1).
        /// </summary>
        void _EventMove(Vector2 _swipeMove, Vector2 _startMove) {
            if (!IsCursor()) {
                EventMove(_swipeMove, _startMove);
            } else {
                _StopAnalogSwipe();
                Vector2 swpMv = _swipeMove;
                swpMv.x *= SmartController.MultiplayerX();
                analogPosition = analogPosition + (swpMv / resistance_);
                if (analogPosition.sqrMagnitude > ANALOG_RADIUS2) {
                    // Only the direction is sent, so each crossing gives one step however far past
                    // the radius the offset went; the remainder is dropped by _ResetAnalog.
                    EventSetPosition(analogPosition.normalized);
                    _ResetAnalog();
                }
                EventRefreshCursor();
            }
        }

        /// <summary>
        /// For a pad, the start direction is normalised and fed straight into _EventMove. A push of
        /// (0, 0.3) becomes (0, 1), which adds 0.8 after dividing by 1.25 and steps at once.
        /// </summary>
        void _EventStartMove(Vector2 _startMove) {
            if (!IsCursor()) {
                EventStartMove(_startMove);
            } else {
                _ResetAnalog();
                if (SmartController.IsPadActive()) {
                    _startMove = _startMove.normalized;
                    _EventMove(_startMove, _startMove);
                }
            }
        }

        /// <summary>
        /// Ending a move drops any leftover offset below the radius; only swipes start coasting.
        /// </summary>
        void _EventEndMove(Vector2 _endMove, Vector2 _startMove, float _time) {
            if (!IsCursor()) {
                EventEndMove(_endMove, _startMove, _time);
            } else {
                _ResetAnalog();
            }
        }

        void LateUpdate() {
            // Real time since startup is not scaled by Time.timeScale, so coasting keeps its pace
            // when game time is slowed or paused.
            float realTime = Time.realtimeSinceStartup;
            float deltaTime = MassUtils.GetRealFrameTime(realTime - previousRealTime_);
            previousRealTime_ = realTime;
            // RunSwipeMove runs before the flag is cleared, so a hold seen this frame still blocks
            // its refresh.
            RunSwipeMove(deltaTime);
            isNoCursorButtonPressed_ = false;
        }

        /// <summary>
        /// Speed drops before the step is added. With speed 4, 1/60 s frames and resistance 1.25,
        /// the frames add 3.8/75, 3.6/75 and 3.4/75, about 0.051, 0.048 and 0.045. The third frame
        /// crosses 0.1 and steps; the speed hits zero after about twenty frames.
        /// </summary>
        void RunSwipeMove(float _time) {
            if (!analogSwipe) {
                return;
            }
            // Capped again here because analogSpeedMax is a mutable field rather than a constant.
            if (analogSpeed > analogSpeedMax) {
                analogSpeed = analogSpeedMax;
            }
            analogSpeed = analogSpeed - (analogDeacceleration * _time);
            if (analogSpeed <= 0) {
                analogSwipe = false;
                analogSpeed = 0;
                analogSpeedVector = Vector2.zero;
                // When coasting ends, any offset still below the radius is dropped.
                _ResetAnalog();
            } else {
                analogPosition = analogPosition + 
                                 (analogSpeedVector * 
                                  ((analogSpeed * _time) / resistance_));
                if (analogPosition.sqrMagnitude > ANALOG_RADIUS2) {
                    EventSetPosition(analogPosition.normalized);
                    _ResetAnalog();
                }    
            }
            // In cursor mode, refresh listeners are called on every coasting frame, even when no
            // step was emitted.
            if (IsCursor()) {
                EventRefreshCursor();
            }
        }

        #region AddRemoveListeners
        /// <summary>
        /// Receives the centre point from _Reset and unit step directions from moves and swipes.
        /// </summary>
        Action<Vector2> eventsSetPosition_;
        
        void EventSetPosition(Vector2 _setPosition) {
            if (eventsSetPosition_ != null) {
                eventsSetPosition_(_setPosition);
            }
        }
        
        /// <summary>
        /// Each Add first removes the same delegate, so adding one handler twice still leaves one
        /// subscription. Every listener pair below follows this pattern.
        /// </summary>
        public void AddSetPositionListener(Action<Vector2> _setPosition) {
            RemoveSetPositionListener(_setPosition);
            eventsSetPosition_ += _setPosition;
        }

        public void RemoveSetPositionListener(Action<Vector2> _setPosition) {
            eventsSetPosition_ -= _setPosition;
        }
        
        /// <summary>
        /// Raised only in cursor mode, by a Space press.
        /// </summary>
        Action eventsPressed_;

        void EventPressed() {
            if (eventsPressed_ != null) {
                eventsPressed_();
            }
        }
        
        public void AddPressedListener(Action _eventPressed) {
            RemovePressedListener(_eventPressed);
            eventsPressed_ += _eventPressed;
        }

        public void RemovePressedListener(Action _eventPressed) {
            eventsPressed_ -= _eventPressed;
        }
        
        Action eventsReleased_;

        void EventReleased() {
            if (eventsReleased_ != null) {
                eventsReleased_();
            }
        }
        
        public void AddReleasedListener(Action _eventReleased) {
            RemoveReleasedListener(_eventReleased);
            eventsReleased_ += _eventReleased;
        }

        public void RemoveReleasedListener(Action _eventReleased) {
            eventsReleased_ -= _eventReleased;
        }
        
        /// <summary>
        /// Raised for a Space hold only in cursor mode; outside it, Space hold listeners fire
        /// instead.
        /// </summary>
        Action eventsHolding_;

        void EventHolding() {
            if (eventsHolding_ != null) {
                eventsHolding_();
            }
        }
        
        public void AddHoldingListener(Action _eventHolding) {
            RemoveHoldingListener(_eventHolding);
            eventsHolding_ += _eventHolding;
        }

        public void RemoveHoldingListener(Action _eventHolding) {
            eventsHolding_ -= _eventHolding;
        }

        /// <summary>
        /// Raised for every Escape press regardless of cursor mode.
        /// </summary>
        Action eventsEscapePressed_;

        void EventEscapePressed() {
            if (eventsEscapePressed_ != null) {
                eventsEscapePressed_();
            }
        }
        
        public void AddEscapePressedListener(Action _eventEscapePressed) {
            RemoveEscapePressedListener(_eventEscapePressed);
            eventsEscapePressed_ += _eventEscapePressed;
        }

        public void RemoveEscapePressedListener(Action _eventEscapePressed) {
            eventsEscapePressed_ -= _eventEscapePressed;
        }
        
        Action eventsEscapeReleased_;

        void EventEscapeReleased() {
            if (eventsEscapeReleased_ != null) {
                eventsEscapeReleased_();
            }
        }
        
        public void AddEscapeReleasedListener(Action _eventEscapeReleased) {
            RemoveEscapeReleasedListener(_eventEscapeReleased);
            eventsEscapeReleased_ += _eventEscapeReleased;
        }

        public void RemoveEscapeReleasedListener(Action _eventEscapeReleased) {
            eventsEscapeReleased_ -= _eventEscapeReleased;
        }
        
        /// <summary>
        /// By the time these listeners run, the no-cursor flag is already set.
        /// </summary>
        Action eventsEscapeHolding_;

        void EventEscapeHolding() {
            if (eventsEscapeHolding_ != null) {
                eventsEscapeHolding_();
            }
        }
        
        public void AddEscapeHoldingListener(Action _eventEscapeHolding) {
            RemoveEscapeHoldingListener(_eventEscapeHolding);
            eventsEscapeHolding_ += _eventEscapeHolding;
        }

        public void RemoveEscapeHoldingListener(Action _eventEscapeHolding) {
            eventsEscapeHolding_ -= _eventEscapeHolding;
        }

        /// <summary>
        /// Raised after each cursor-mode Space event, each cursor-mode move and each coasting frame
        /// while the cursor is active.
        /// </summary>
        Action eventsRefreshCursor_;

        void EventRefreshCursor() {
            if (eventsRefreshCursor_ != null) {
                eventsRefreshCursor_();
            }
        }
        
        public void AddRefreshCursorListener(Action _eventRefreshCursor) {
            RemoveRefreshCursorListener(_eventRefreshCursor);
            eventsRefreshCursor_ += _eventRefreshCursor;
        }

        public void RemoveRefreshCursorListener(Action _eventRefreshCursor) {
            eventsRefreshCursor_ -= _eventRefreshCursor;
        }
        
        /// <summary>
        /// Raised for every Enter press regardless of cursor mode.
        /// </summary>
        Action eventsEnterPressed_;

        void EventEnterPressed() {
            if (eventsEnterPressed_ != null) {
                eventsEnterPressed_();
            }
        }
        
        public void AddEnterPressedListener(Action _eventEnterPressed) {
            RemoveEnterPressedListener(_eventEnterPressed);
            eventsEnterPressed_ += _eventEnterPressed;
        }

        public void RemoveEnterPressedListener(Action _eventEnterPressed) {
            eventsEnterPressed_ -= _eventEnterPressed;
        }
        
        Action eventsEnterReleased_;

        void EventEnterReleased() {
            if (eventsEnterReleased_ != null) {
                eventsEnterReleased_();
            }
        }
        
        public void AddEnterReleasedListener(Action _eventEnterReleased) {
            RemoveEnterReleasedListener(_eventEnterReleased);
            eventsEnterReleased_ += _eventEnterReleased;
        }

        public void RemoveEnterReleasedListener(Action _eventEnterReleased) {
            eventsEnterReleased_ -= _eventEnterReleased;
        }
        
        Action eventsEnterHolding_;

        void EventEnterHolding() {
            if (eventsEnterHolding_ != null) {
                eventsEnterHolding_();
            }
        }
        
        public void AddEnterHoldingListener(Action _eventEnterHolding) {
            RemoveEnterHoldingListener(_eventEnterHolding);
            eventsEnterHolding_ += _eventEnterHolding;
        }

        public void RemoveEnterHoldingListener(Action _eventEnterHolding) {
            eventsEnterHolding_ -= _eventEnterHolding;
        }
        
        /// <summary>
        /// Raised only when the cursor is not active; in cursor mode Space goes to the pressed
        /// event.
        /// </summary>
        Action eventsSpacePressed_;

        void EventSpacePressed() {
            if (eventsSpacePressed_ != null) {
                eventsSpacePressed_();
            }
        }
        
        public void AddSpacePressedListener(Action _eventSpacePressed) {
            RemoveSpacePressedListener(_eventSpacePressed);
            eventsSpacePressed_ += _eventSpacePressed;
        }

        public void RemoveSpacePressedListener(Action _eventSpacePressed) {
            eventsSpacePressed_ -= _eventSpacePressed;
        }
        
        Action eventsSpaceReleased_;

        void EventSpaceReleased() {
            if (eventsSpaceReleased_ != null) {
                eventsSpaceReleased_();
            }
        }
        
        public void AddSpaceReleasedListener(Action _eventSpaceReleased) {
            RemoveSpaceReleasedListener(_eventSpaceReleased);
            eventsSpaceReleased_ += _eventSpaceReleased;
        }

        public void RemoveSpaceReleasedListener(Action _eventSpaceReleased) {
            eventsSpaceReleased_ -= _eventSpaceReleased;
        }
        
        Action eventsSpaceHolding_;

        void EventSpaceHolding() {
            if (eventsSpaceHolding_ != null) {
                eventsSpaceHolding_();
            }
        }
        
        public void AddSpaceHoldingListener(Action _eventSpaceHolding) {
            RemoveSpaceHoldingListener(_eventSpaceHolding);
            eventsSpaceHolding_ += _eventSpaceHolding;
        }

        public void RemoveSpaceHoldingListener(Action _eventSpaceHolding) {
            eventsSpaceHolding_ -= _eventSpaceHolding;
        }

        /// <summary>
        /// Gets the raw swipe speed, without the MultiplayerX scaling that cursor mode applies.
        /// </summary>
        Action<Vector2> eventsSwipe_;

        void EventSwipe(Vector2 _swipeSpeed) {
            if (eventsSwipe_ != null) {
                eventsSwipe_(_swipeSpeed);
            }
        }
        
        public void AddSwipeListener(Action<Vector2> _eventSwipe) {
            RemoveSwipeListener(_eventSwipe);
            eventsSwipe_ += _eventSwipe;
        }

        public void RemoveSwipeListener(Action<Vector2> _eventSwipe) {
            eventsSwipe_ -= _eventSwipe;
        }
        
        /// <summary>
        /// Receives the move and start vectors unchanged, only when the cursor is not active.
        /// </summary>
        Action<Vector2, Vector2> eventsMove_;

        void EventMove(Vector2 _swipeMove, Vector2 _startMove) {
            if (eventsMove_ != null) {
                eventsMove_(_swipeMove, _startMove);
            }
        }
        
        public void AddMoveListener(Action<Vector2, Vector2> _eventMove) {
            RemoveMoveListener(_eventMove);
            eventsMove_ += _eventMove;
        }

        public void RemoveMoveListener(Action<Vector2, Vector2> _eventMove) {
            eventsMove_ -= _eventMove;
        }
        
        /// <summary>
        /// Receives the start vector unnormalised, even for a pad, because normalisation happens
        /// only in cursor mode.
        /// </summary>
        Action<Vector2> eventsStartMove_;

        void EventStartMove(Vector2 _startMove) {
            if (eventsStartMove_ != null) {
                eventsStartMove_(_startMove);
            }
        }
        
        public void AddStartMoveListener(Action<Vector2> _eventStartMove) {
            RemoveStartMoveListener(_eventStartMove);
            eventsStartMove_ += _eventStartMove;
        }

        public void RemoveStartMoveListener(Action<Vector2> _eventStartMove) {
            eventsStartMove_ -= _eventStartMove;
        }
        
        /// <summary>
        /// Raised only outside cursor mode; in cursor mode an end of move just clears the offset.
        /// </summary>
        Action<Vector2, Vector2, float> eventsEndMove_;

        void EventEndMove(Vector2 _endMove, Vector2 _startMove, float _time) {
            if (eventsEndMove_ != null) {
                eventsEndMove_(_endMove, _startMove, _time);
            }
        }
        
        public void AddEndMoveListener(Action<Vector2, Vector2, float> _eventEndMove) {
            RemoveEndMoveListener(_eventEndMove);
            eventsEndMove_ += _eventEndMove;
        }

        public void RemoveEndMoveListener(Action<Vector2, Vector2, float> _eventEndMove) {
            eventsEndMove_ -= _eventEndMove;
        }
        #endregion
    }
}

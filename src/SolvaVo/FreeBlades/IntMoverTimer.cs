/*
 * IntMoverTimer eases a float from a start to an end value over a set time and reports through two
 * abstract hooks: progress values while running and one success call at the end, with int codes
 * stored by MoveTo telling subclasses which action each hook takes. A move starts with MoveTo,
 * advances only when UpdateMove is called, and stops when it finishes, when StopMoveTo is called,
 * or when its GameObject is inactive. GameCharacterHudCustomHide is a health bar that shows only
 * for GameCharacter instances not ignoring hits, and allows showing at full health.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public abstract class IntMoverTimer
    {
        public enum TimeType
        {
            DeltaTime = 0,
            UnscaledDeltaTime = 10,
        }

        /// <summary>
        /// 0 is the no-action code for both hooks; subclasses use other values.
        /// </summary>
        public const int EVENT_SUCCESS_INVALID = 0;
        public const int EVENT_PROGRESS_INVALID = 0;

        private TimeType timeType;
        protected GameObject gameObject;

        private float moveToTime_;
        private float moveTime_;
        private float startPercent_;
        private float endPercent_;

        /// <summary>
        /// True while a move is running; UpdateMove does nothing otherwise.
        /// </summary>
        private bool updateMove;
        protected int EventMoveToSuccess_;
        protected int EventMoveToProgress_;

        protected abstract void EventMoveToSuccess(); //<= główny event
        protected abstract void EventMoveToProgress(float _progress);

        public IntMoverTimer(GameObject gameObject, TimeType timeType)
        {
            this.timeType = timeType;
            this.gameObject = gameObject;
        }

        private void StartMoveTo()
        {
            if (!updateMove)
            {
                updateMove = true;
            }
        }

        public void StopMoveTo()
        {
            if (updateMove)
            {
                updateMove = false;
            }
        }

        public void UpdateMove()
        {
            if (!updateMove)
            {
                return;
            }

            switch (timeType)
            {
                case TimeType.DeltaTime:
                    UpdateMoveTo(Time.deltaTime);
                    break;
                case TimeType.UnscaledDeltaTime:
                    UpdateMoveTo(Time.unscaledDeltaTime);
                    break;
            }
        }

        private void UpdateMoveTo(float _time)
        {
            // An inactive GameObject ends the move silently, without the success event; a new
            // MoveTo is needed after reactivation.
            if (!updateMove || !gameObject.activeInHierarchy)
            {
                updateMove = false;
                return;
            }

            moveTime_ += _time;
            // SmoothStep clamps and eases the elapsed fraction: with a 1 s duration, 0.25 s gives
            // 0.15625 and 0.5 s gives 0.5, so a fade from 1 to 0 reports 0.84375 then 0.5.
            float progress2 = Mathf.SmoothStep(0.0f, 1.0f, moveTime_ / moveToTime_);

            EventMoveToProgress(startPercent_ + progress2 * (endPercent_ - startPercent_));
            if (progress2 >= 1.0f)
            {
                // Stopping before the success call matters: the handler may start the next move
                // with MoveTo, and stopping afterwards would cancel it.
                StopMoveTo();
                EventMoveToSuccess();
            }
        }

        // aktualizuj stan ruchu, gdyby poprzedni ruch miał wykonać inną akcję
        public void MovoToResetCurrentToStart()
        {
            // Only elapsed time goes back to 0; codes, range and the running flag are kept.
            moveTime_ = 0.0f;
        }

        public void MoveTo(float _time,
            float _startPercent, float _endPercent,
            int _successAction = EVENT_SUCCESS_INVALID, int _progessAction = EVENT_PROGRESS_INVALID)
        {
            // Codes are stored first so the immediate start-value report already uses the new
            // progress code.
            EventMoveToSuccess_ = _successAction;
            EventMoveToProgress_ = _progessAction;

            startPercent_ = _startPercent;
            endPercent_ = _endPercent;

            EventMoveToProgress(startPercent_);

            moveTime_ = 0.0f;
            moveToTime_ = _time;
            
            StopMoveTo();

            // A zero duration finishes at once: end value, then success, within this call and
            // without running.
            if (moveToTime_ == 0.0f)
            {
                EventMoveToProgress(endPercent_);
                EventMoveToSuccess();
            }
            else
            {
                StartMoveTo();
            }
        }

        public void MoveTo(float _time,
            float _startPercent, float _endPercent,
            float _activePercent,
            int _successAction = EVENT_SUCCESS_INVALID, int _progessAction = EVENT_PROGRESS_INVALID)
        {
            EventMoveToSuccess_ = _successAction;
            EventMoveToProgress_ = _progessAction;

            startPercent_ = _startPercent;
            endPercent_ = _endPercent;

            EventMoveToProgress(_activePercent);
            if (_endPercent != _startPercent)
            {
                // Elapsed time is placed linearly at the active value: duration 2, range 0 to 1
                // and active 0.25 give 0.5 s already elapsed; an empty range starts at 0.
                moveTime_ = _time * (_activePercent - _startPercent) / (_endPercent - _startPercent);
            }
            else
            {
                moveTime_ = 0.0f;
            }

            moveToTime_ = _time;
            
            StopMoveTo();

            if (moveToTime_ == 0.0f)
            {
                EventMoveToProgress(endPercent_);
                EventMoveToSuccess();
            }
            else
            {
                StartMoveTo();
            }
        }
    }
}


namespace SolvaVo.FreeBlades
{
    public class GameCharacterHudCustomHide : GameCharacterHud
    {
        private bool CanShow()
        {
            // Only GameCharacter instances whose IgnoreTakeHit is false pass; any other
            // ITargetable, or none, fails.
            return gameCharacter != null && gameCharacter is GameCharacter && (!(gameCharacter as GameCharacter).IgnoreTakeHit);
        }

        protected override void RefreshHealthBar(float _health, HpChangeTypes HpChangeType)
        {
            if (health != _health && Mask != null && Fill != null)
            {
                health = _health;

                // Unlike the base rule, full health also counts, so the bar shows for any living
                // character that passes CanShow.
                if (health <= 0.0f)
                {
                    shouldShow = false;
                }
                else if (health <= healthMax && CanShow())
                {
                    shouldShow = true;
                }
                else
                {
                    shouldShow = false;
                }

                if (shouldShow)
                {
                    if (state == State.SHOWED)
                    {
                        StartState(State.SHOWED);
                    }
                    else
                    {
                        StartState(State.SHOWING);
                    }
                }
                float x = 1.0f - health / healthMax;
                Fill.offsetMax = new Vector2(Mask.sizeDelta.x * -1.0f * x, Fill.offsetMax.y);
            }
        }

        protected override void SetPosition(bool force)
        {
            if (!force)
            {
                RunMover();
            }

            if (gameCharacter == null)
            {
                if (simpleAnimationsEnabled)
                {
                    SetSimpleAnimations(false);
                }
                return;
            }

            // The transparent-bar early exit applies only when the bar isn't wanted; a wanted bar
            // at alpha 0 carries on, so this method can start SHOWING from HIDDEN when the
            // character is controllable.
            if (!shouldShow || !CanShow())
            {
                if (canvasGroup.alpha == 0.0f)
                {
                    if (simpleAnimationsEnabled)
                    {
                        SetSimpleAnimations(false);
                    }
                    return;
                }
            }
            
            if (!simpleAnimationsEnabled)
            {
                SetSimpleAnimations(true);
            }

            bool canShowFinisherStagger = false;
            if (shouldShow)
            {
                // The keep-alive also needs CanShow, so a character that starts ignoring hits lets
                // the hold timer run out.
                if (gameCharacter.CanBeControlled() && CanShow())
                {
                    if (state == State.SHOWED)
                    {
                        StartState(State.SHOWED);
                    }
                    else
                    {
                        StartState(State.SHOWING);
                    }
                }
            }

            if (gameCharacter.CanShowParryFinisherStagger())
            {
                canShowFinisherStagger = true;
            }

            SetBuffSpriteId();
            if (Death.activeSelf != canShowFinisherStagger)
            {
                FillImg.color = canShowFinisherStagger ? FillFinisherColor : FillDefaultColor;
                Death.SetActive(canShowFinisherStagger);
            }
            
            SetCanvasPosition(force);
        }
    }
}

/*
 * Shows a health bar for the IHpOwnerListener found on the element's position. The first forced
 * SetPosition binds that target, subscribes to health changes and resets the bar; after that, each
 * health change and each positioning pass decide whether the bar should show. The bar shows only
 * while the target allows it and health is above zero and below max. Visibility runs through
 * HpOwnerListenerHudMover: SHOWING fades in over showTimer, SHOWED holds for showingTimer and then
 * starts HIDING, which fades out over hideTimer into HIDDEN. OnDestroy, the removal callback and
 * SelfDestroy each run ClearBeforeRemove at most once, guarded by cleared.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SolvaVo.FreeBlades
{
    public class HpOwnerListenerHud : DynamicHudElement
    {

        public enum State
        {
            SHOWED,
            SHOWING,
            HIDING,
            HIDDEN
        }





        public CanvasGroup canvasGroup;
        public Slider slider;
        public RectTransform Parent;
        public RectTransform Fill;
        public RectTransform Mask;
        public Image FillImg;
        public Color FillDefaultColor;
        public Color FillFinisherColor;
        public const int HEALTH_BAR_OFFSET_ID = 0;
        /// <summary>
        /// Set only by a forced SetPosition; until then later passes return early.
        /// </summary>
        protected IHpOwnerListener target;
        protected bool shouldShow = false;
        /// <summary>
        /// Last value drawn into the bar, compared by RefreshHealthBar to skip repeats.
        /// </summary>
        protected float health;
        protected float healthMax;


        /// <summary>
        /// Shared guard so ClearBeforeRemove runs once, whichever of OnDestroy,
        /// ActionRemoveCurrentTargetable or SelfDestroy comes first.
        /// </summary>
        private bool cleared = false;
        protected State state = State.SHOWED;



        /// <summary>
        /// Fade-in length; short next to showingTimer and hideTimer, so damage shows almost at
        /// once.
        /// </summary>
        private float showTimer = 0.05f;
        /// <summary>
        /// How long SHOWED holds at full alpha before the mover starts HIDING.
        /// </summary>
        private float showingTimer = 1f;
        private float hideTimer = 1f;
        protected override void SetPosition(bool force)
        {

            if(force)
            {
                // A forced pass requires the position to carry an IHpOwnerListener, since target
                // is used without a null check right after.
                target = this.position.GetComponent<IHpOwnerListener>();
                target.RegisterActionSetHealth(ActionSetHealth);
                healthMax = target.GetMaxHp();
                // Zeroing health makes the following Reset refresh pass its equality guard for any
                // nonzero hp; a target at 0 hp leaves the bar undrawn.
                health = 0f;
                shouldShow = false;
                RefreshHealthBar(target.GetHp(), HpChangeTypes.Reset);
            }
            else
            {
                RunMover();
            }

            if (target == null)
            {
                return;
            }

            // Same visibility rule as RefreshHealthBar, e.g. 50 of 100 shows, while 100 of 100 or
            // 0 of 100 hides.
            if (target.CanShowHp() == false)
            {
                shouldShow = false;
            }
            else
            {
                if (health <= 0f)
                {
                    shouldShow = false;
                }
                else
                {
                    if (health < healthMax)
                    {
                        shouldShow = true;
                    }
                    else
                    {
                        shouldShow = false;
                    }
                }
            }

            // A fully transparent bar that should stay hidden skips state changes and positioning
            // altogether.
            if (canvasGroup.alpha == 0f && shouldShow == false)
            {
                return;
            }




            // Only starts a transition when not already heading that way, so an ongoing fade is
            // not restarted every frame.
            if (shouldShow)
            {
                if (state == State.SHOWED || state == State.SHOWING)
                {
                }
                else
                {
                    StartState(State.SHOWING);
                }
            }
            else
            {
                if (state == State.HIDDEN || state == State.HIDING)
                {
                }
                else
                {
                    StartState(State.HIDING);
                }
            }



            SetCanvasPosition(force);
        }

        protected override Vector2 GetCanvasSize()
        {
            // Reporting zero size while fully transparent gives a hidden bar no size in the canvas
            // layout.
            if (canvasGroup.alpha == 0f)
            {
                return Vector2.zero;
            }

            return base.GetCanvasSize();
        }




        void OnDestroy()
        {
            if (!cleared)
            {
                cleared = true;
                ClearBeforeRemove(false);
            }
            // Drops the mover after teardown; the getter creates a fresh one if RunMover is
            // reached again.
            moverTimer_ = null;
        }

        private void ActionSetHealth(float _health, HpChangeTypes HpChangeType)
        {
            RefreshHealthBar(_health, HpChangeType);
        }

        private void ActionRemoveCurrentTargetable()
        {
            if(cleared == false)
            {
                cleared = true;
                ClearBeforeRemove(false);
            }
            if (base.gameObject)
            {
                Destroy(base.gameObject);
            }
        }

        /// <summary>
        /// Unsubscribes from health changes and, unless clearingAll is true, asks Hud to destroy
        /// this element's registration by position, layer and priority.
        /// </summary>
        public virtual void ClearBeforeRemove(bool clearingAll)
        {
            if (target != null)
            {
                target.UnregisterActionSetHealth(ActionSetHealth);
            }
            if (clearingAll == false && this.position != null)
            {
                Hud.DestroyDynamicHudElement(this.position, this.layer, this.priority, true);
            }
        }


        private void RefreshHealthBar(float _health, HpChangeTypes HpChangeType)
        {
            if (health == _health)
            {
                return;
            }
            // Without Mask and Fill the bar cannot be drawn, so health and visibility stay
            // unchanged.
            if(Mask != null && Fill != null)
            {
                health = _health;

                if (target.CanShowHp() == false)
                {
                    shouldShow = false;
                }
                else
                {
                    if (health <= 0f)
                    {
                        shouldShow = false;
                    }
                    else
                    {
                        if (health < healthMax)
                        {
                            shouldShow = true;
                        }
                        else
                        {
                            shouldShow = false;
                        }
                    }
                }

                if (shouldShow)
                {
                    // Re-entering SHOWED while already shown takes the reset branch in StartState,
                    // so each new hit extends the hold instead of fading in again.
                    if (state == State.SHOWED)
                    {
                        StartState(State.SHOWED);
                    }
                    else if (state != State.SHOWING)
                    {
                        StartState(State.SHOWING);
                    }
                }
                else
                {
                    if (state == State.HIDDEN)
                    {
                        StartState(State.HIDDEN);
                    }
                    else if (state != State.HIDING)
                    {
                        StartState(State.HIDING);
                    }
                }

                // The fill is shifted left by the missing fraction of the mask width, e.g. health
                // 30 of 120 with a mask 200 wide gives progress 0.75 and offsetMax.x of -150.
                float progress = 1 - (health / healthMax);
                Fill.offsetMax = new Vector2(Mask.sizeDelta.x * progress * -1f, Fill.offsetMax.y);
            }
        }

        /// <summary>
        /// Keeps the old state so SHOWED can tell a repeat entry from a fresh one.
        /// </summary>
        protected void StartState(State _state)
        {
            State oldState = state;
            state = _state;
            switch (state)
            {
                default:
                    break;

                case State.SHOWED:
                    {
                        removed = false;
                        if (oldState == state)
                        {
                            // A repeat SHOWED keeps alpha as is and calls
                            // MovoToResetCurrentToStart on the running mover instead of starting a
                            // new MoveTo.
                            moverTimer.MovoToResetCurrentToStart();
                        }
                        else
                        {
                            canvasGroup.alpha = 1f;
                            // Progress id 0 matches no case in the mover, so this timer only waits
                            // and then fires StartStateHiding.
                            moverTimer.MoveTo(showingTimer, 0f, 1f, HpOwnerListenerHudMover.StartStateHiding, 0);
                        }
                    }
                    break;
                case State.SHOWING:
                    {
                        removed = false;
                        // Starts from the current alpha, so a bar shown mid-fade-out reverses from
                        // where it is; progress events write straight into alpha.
                        moverTimer.MoveTo(showTimer, canvasGroup.alpha, 1f, HpOwnerListenerHudMover.StartStateShowed, HpOwnerListenerHudMover.CanvasGroupAlphaProgress);
                    }
                    break;
                case State.HIDING:
                    {
                        moverTimer.MoveTo(hideTimer, canvasGroup.alpha, 0f, HpOwnerListenerHudMover.StartStateHidden, HpOwnerListenerHudMover.CanvasGroupAlphaProgress);
                    }
                    break;
                case State.HIDDEN:
                    {
                        // removed is true only in HIDDEN; HIDING leaves it as set by the last
                        // shown state.
                        removed = true;
                        moverTimer.StopMoveTo();
                        canvasGroup.alpha = 0f;
                    }
                    break;
            }
        }


        /// <summary>
        /// Passes clearingAll through, so a clear-all pass skips the Hud removal request in
        /// ClearBeforeRemove before the base teardown runs.
        /// </summary>
        public override void SelfDestroy(bool immediate, bool clearingAll)
        {
            if (cleared == false)
            {
                cleared = true;
                ClearBeforeRemove(clearingAll);
            }

            base.SelfDestroy(immediate, clearingAll);
        }


        private HpOwnerListenerHudMover moverTimer_;
        private HpOwnerListenerHudMover moverTimer
        {
            get
            {
                if(moverTimer_ == null)
                {
                    moverTimer_ = new HpOwnerListenerHudMover(this, base.gameObject, IntMoverTimer.TimeType.DeltaTime);
                }
                return moverTimer_;
            }
        }
        /// <summary>
        /// Maps the integer ids given to MoveTo back onto owner callbacks; the ids are distinct,
        /// and any other value, such as 0, triggers nothing.
        /// </summary>
        public class HpOwnerListenerHudMover : IntMoverTimer
        {
            private HpOwnerListenerHud owner;
            public const int StartStateHiding = 10;
            public const int StartStateShowed = 20;
            public const int StartStateHidden = 30;
            public const int CanvasGroupAlphaProgress = 40;
            public HpOwnerListenerHudMover(HpOwnerListenerHud owner, GameObject gameObject, IntMoverTimer.TimeType timeType) : base(gameObject, timeType)
            {
                this.owner = owner;
            }
            protected override void EventMoveToSuccess()
            {
                switch (EventMoveToSuccess_)
                {
                    case StartStateHiding:
                        owner?.StartStateHiding();
                        break;
                    case StartStateShowed:
                        owner?.StartStateShowed();
                        break;
                    case StartStateHidden:
                        owner?.StartStateHidden();
                        break;
                }
            }
            protected override void EventMoveToProgress(float _progress)
            {
                switch (EventMoveToProgress_)
                {
                    case CanvasGroupAlphaProgress:
                        if(owner != null)
                        {
                            owner.CanvasGroupAlphaProgress(_progress);
                        }
                        break;
                }
            }
        }
        /// <summary>
        /// Advances fades and hold timers; it runs only from non-forced positioning passes, so a
        /// bar that is not positioned does not animate.
        /// </summary>
        protected void RunMover()
        {
            moverTimer?.UpdateMove();
        }




        public void StartStateHiding()
        {
            StartState(State.HIDING);
        }
        public void StartStateShowed()
        {
            StartState(State.SHOWED);
        }
        public void StartStateHidden()
        {
            StartState(State.HIDDEN);
        }
        public void CanvasGroupAlphaProgress(float progress)
        {
            // Writes each mover progress value straight into alpha.
            canvasGroup.alpha = progress;
        }
    }
}

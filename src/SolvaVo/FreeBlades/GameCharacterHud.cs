/*
 * A floating health bar that follows a targetable character and fades in and out on its own.
 * SetGameCharacter binds the character, subscribes to its health and removal callbacks and draws
 * the first value; RefreshHealthBar resizes the fill and decides through shouldShow whether to
 * start showing. Visibility is a cycle driven by the nested GameCharacteHudMover: SHOWING fades
 * alpha up, SHOWED holds full alpha for a while, HIDING fades down, HIDDEN stops. SetPosition
 * advances that mover, keeps the bar alive for controllable characters, updates the buff icon and
 * finisher look, then places the canvas. Cleanup runs once through the cleared flag.
 */
using SolvaVo.FreeBlades.UI;
using UnityEngine;
using UnityEngine.UI;

namespace SolvaVo.FreeBlades
{
    public class GameCharacterHud : DynamicHudElement
    {
        /// <summary>
        /// The normal order is SHOWING, SHOWED, HIDING, HIDDEN, each later step started by the
        /// mover when the previous one finishes.
        /// </summary>
        public enum State
        {
            SHOWED,
            SHOWING,
            HIDING,
            HIDDEN,
            NONE,
        }

        /// <summary>
        /// Seconds of fade-in (SHOWING), full-alpha hold before hiding (SHOWED) and fade-out
        /// (HIDING), measured in scaled delta time.
        /// </summary>
        private float showTimer = 0.05f;
        private float showingTimer = 1f;
        private float hideTimer = 1f;

        /// <summary>
        /// Indexed by the SPRITE_ constants, so it needs SPRITE_NUMBER_MAX entries.
        /// </summary>
        public Sprite[] buffSprites = new Sprite[6];
        [Tooltip("Simple Animations do disablowania jak alpha = 0 całego obiektu")]
        public UiSimpleAnimation[] simpleAnimations = new UiSimpleAnimation[0];

        public CanvasGroup canvasGroup;
        public Slider slider;
        public RectTransform Parent;
        public RectTransform Fill;
        public RectTransform Mask;

        [Header("Death")]
        public GameObject Death;
        public Image FillImg;
        public Color FillDefaultColor;
        public Color FillFinisherColor;
        public Image buffImage;
        public const int SPRITE_HEAL = 0;
        public const int SPRITE_ELECTRIFIED = 1;
        public const int SPRITE_FORTIFY = 2;
        public const int SPRITE_GRENADE = 3;
        public const int SPRITE_HASTE = 4;
        public const int SPRITE_OVERCHARGE = 5;
        public const int SPRITE_NUMBER_MAX = 6;
        /// <summary>
        /// Offset id, layer and priority assigned to the base element; layer and priority also
        /// identify this element to Hud.DestroyDynamicHudElement.
        /// </summary>
        public const int HEALTH_BAR_OFFSET_ID = 0;
        public const int GAME_CHARACTER_HUD_LAYER = -10000;
        public const int GAME_CHARACTER_HUD_PRIORITY = 0;

        /// <summary>
        /// Binds the generic int-coded mover to this HUD: success codes advance the state machine,
        /// the progress code writes canvas alpha.
        /// </summary>
        public class GameCharacteHudMover : IntMoverTimer
        {
            private GameCharacterHud gameCharacterHud;

            /// <summary>
            /// Nonzero codes, because 0 means no action in IntMoverTimer.
            /// </summary>
            public const int StartStateHiding = 10;
            public const int StartStateShowed = 20;
            public const int StartStateHidden = 30;
            public const int CanvasGroupAlphaProgress = 40;

            // ┌──────────────── 1 ────────────────┐
            // INJECT
            // └───────────────────────────────────┘
            public GameCharacteHudMover(GameCharacterHud gameCharacterHud, GameObject gameObject, IntMoverTimer.TimeType timeType) : base(gameObject, timeType)
            {
                this.gameCharacterHud = gameCharacterHud;
            }

            // ┌──────────────── 2 ────────────────┐
            // METHODS
            // └───────────────────────────────────┘
            protected override void EventMoveToSuccess()
            {
                // Any other code, including 0, does nothing; the HUD reference is null-checked.
                switch (EventMoveToSuccess_)
                {
                    case StartStateHiding:
                        gameCharacterHud?.StartStateHiding();
                        return;
                    case StartStateShowed:
                        gameCharacterHud?.StartStateShowed();
                        return;
                    case StartStateHidden:
                        gameCharacterHud?.StartStateHidden();
                        return;
                }
            }

            protected override void EventMoveToProgress(float _progress)
            {
                switch (EventMoveToProgress_)
                {
                    case CanvasGroupAlphaProgress:
                        gameCharacterHud?.CanvasGroupAlphaProgress(_progress);
                        return;
                }
            }
        }

        /// <summary>
        /// -1 means no buff icon; otherwise the SPRITE_ index shown last, which SetBuffSpriteId
        /// prefers to keep.
        /// </summary>
        private int previousBuffSpriteType = -1;

        private Image image_;

        /// <summary>
        /// Fetched from the slider's fill rect on first access and cached.
        /// </summary>
        private Image image => (image_ == null ? (image_ = slider.fillRect.GetComponent<Image>()) : image_);

        /// <summary>
        /// Mirror of the last enabled state written to simpleAnimations, so SetPosition can skip
        /// touching them when nothing changes.
        /// </summary>
        protected bool simpleAnimationsEnabled;

        /// <summary>
        /// Shared with subclasses: the bound character, the show decision from the latest refresh,
        /// and the health last drawn with its maximum.
        /// </summary>
        protected ITargetable gameCharacter;
        protected bool shouldShow;
        protected float health;
        protected float healthMax;

        /// <summary>
        /// Set by whichever of OnDestroy, ActionRemoveCurrentTargetable and SelfDestroy runs first,
        /// so between them ClearBeforeRemove is called once.
        /// </summary>
        private bool cleared;

        /// <summary>
        /// Holds the default enum value SHOWED until SetGameCharacter moves it to HIDDEN.
        /// </summary>
        protected State state;

        private GameCharacteHudMover moverTimer_;
        /// <summary>
        /// Created on first use with scaled delta time, so fades slow down or stop with
        /// Time.timeScale.
        /// </summary>
        private GameCharacteHudMover moverTimer => (moverTimer_ == null ? (moverTimer_ = new GameCharacteHudMover(this, gameObject, IntMoverTimer.TimeType.DeltaTime)) : moverTimer_);

        private void GetSimpleAnimations()
        {
            // Takes the enabled flag of the first entry only; with an empty array the flag stays
            // false.
            for (int i = 0, len = simpleAnimations.Length; i < len; i++)
            {
                simpleAnimationsEnabled = simpleAnimations[i].enabled;
                return;
            }
        }

        protected void SetSimpleAnimations(bool enable)
        {
            simpleAnimationsEnabled = enable;

            for (int i = 0, len = simpleAnimations.Length; i < len; i++)
            {
                // Writes only components whose flag differs.
                if (simpleAnimations[i].enabled != enable)
                {
                    simpleAnimations[i].enabled = enable;
                }
            }
        }

        private void Awake()
        {
            // Reads the current animation state so the cached flag starts in step with the
            // components.
            layer = GAME_CHARACTER_HUD_LAYER;
            priority = GAME_CHARACTER_HUD_PRIORITY;
            GetSimpleAnimations();
        }
        protected void SetBuffSpriteId()
        {
            // Sticky choice: if the buff shown last is still available it stays, so two active
            // buffs don't flicker; otherwise the first available in the order electrified,
            // fortify, grenade, haste, overcharge, heal wins. Example: haste shown with fortify
            // also active keeps haste; once haste ends, fortify is picked.
            int targetSpriteType = -1;
            BuffComponent buffComponent = gameCharacter.buffComponent;

            switch (previousBuffSpriteType)
            {
                case SPRITE_ELECTRIFIED:
                    if (Buff_CollectableElectrifiedWeaponGiver.IsBuffGiverAvailable(buffComponent))
                    {
                        targetSpriteType = SPRITE_ELECTRIFIED;
                    }
                    break;
                case SPRITE_FORTIFY:
                    if (Buff_CollectableFortifyGiver.IsBuffGiverAvailable(buffComponent))
                    {
                        targetSpriteType = SPRITE_FORTIFY;
                    }
                    break;
                case SPRITE_GRENADE:
                    if (Buff_CollectableEvadeGrenadeGiver.IsBuffGiverAvailable(buffComponent))
                    {
                        targetSpriteType = SPRITE_GRENADE;
                    }
                    break;
                case SPRITE_HASTE:
                    if (Buff_CollectableHasteGiver.IsBuffGiverAvailable(buffComponent))
                    {
                        targetSpriteType = SPRITE_HASTE;
                    }
                    break;
                case SPRITE_OVERCHARGE:
                    if (Buff_CollectableOverchargeGiver.IsBuffGiverAvailable(buffComponent))
                    {
                        targetSpriteType = SPRITE_OVERCHARGE;
                    }
                    break;
                case SPRITE_HEAL:
                    if (Buff_CollectableHpGiver.IsBuffGiverAvailable(buffComponent))
                    {
                        targetSpriteType = SPRITE_HEAL;
                    }
                    break;
            }

            if (targetSpriteType < 0)
            {
                if (Buff_CollectableElectrifiedWeaponGiver.IsBuffGiverAvailable(buffComponent))
                {
                    targetSpriteType = SPRITE_ELECTRIFIED;
                }
                else if (Buff_CollectableFortifyGiver.IsBuffGiverAvailable(buffComponent))
                {
                    targetSpriteType = SPRITE_FORTIFY;
                }
                else if (Buff_CollectableEvadeGrenadeGiver.IsBuffGiverAvailable(buffComponent))
                {
                    targetSpriteType = SPRITE_GRENADE;
                }
                else if (Buff_CollectableHasteGiver.IsBuffGiverAvailable(buffComponent))
                {
                    targetSpriteType = SPRITE_HASTE;
                }
                else if (Buff_CollectableOverchargeGiver.IsBuffGiverAvailable(buffComponent))
                {
                    targetSpriteType = SPRITE_OVERCHARGE;
                }
                else if (Buff_CollectableHpGiver.IsBuffGiverAvailable(buffComponent))
                {
                    targetSpriteType = SPRITE_HEAL;
                }
            }

            previousBuffSpriteType = targetSpriteType;
            // -1 hides the icon; any other value selects buffSprites at that index.
            if (targetSpriteType < 0)
            {
                MassUtils.SetActive(buffImage.gameObject, false);
            }
            else
            {
                buffImage.sprite = buffSprites[targetSpriteType];
                MassUtils.SetActive(buffImage.gameObject, true);
            }
        }

        protected override void SetPosition(bool force)
        {
            // The fade mover advances only on non-forced calls.
            if (!force)
            {
                RunMover();
            }

            // With no character, animations are switched off and the canvas isn't positioned.
            if (gameCharacter == null)
            {
                if (simpleAnimationsEnabled)
                {
                    SetSimpleAnimations(false);
                }
                return;
            }

            // A fully transparent bar skips the rest, so this method never reveals a HIDDEN bar;
            // only the refresh methods start SHOWING from there.
            if (canvasGroup.alpha == 0.0f)
            {
                if (simpleAnimationsEnabled)
                {
                    SetSimpleAnimations(false);
                }
                return;
            }
            
            if (!simpleAnimationsEnabled)
            {
                SetSimpleAnimations(true);
            }

            bool canShowFinisherStagger = false;
            // While the last refresh wanted the bar shown and the character can be controlled, the
            // state is restarted every call: SHOWED resets its hold timer, SHOWING restarts the
            // fade from the current alpha.
            if (shouldShow)
            {
                if (gameCharacter.CanBeControlled())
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
            // Color and Death object change only when the finisher state flips, not on every call.
            if (Death.activeSelf != canShowFinisherStagger)
            {
                FillImg.color = canShowFinisherStagger ? FillFinisherColor : FillDefaultColor;
                Death.SetActive(canShowFinisherStagger);
            }
            
            SetCanvasPosition(force);
        }
      
        protected override Vector2 GetCanvasSize()
        {
            // A transparent bar reports zero size to the base layout.
            if (canvasGroup.alpha == 0.0f)
            {
                return Vector2.zero;
            }

            return base.GetCanvasSize();
        }

        // ┌──────────────── 1 ────────────────┐
        // SETTINGS
        // └───────────────────────────────────┘
        public virtual void SetGameCharacter(ITargetable gameCharacter, Canvas hudCanvas, Camera gameplayCamera)
        {
            this.gameCharacter = gameCharacter;
            this.hudCanvas = hudCanvas;
            this.gameplayCamera = gameplayCamera;
            // The HUD follows the character's transform and its IHudOffset component, if any.
            position = gameCharacter.gameObject.transform;
            if (position != null)
            {
                hudOffset = position.GetComponent<IHudOffset>();
            }

            layer = GAME_CHARACTER_HUD_LAYER;
            priority = GAME_CHARACTER_HUD_PRIORITY;
            offsetId = HEALTH_BAR_OFFSET_ID;
            offset = Vector3.zero;

            // Both subscriptions are undone in ClearBeforeRemove.
            gameCharacter.RegisterActionSetHealth(ActionSetHealth);
            gameCharacter.RegisterActionRemoveCurrentTargetable(ActionRemoveCurrentTargetable);
            healthMax = gameCharacter.GetMaxHp();
            // Starting health at 0 makes the first refresh count as a change for any nonzero HP;
            // StartState(HIDDEN) runs last, so even a damaged character starts with the bar
            // invisible at alpha 0.
            health = 0.0f;
            shouldShow = false;
            RefreshHealthBar(gameCharacter.GetHp(), HpChangeTypes.Reset);
            StartState(State.HIDDEN);
        }

        private void OnDestroy()
        {
            // ClearBeforeRemove(false) also asks Hud to drop the element for this position.
            if (!cleared)
            {
                cleared = true;
                ClearBeforeRemove(false);
            }

            // A later RunMover through the property would build a fresh mover.
            moverTimer_ = null;
        }

        // ┌──────────────── 2 ────────────────┐
        // EVENTS
        // └───────────────────────────────────┘
        private void ActionSetHealth(float _health, HpChangeTypes HpChangeType)
        {
            // At zero or below the bar is redrawn and then faded out over hideTimer;
            // RefreshHealthBar itself never starts hiding.
            if (_health <= 0.0f)
            {
                RefreshHealthBar(_health, HpChangeType);
                StartState(State.HIDING);
            }
            else
            {
                RefreshHealthBar(_health, HpChangeType);
            }
        }

        private void ActionRemoveCurrentTargetable()
        {
            if (!cleared)
            {
                cleared = true;
                ClearBeforeRemove(false);
            }

            // Unity's overloaded null check skips Destroy when this component is already
            // destroyed.
            if (this != null && gameObject)
            {
                Destroy(gameObject);
            }
        }

        // ┌──────────────── 3 ────────────────┐
        // METHODS
        // └───────────────────────────────────┘
        public virtual void ClearBeforeRemove(bool clearingAll)
        {
            // Unsubscribes from both character callbacks; with clearingAll true the Hud entry is
            // left alone, otherwise the element at this position, layer and priority is destroyed
            // through Hud.
            if (gameCharacter != null)
            {
                gameCharacter.UnregisterActionSetHealth(ActionSetHealth);
                gameCharacter.UnregisterActionRemoveCurrentTargetable(ActionRemoveCurrentTargetable);
            }

            if (!clearingAll && position != null)
            {
                Hud.DestroyDynamicHudElement(position, layer, priority, true);
            }
        }

        protected virtual void RefreshHealthBar(float _health, HpChangeTypes HpChangeType)
        {
            // Nothing happens when the value is unchanged or Mask or Fill is missing; the stored
            // health then also stays old.
            if (health != _health && Mask != null && Fill != null)
            {
                health = _health;
                // Shown only while 0 < health < max; a refill to full sets shouldShow false but
                // leaves the state running, so the SHOWED hold timer ends it.
                if (health <= 0.0f)
                {
                    shouldShow = false;
                }
                else if (health < healthMax)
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
                // Empty fraction: 60 of 80 HP gives x = 0.25, and with a 120-wide mask offsetMax.x
                // = -30.
                float x = 1.0f - health / healthMax;
                Fill.offsetMax = new Vector2(Mask.sizeDelta.x * -1.0f * x, Fill.offsetMax.y);
            }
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
            canvasGroup.alpha = progress;
        }

        /// <summary>
        /// Each state starts its own mover run, and the success code chains to the next state.
        /// </summary>
        protected void StartState(State _state)
        {
            State previus = state;
            state = _state;
            switch (state)
            {
                case State.SHOWED:
                    removed = false;
                    // Re-entering SHOWED only resets elapsed time, extending the hold; from
                    // another state alpha jumps to 1 and a showingTimer run with no progress code
                    // ends in HIDING.
                    if (previus == state)
                    {
                        moverTimer.MovoToResetCurrentToStart();
                    }
                    else
                    {
                        canvasGroup.alpha = 1.0f;
                        moverTimer.MoveTo(showingTimer, 0.0f, 1.0f, GameCharacteHudMover.StartStateHiding);
                    }
                    break;
                case State.SHOWING:
                    removed = false;
                    // Fades in from the current alpha, so a half-faded bar comes back without a
                    // jump.
                    moverTimer.MoveTo(showTimer, canvasGroup.alpha, 1.0f, GameCharacteHudMover.StartStateShowed, GameCharacteHudMover.CanvasGroupAlphaProgress);
                    break;
                case State.HIDING:
                    moverTimer.MoveTo(hideTimer, canvasGroup.alpha, 0.0f, GameCharacteHudMover.StartStateHidden, GameCharacteHudMover.CanvasGroupAlphaProgress);
                    break;
                case State.HIDDEN:
                    // HIDDEN stops the mover, sets removed and forces alpha 0; SHOWED and SHOWING
                    // clear removed.
                    removed = true;
                    moverTimer.StopMoveTo();
                    canvasGroup.alpha = 0.0f;
                    break;
            }
        }

        public override void SelfDestroy(bool immediate, bool clearingAll)
        {
            // Cleanup gets clearingAll before the base destroys the element.
            if (!cleared)
            {
                cleared = true;
                ClearBeforeRemove(clearingAll);
            }

            base.SelfDestroy(immediate, clearingAll);
        }

        protected void RunMover()
        {
            moverTimer?.UpdateMove();
        }
    }
}

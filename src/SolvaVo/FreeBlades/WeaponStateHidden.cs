/*
 * Runs the weapon hide and show sequence through animator layers and a "NoWeapon" float. Entering
 * first waits for idle when that can start, then fades the hide layer weight to 1 and ramps the
 * float to 1. It then waits for the hide layer to settle before HIDE turns the weapons off.
 * Showing runs the same steps in reverse on the wield layer and ends in STOP_HIDE_IMMEDIATELY,
 * which zeroes everything and asks the owner to start the active state. Each phase lerps from
 * values captured when it starts, so interrupted fades resume from where they were.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
	public class WeaponStateHidden : GameCharacterWeaponState
	{
		public enum State
		{
			START_HIDE_IDLE_WAIT,
			START_HIDE_SHOW_LAYER,
			START_HIDE_SET_NO_WEAPON,
			HIDE,
			STOP_HIDE_SHOW_LAYER,
			STOP_HIDE_SET_NO_WEAPON,
			STOP_HIDE_IMMEDIATELY
		}

		public const string ANIMATION_FLOAT_NO_WEAPON = "NoWeapon";

		public const string ANIMATION_HIDE_LAYER_NAME = "Weapon Hide";
		public const string ANIMATION_WIELD_LAYER_NAME = "Weapon Wield";

		public const string ANIMATION_WEAPON_HIDE_DEFAULT = "Base Layer";
		public const string ANIMATION_WEAPON_HIDE_WALK = "Walk_sword_hide";
		public const string ANIMATION_WEAPON_HIDE_DASH = "dash_sword_hide";
		public const string ANIMATION_WEAPON_HIDE_JUMP = "jump_sword_hide";

		public const string ANIMATION_WEAPON_WIELD_DEFAULT = "Base Layer";
		public const string ANIMATION_WEAPON_WIELD_WALK = "Walk_sword_wield";
		public const string ANIMATION_WEAPON_WIELD_DASH = "dash_sword_wield";
		public const string ANIMATION_WEAPON_WIELD_JUMP = "jump_sword_wield";

		public static readonly int ANIMATION_FLOAT_NO_WEAPON_HASH = GameCharacter.GetAnimatorParameterHash(ANIMATION_FLOAT_NO_WEAPON);

		public static readonly int ANIMATION_WEAPON_HIDE_DEFAULT_HASH = GameCharacter.GetAnimatorAnimationNameHash(ANIMATION_WEAPON_HIDE_DEFAULT);
		public static readonly int ANIMATION_WEAPON_HIDE_WALK_HASH = GameCharacter.GetAnimatorAnimationNameHash(ANIMATION_WEAPON_HIDE_WALK);
		public static readonly int ANIMATION_WEAPON_HIDE_DASH_HASH = GameCharacter.GetAnimatorAnimationNameHash(ANIMATION_WEAPON_HIDE_DASH);
		public static readonly int ANIMATION_WEAPON_HIDE_JUMP_HASH = GameCharacter.GetAnimatorAnimationNameHash(ANIMATION_WEAPON_HIDE_JUMP);

		public static readonly int ANIMATION_WEAPON_WIELD_DEFAULT_HASH = GameCharacter.GetAnimatorAnimationNameHash(ANIMATION_WEAPON_WIELD_DEFAULT);
		public static readonly int ANIMATION_WEAPON_WIELD_WALK_HASH = GameCharacter.GetAnimatorAnimationNameHash(ANIMATION_WEAPON_WIELD_WALK);
		public static readonly int ANIMATION_WEAPON_WIELD_DASH_HASH = GameCharacter.GetAnimatorAnimationNameHash(ANIMATION_WEAPON_WIELD_DASH);
		public static readonly int ANIMATION_WEAPON_WIELD_JUMP_HASH = GameCharacter.GetAnimatorAnimationNameHash(ANIMATION_WEAPON_WIELD_JUMP);

		/// <summary>
		/// Looked up from the owner in every OnEnter; they hold -1 until the first entry.
		/// </summary>
		public int ANIMATION_HIDE_LAYER = -1;
		public int ANIMATION_WIELD_LAYER = -1;

		/// <summary>
		/// Durations are in the same units as the time passed to OnUpdate. For example, 0.1 at a
		/// step of 0.02 spans five updates.
		/// </summary>
		private const float START_HIDE_IDLE_WAIT_CROSSFADE = 0.1f;
		private const float START_HIDE_SHOW_LAYER_CROSSFADE = 0.1f;
		private const float START_HIDE_SET_NO_WEAPON_TIME = 0.1f;

		private const float STOP_HIDE_SHOW_LAYER_CROSSFADE = 0.1f;
		private const float STOP_HIDE_SET_NO_WEAPON_TIME = 0.1f;

		private State state;
		private float timer;
		private int frame;

		// Start
		private float startFloatNoWeapon;
		private float startFloatIdleType;

		/// <summary>
		/// Captured at phase start so a reversed fade begins at the current weight. For example, a
		/// show cut off at 0.4 starts hiding from 0.4.
		/// </summary>
		private float startHideLayerWeight;
		private float startWieldLayerWeight;

		/// <summary>
		/// Hiding can only be requested while a show is in progress; once the state is hiding or
		/// hidden, another request is refused.
		/// </summary>
		public override bool CanHideWeapon() {
			return (state == State.STOP_HIDE_SHOW_LAYER || state == State.STOP_HIDE_SET_NO_WEAPON);
		}

		/// <summary>
		/// Immediate goes straight to HIDE with no fades. Otherwise, an interrupted show restarts
		/// at the hide layer fade and skips the idle wait.
		/// </summary>
		public override bool HideWeapon(bool immediate = false) {
			if (immediate) {
				StartState(State.HIDE);

				return true;
			}
			else if (state == State.STOP_HIDE_SHOW_LAYER || state == State.STOP_HIDE_SET_NO_WEAPON) {
				StartState(State.START_HIDE_SHOW_LAYER);

				return true;
			}

			return false;
		}

		public override bool CanShowWeapon() {
			return (state != State.STOP_HIDE_SHOW_LAYER) && (state != State.STOP_HIDE_SET_NO_WEAPON);
		}

		/// <summary>
		/// Returns true even when a show is already running and the request changes nothing.
		/// Without a usable wield animation, it falls back to the immediate path.
		/// </summary>
		public override bool ShowWeapon(bool immediate = false) {
			if (immediate) {
				StartState(State.STOP_HIDE_IMMEDIATELY);

				return true;
			}
			else if (state != State.STOP_HIDE_SHOW_LAYER && state != State.STOP_HIDE_SET_NO_WEAPON) {
				if (Owner.CanShowWeaponAnimation()) StartState(State.STOP_HIDE_SHOW_LAYER);
				else StartState(State.STOP_HIDE_IMMEDIATELY);
			}

			return true;
		}

		public override bool WeaponActive() {
			return false;
		}

		/// <summary>
		/// If StartIdleWait reports that it started, the layer fade waits until IsIdleWait is true.
		/// </summary>
		public override void OnEnter() {
			ANIMATION_HIDE_LAYER = Owner.GetAnimatorLayerHash(ANIMATION_HIDE_LAYER_NAME);
			ANIMATION_WIELD_LAYER = Owner.GetAnimatorLayerHash(ANIMATION_WIELD_LAYER_NAME);

			// Wait for Idle
			if (Owner.StartIdleWait(START_HIDE_IDLE_WAIT_CROSSFADE)) StartState(State.START_HIDE_IDLE_WAIT);
			else StartState(State.START_HIDE_SHOW_LAYER);
		}

		/// <summary>
		/// Only the float and the hide layer are reset here; STOP_HIDE_IMMEDIATELY has already
		/// zeroed the wield layer on the normal exit path.
		/// </summary>
		public override void OnExit() {
			Owner.AnimationSetFloat(ANIMATION_FLOAT_NO_WEAPON_HASH, 0.0f);
			Owner.SetAnimationLayerWeight(ANIMATION_HIDE_LAYER, 0.0f);
		}

		/// <summary>
		/// Resetting the timer on every phase change restarts each lerp at t = 0.
		/// </summary>
		private void StartState(State _state) {
			state = _state;

			timer = 0.0f;
			frame = 0;

			switch (state) {
				case State.START_HIDE_IDLE_WAIT: {
						Owner.SetAnimationLayerWeight(ANIMATION_HIDE_LAYER, 0.0f);
						Owner.SetAnimationLayerWeight(ANIMATION_WIELD_LAYER, 0.0f);

						break;
					}

				case State.START_HIDE_SHOW_LAYER: {
						Owner.SetAnimationLayerWeight(ANIMATION_WIELD_LAYER, 0.0f);

						startHideLayerWeight = Owner.GetAnimationLayerWeight(ANIMATION_HIDE_LAYER);
						Owner.StartLayerAnimation(ANIMATION_HIDE_LAYER, ANIMATION_WEAPON_HIDE_WALK_HASH, 0.0f, 0.0f);

						break;
					}

				case State.START_HIDE_SET_NO_WEAPON: {
						startFloatNoWeapon = Owner.AnimationGetFloat(ANIMATION_FLOAT_NO_WEAPON_HASH);

						break;
					}

				// The layers drop to zero here while OnUpdate keeps NoWeapon at 1, so the hidden
				// pose comes from the float alone.
				case State.HIDE: {
						Owner.ForceUpdateWeapons(false);
						Owner.SetAnimationLayerWeight(ANIMATION_HIDE_LAYER, 0.0f);
						Owner.SetAnimationLayerWeight(ANIMATION_WIELD_LAYER, 0.0f);

						break;
					}

				case State.STOP_HIDE_SHOW_LAYER: {
						if (GameCharacter.CanPlayIdleWaitAnimation(Owner)) Owner.StartIdleWait(0.0f);
						else Owner.StopIdleWait(0.0f);

						Owner.SetAnimationLayerWeight(ANIMATION_HIDE_LAYER, 0.0f);

						startWieldLayerWeight = Owner.GetAnimationLayerWeight(ANIMATION_WIELD_LAYER);
						Owner.StartLayerAnimation(ANIMATION_WIELD_LAYER, ANIMATION_WEAPON_WIELD_WALK_HASH, 0.0f, 0.0f);

						break;
					}

				case State.STOP_HIDE_SET_NO_WEAPON: {
						startFloatNoWeapon = Owner.AnimationGetFloat(ANIMATION_FLOAT_NO_WEAPON_HASH);

						break;
					}

				case State.STOP_HIDE_IMMEDIATELY: {
						Owner.SetAnimationLayerWeight(ANIMATION_HIDE_LAYER, 0.0f);
						Owner.SetAnimationLayerWeight(ANIMATION_WIELD_LAYER, 0.0f);

						Owner.AnimationSetFloat(ANIMATION_FLOAT_NO_WEAPON_HASH, 0.0f);

						// Called from inside StartState, so the hand-off to the active state
						// happens within the same ShowWeapon or OnUpdate call.
						StartNextWeaponState();

						break;
					}
			}
		}

		public override void OnUpdate(float time) {
			timer += time;
			frame++;

			switch (state) {
				case State.START_HIDE_IDLE_WAIT: {
						// Wait until the idle wait has started
						if (Owner.IsIdleWait()) StartState(State.START_HIDE_SHOW_LAYER);

						break;
					}

				case State.START_HIDE_SHOW_LAYER: {
						// The timer may overshoot, but Mathf.Lerp clamps t to 1, so the weight
						// ends at exactly 1. For example, starting at 0.4 with a timer of 0.05
						// gives t 0.5 and a weight of 0.7.
						float normalizedTime = timer / START_HIDE_SHOW_LAYER_CROSSFADE;
						Owner.SetAnimationLayerWeight(ANIMATION_HIDE_LAYER, Mathf.Lerp(startHideLayerWeight, 1.0f, normalizedTime));

						if (timer >= START_HIDE_SHOW_LAYER_CROSSFADE) StartState(State.START_HIDE_SET_NO_WEAPON);

						break;
					}

				case State.START_HIDE_SET_NO_WEAPON: {
						float normalizedTime = timer / START_HIDE_SET_NO_WEAPON_TIME;
						Owner.AnimationSetFloat(ANIMATION_FLOAT_NO_WEAPON_HASH, Mathf.Lerp(startFloatNoWeapon, 1.0f, normalizedTime));

						// The timer alone is not enough: the phase can last past 0.1 until the
						// hide layer reports only the state hashed as
						// ANIMATION_WEAPON_HIDE_DEFAULT_HASH playing.
						if (timer >= START_HIDE_SET_NO_WEAPON_TIME && Owner.IsOnlyOneAnimationPlaying(ANIMATION_WEAPON_HIDE_DEFAULT_HASH, ANIMATION_HIDE_LAYER)) {
							StartState(State.HIDE);
						}

						break;
					}

				case State.HIDE: {
						Owner.AnimationSetFloat(ANIMATION_FLOAT_NO_WEAPON_HASH, 1.0f);

						break;
					}

				case State.STOP_HIDE_SHOW_LAYER: {
						float normalizedTime = timer / STOP_HIDE_SHOW_LAYER_CROSSFADE;

						Owner.SetAnimationLayerWeight(ANIMATION_WIELD_LAYER, Mathf.Lerp(startWieldLayerWeight, 1.0f, normalizedTime));

						// If showing becomes impossible mid-fade, the rest is skipped and
						// everything snaps to shown.
						if (!Owner.CanShowWeaponAnimation()) StartState(State.STOP_HIDE_IMMEDIATELY);
						else if (timer >= STOP_HIDE_SHOW_LAYER_CROSSFADE) StartState(State.STOP_HIDE_SET_NO_WEAPON);

						break;
					}

				case State.STOP_HIDE_SET_NO_WEAPON: {

						float normalizedTime = timer / STOP_HIDE_SET_NO_WEAPON_TIME;
						// This mirrors the hide ramp, going from the captured float down to 0.
						Owner.AnimationSetFloat(ANIMATION_FLOAT_NO_WEAPON_HASH, Mathf.Lerp(startFloatNoWeapon, 0.0f, normalizedTime));

						if (!Owner.CanShowWeaponAnimation()) StartState(State.STOP_HIDE_IMMEDIATELY);
						else if (timer >= STOP_HIDE_SET_NO_WEAPON_TIME && Owner.IsOnlyOneAnimationPlaying(ANIMATION_WEAPON_WIELD_DEFAULT_HASH, ANIMATION_WIELD_LAYER)) {
							StartState(State.STOP_HIDE_IMMEDIATELY);
						}

						break;
					}
			}
		}

		private void StartNextWeaponState() {
			Owner.StartWeaponStateActive();
		}
	}
}

/*
 * Drives the character's animation through the CrossFadeAnimator wrapper and a Unity Animator: it
 * caches state and layer hashes, starts states on the base or hit layer, and reports which state
 * is playing. Speed parameters are stored as base values and written to the animator multiplied by
 * the shared animationSpeed, so changing that multiplier re-sends the attack and walk speeds. Each
 * Start...Animation method for a base-layer move sets WillBeWalkAnimation before starting its
 * state, and ShouldPlayWalkAnimation reads that flag so callers do not restart walking while a
 * landing, recovery or get-up clip runs. The file also holds hitstop time scaling, an upward jump
 * force that decays over time, and the sparks and sound for a standard parry.
 */
using SolvaVo.Networking;
using Mirror;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
namespace SolvaVo.FreeBlades
{
    public partial class GameCharacter : MonoBehaviour, ITargetable, IWeaponHitboxOwner, IWeaponHitTarget, IFactionMember, IBuffTarget, INetworkChildBehaviour, IInitializer, IHudOffset, IInitializedFaction, IHpOwnerListener, IHPOwnerScore, IHpOwner, ExternalActionUser, ITalkTarget, ICollectableSpawner
    {
        /// <summary>
        /// Builds the hashed copies of the six hit-reaction name arrays so later lookups can pass
        /// ints instead of strings. Each hash array has the same length as its source and index i
        /// holds the hash of name i, so a random index picked for one array is valid for its pair.
        /// An empty source array gives an empty hash array.
        /// </summary>
        public virtual void InitAnimationNamesHash()
        {
            // Each array is reallocated on every call, so calling this again after the name arrays
            // change rebuilds the hashes instead of leaving stale entries.
            HitFrontHash = new int[HitFront.Length];
            for (int i = 0; i < HitFront.Length; ++i) { HitFrontHash[i] = GetAnimatorAnimationNameHash(HitFront[i]); }
            HitBackHash = new int[HitBack.Length];
            for (int i = 0; i < HitBack.Length; ++i) { HitBackHash[i] = GetAnimatorAnimationNameHash(HitBack[i]); }
            HitGuardFrontHash = new int[HitGuardFront.Length];
            for (int i = 0; i < HitGuardFront.Length; ++i) { HitGuardFrontHash[i] = GetAnimatorAnimationNameHash(HitGuardFront[i]); }
            HitGuardBackHash = new int[HitGuardBack.Length];
            for (int i = 0; i < HitGuardBack.Length; ++i) { HitGuardBackHash[i] = GetAnimatorAnimationNameHash(HitGuardBack[i]); }
            HitLandFrontHash = new int[HitLandFront.Length];
            for (int i = 0; i < HitLandFront.Length; ++i) { HitLandFrontHash[i] = GetAnimatorAnimationNameHash(HitLandFront[i]); }
            HitLandBackHash = new int[HitLandBack.Length];
            for (int i = 0; i < HitLandBack.Length; ++i) { HitLandBackHash[i] = GetAnimatorAnimationNameHash(HitLandBack[i]); }
        }

        /// <summary>
        /// Resolves the base, hit and turn layer values from their configured layer names. Run it
        /// before any hit-layer start, because StartAnimationHitLayer reads ANIMATION_HIT_LAYER.
        /// </summary>
        public virtual void InitAnimationParametersHash()
        {
            ANIMATION_BASE_LAYER = GetAnimatorLayerHash(ANIMATION_BASE_LAYER_NAME);
            ANIMATION_HIT_LAYER = GetAnimatorLayerHash(ANIMATION_HIT_LAYER_NAME);
            ANIMATION_TURN_LAYER = GetAnimatorLayerHash(ANIMATION_TURN_LAYER_NAME);
        }

        /// <summary>
        /// Empty by default; an override can add extra hashing to the initialisation sequence
        /// without changing the base class.
        /// </summary>
        public virtual void InitAnimationLayersHash() { }

        /// <summary>
        /// Keeps the unscaled attack speed so SetAnimationSpeed can reapply it later. The animator
        /// receives the product: an attack speed of 1.5 with an animationSpeed of 0.5 writes 0.75.
        /// </summary>
        public void AnimationSetAttackSpeed(float value)
        {
            animationAttackSpeed = value;
            // Writing the product here keeps the parameter consistent with the current global
            // multiplier without waiting for the next SetAnimationSpeed call.
            AnimationSetFloat(ANIMATION_FLOAT_ATTACK_SPEED_HASH, animationAttackSpeed * animationSpeed);
        }

        /// <summary>
        /// Same pattern as the attack speed: the base value is stored and the animator gets walk
        /// speed times animationSpeed, so 2 times 0.5 writes 1.
        /// </summary>
        public void AnimationSetWalkSpeed(float value)
        {
            animationWalkSpeed = value;
            AnimationSetFloat(ANIMATION_FLOAT_WALK_SPEED_HASH, animationWalkSpeed * animationSpeed);
        }

        /// <summary>
        /// Returns the stored base walk speed, not the scaled value that was sent to the animator.
        /// </summary>
        public float AnimationGetWalkSpeed()
        {
            return animationWalkSpeed;
        }

        /// <summary>
        /// These one-line wrappers forward directly to CrossFadeAnimator, so they behave like that
        /// wrapper whether or not a runtime controller is assigned to Anim.
        /// </summary>
        public void AnimationSetInteger(int nameHash, int value) { CrossFadeAnimator.SetInteger(nameHash, value); }
        public void AnimationSetFloat(int nameHash, float value) { CrossFadeAnimator.SetFloat(nameHash, value); }
        public float AnimationGetFloat(int nameHash) { return CrossFadeAnimator.GetFloat(nameHash); }
        public bool IsAnimationPlaying(string animationName) { return CrossFadeAnimator.IsAnimationPlaying(animationName); }
        public bool IsAnimationPlaying(int animationNameHash) { return CrossFadeAnimator.IsAnimationPlaying(animationNameHash); }
        public bool IsAnimationPlaying(string animationName, int layer) { return CrossFadeAnimator.IsAnimationPlaying(animationName, layer); }
        public bool IsOnlyOneAnimationPlaying(string animationName, int layer) { return CrossFadeAnimator.IsOnlyOneAnimationPlaying(animationName, layer); }
        public bool IsAnimationPlaying(int animationNameHash, int layer) { return CrossFadeAnimator.IsAnimationPlaying(animationNameHash, layer); }
        public bool IsOnlyOneAnimationPlaying(int animationNameHash, int layer) { return CrossFadeAnimator.IsOnlyOneAnimationPlaying(animationNameHash, layer); }
        public float GetAnimationNormalizedTime(int stateNameHash, int layer) { return CrossFadeAnimator.GetAnimationNormalizedTime(stateNameHash, layer); }

        public float GetAnimationSpeed()
        {
            return animationSpeed;
        }
        /// <summary>
        /// Sets the global multiplier and re-sends every parameter that depends on it, because the
        /// attack and walk parameters hold products that go stale when the multiplier changes.
        /// </summary>
        public void SetAnimationSpeed(float _speed, bool setWalkSpeed = true)
        {
            animationSpeed = _speed;
            // The raw multiplier goes to its own parameter; the attack and walk parameters below
            // get the multiplied values.
            AnimationSetFloat(ANIMATION_FLOAT_ANIMATION_SPEED_HASH, animationSpeed);
            AnimationSetFloat(ANIMATION_FLOAT_ATTACK_SPEED_HASH, animationAttackSpeed * animationSpeed);
            // With setWalkSpeed false, the walk parameter keeps its previous product until the
            // next AnimationSetWalkSpeed or SetAnimationSpeed call. For example, after speed
            // changes from 1 to 0 with a walk speed of 2, the parameter stays at 2 instead of
            // becoming 0.
            if (setWalkSpeed) AnimationSetFloat(ANIMATION_FLOAT_WALK_SPEED_HASH, animationWalkSpeed * animationSpeed);
        }
        public void SetAnimationLayerWeight(int _layer, float _weight)
        {
            CrossFadeAnimator.SetLayerWeight(_layer, _weight);
        }
        public float GetAnimationLayerWeight(int _layer)
        {
            return CrossFadeAnimator.GetLayerWeight(_layer);
        }
        /// <summary>
        /// The external variants take an index into a second set of playables;
        /// IsExternalAnimatorNumberValid gives the accepted range for that index.
        /// </summary>
        public void SetExternalAnimationLayerWeight(int externalNumber, int _layer, float _weight)
        {
            CrossFadeAnimator.SetExternalLayerWeight(externalNumber, _layer, _weight);
        }
        public float GetExternalAnimationLayerWeight(int externalNumber, int _layer)
        {
            return CrossFadeAnimator.GetExternalLayerWeight(externalNumber, _layer);
        }
        public void SetAnimationWeight(float _weight)
        {
            CrossFadeAnimator.SetWeight(_weight);
        }
        public float GetAnimationWeight()
        {
            return CrossFadeAnimator.GetWeight();
        }
        public void SetExternalAnimationWeight(int externalNumber, float _weight)
        {
            CrossFadeAnimator.SetExternalWeight(externalNumber, _weight);
        }
        public float GetExternalAnimationWeight(int externalNumber)
        {
            return CrossFadeAnimator.GetExternalWeight(externalNumber);
        }
        /// <summary>
        /// Accepts indices from 0 up to externalPlayableNumberMax minus 1; with a maximum of 3, the
        /// numbers 0, 1 and 2 pass and 3 or -1 fail.
        /// </summary>
        public bool IsExternalAnimatorNumberValid(int externalNumber)
        {
            return externalNumber >= 0 && externalNumber < externalPlayableNumberMax;
        }

        /// <summary>
        /// Starts a state on a given layer, blending only when a blend makes sense.
        /// </summary>
        public void StartLayerAnimation(int _layer, string animationName, float CrossfadeDuration, float normalizedTime)
        {
            // A crossfade is used only when a positive duration is requested and the character's
            // animation speed is positive. A zero duration, or a speed of zero or below, makes the
            // state start instantly at normalizedTime.
            if (CrossfadeDuration > 0f && animationSpeed > 0f)
                CrossFadeAnimator.CrossFade(animationName, CrossfadeDuration, _layer, normalizedTime);
            else
                CrossFadeAnimator.Play(animationName, _layer, normalizedTime);
        }
        /// <summary>
        /// Hash overload with the same blend-or-play rule as the string version; prefer it on hot
        /// paths because the hash is precomputed.
        /// </summary>
        public void StartLayerAnimation(int _layer, int animationNameHash, float CrossfadeDuration, float normalizedTime)
        {
            if (CrossfadeDuration > 0f && animationSpeed > 0f)
                CrossFadeAnimator.CrossFade(animationNameHash, CrossfadeDuration, _layer, normalizedTime);
            else
                CrossFadeAnimator.Play(animationNameHash, _layer, normalizedTime);
        }
        /// <summary>
        /// Checks whether a layer contains a state, and picks which animator to ask.
        /// </summary>
        public bool HasLayerAnimation(int layer, int stateNameHash)
        {
            // When Anim has no runtime controller, states live in the CrossFadeAnimator graph, so
            // that graph is asked as long as its backing field is set.
            if (Anim.runtimeAnimatorController == null && CrossFadeAnimator_ != null)
            {
                return CrossFadeAnimator.HasLayerAnimation(layer, stateNameHash);
            }
            else
            {
                // Otherwise the Unity Animator answers. This branch is also taken when there is no
                // runtime controller and no CrossFadeAnimator either.
                return Anim.HasState(layer, stateNameHash);
            }
        }
        public bool HasExternalLayerAnimation(int externalNumber, int layer, int stateNameHash)
        {
            return CrossFadeAnimator.HasExternalLayerAnimation(externalNumber, layer, stateNameHash);
        }
        /// <summary>
        /// The caller owns the list; the wrapper fills it with the clips of the current state on
        /// that layer.
        /// </summary>
        public void GetCurrentAnimatorClipInfo(int layerIndex, List<AnimatorClipInfo> clips)
        {
            CrossFadeAnimator.GetCurrentAnimatorClipInfo(layerIndex, clips);
        }
        public void GetExternalCurrentAnimatorClipInfo(int externalNumber, int layerIndex, List<AnimatorClipInfo> clips)
        {
            CrossFadeAnimator.GetExternalCurrentAnimatorClipInfo(externalNumber, layerIndex, clips);
        }
        /// <summary>
        /// Both StartAnimation overloads always target layer 0, the base layer, so every
        /// locomotion, evade, knockdown and parry start below plays there.
        /// </summary>
        public void StartAnimation(string animationName, float CrossfadeDuration, float normalizedTime) { StartLayerAnimation(0, animationName, CrossfadeDuration, normalizedTime); }
        public void StartAnimation(int animationNameHash, float CrossfadeDuration, float normalizedTime) { StartLayerAnimation(0, animationNameHash, CrossfadeDuration, normalizedTime); }

        /// <summary>
        /// Stops the wrapper as a whole; it does not clear WillBeWalkAnimation.
        /// </summary>
        public void StopAnimation()
        {
            CrossFadeAnimator.Stop();
        }

        /// <summary>
        /// Starts a state on the hit layer so a reaction can play over the base-layer motion.
        /// </summary>
        public void StartAnimationHitLayer(string animationName, float CrossfadeDuration, float normalizedTime)
        {
            // A negative hit layer makes this a silent no-op, so characters without a hit layer
            // can still call it.
            if (ANIMATION_HIT_LAYER < 0) return;
            StartLayerAnimation(ANIMATION_HIT_LAYER, animationName, CrossfadeDuration, normalizedTime);
        }

        public void StartAnimationHitLayer(int animationNameHash, float CrossfadeDuration, float normalizedTime)
        {
            if (ANIMATION_HIT_LAYER < 0) return;
            StartLayerAnimation(ANIMATION_HIT_LAYER, animationNameHash, CrossfadeDuration, normalizedTime);
        }

        /// <summary>
        /// Treats the hit layer as busy whenever it is not in its empty new-state, so any reaction
        /// state, including one that is blending out, counts as playing.
        /// </summary>
        public bool IsAnimationHitLayerPlaying()
        { return !IsAnimationPlaying(ANIMATION_NEW_STATE_HASH, ANIMATION_HIT_LAYER); }

        /// <summary>
        /// Checks the walk state by hash and without a layer, so it uses the wrapper's default
        /// layer lookup.
        /// </summary>
        public bool IsWalkAnimationPlaying() { return IsAnimationPlaying(ANIMATION_WALK_HASH); }
        /// <summary>
        /// True only when walk is not already playing and no start method has marked walk as coming
        /// next. Landing and get-up starts set that mark, which stops callers from cutting those
        /// clips short by forcing walk.
        /// </summary>
        public bool ShouldPlayWalkAnimation() { return !IsWalkAnimationPlaying() && !WillBeWalkAnimation; }
        /// <summary>
        /// Reports a reversed walk when there is movement along z and the facing of that movement
        /// differs from the character's facing. A z velocity of exactly zero always returns false.
        /// </summary>
        private bool IsWalkingReversedAnimation() { return Velocity.z != 0 && IsVectorFacingLeft(new Vector3(0f, 0f, Velocity.z)) != IsFacingLeft(); }
        /// <summary>
        /// Resetting walk simply restarts it with no blend from normalized time 0.
        /// </summary>
        public void ResetWalkAnimation() { StartWalkAnimation(); }
        /// <summary>
        /// Walk is actually playing now, so the pending-walk mark is cleared before the state
        /// starts.
        /// </summary>
        public void StartWalkAnimation(float CrossfadeDuration = 0f, float normalizedTime = 0f) { WillBeWalkAnimation = false; StartAnimation(ANIMATION_WALK_HASH, CrossfadeDuration, normalizedTime); }
        /// <summary>
        /// The base version plays plain walk; an override can give attacks their own walking state.
        /// </summary>
        public virtual void StartAttackWalkAnimation(float CrossfadeDuration = 0f, float normalizedTime = 0f) { StartWalkAnimation(CrossfadeDuration, normalizedTime); }

        public bool IsRunStopAnimationPlaying() { return IsAnimationPlaying(ANIMATION_RUN_STOP_HASH); }
        /// <summary>
        /// The run-stop clip is marked as leading into walk, so ShouldPlayWalkAnimation returns
        /// false while it plays.
        /// </summary>
        public void StartRunStopAnimation(float CrossfadeDuration = 0f, float normalizedTime = 0f) { WillBeWalkAnimation = true; StartAnimation(ANIMATION_RUN_STOP_HASH, CrossfadeDuration, normalizedTime); }

        public bool IsJumpAnimationPlaying() { return IsAnimationPlaying(ANIMATION_JUMP_UP_HASH); }
        /// <summary>
        /// Jump, fall and the other airborne or committed moves clear the mark because walk does
        /// not follow them directly.
        /// </summary>
        public void StartJumpAnimation(float CrossfadeDuration = 0f, float normalizedTime = 0f) { WillBeWalkAnimation = false; StartAnimation(ANIMATION_JUMP_UP_HASH, CrossfadeDuration, normalizedTime); }

        public bool IsFallAnimationPlaying() { return IsAnimationPlaying(ANIMATION_JUMP_FLY_DOWN_HASH); }
        public void StartFallAnimation(float CrossfadeDuration = 0f, float normalizedTime = 0f) { WillBeWalkAnimation = false; StartAnimation(ANIMATION_JUMP_FLY_DOWN_HASH, CrossfadeDuration, normalizedTime); }
        /// <summary>
        /// The base version plays the normal fall state; an override can provide a fall state for
        /// attacks.
        /// </summary>
        public virtual void StartAttackFallAnimation(float CrossfadeDuration = 0f, float normalizedTime = 0f) { StartFallAnimation(CrossfadeDuration, normalizedTime); }

        public bool IsJumpLandAnimationPlaying() { return IsAnimationPlaying(ANIMATION_JUMP_LAND_HASH); }
        //Tells whether only the jump land animation is playing on the base layer, so it is not cross-faded again.
        public bool IsOnlyOneJumpLandAnimationPlaying() { return IsOnlyOneAnimationPlaying(ANIMATION_JUMP_LAND_HASH, 0); }
        /// <summary>
        /// Landing and air recovery set the mark, the same way run-stop does, because walk is
        /// expected to follow them.
        /// </summary>
        public void StartJumpLandAnimation(float CrossfadeDuration = 0f, float normalizedTime = 0f) { WillBeWalkAnimation = true; StartAnimation(ANIMATION_JUMP_LAND_HASH, CrossfadeDuration, normalizedTime); }
        public void StartAirRecoveryAnimation(float CrossfadeDuration = 0f, float normalizedTime = 0f) { WillBeWalkAnimation = true; StartAnimation(ANIMATION_JUMP_AIR_RECOVERY_HASH, CrossfadeDuration, normalizedTime); }

        /// <summary>
        /// The evade direction is written to the walk-direction float before the state starts, so
        /// the blend tree inside the evade state reads the new value on its first frame.
        /// </summary>
        public void StartEvadeAnimation(float CrossfadeDuration, float Direction, float normalizedTime = 0f)
        {
            WillBeWalkAnimation = false;
            AnimationSetFloat(ANIMATION_FLOAT_WALK_DIRECTION_HASH, Direction);
            StartAnimation(ANIMATION_EVADE_START_HASH, CrossfadeDuration, normalizedTime);
        }
        /// <summary>
        /// Same order as the ground evade: direction first, then the airborne evade start state.
        /// </summary>
        public void StartEvadeAirAnimation(float CrossfadeDuration, float Direction, float normalizedTime = 0f)
        {
            WillBeWalkAnimation = false;
            AnimationSetFloat(ANIMATION_FLOAT_WALK_DIRECTION_HASH, Direction);
            StartAnimation(ANIMATION_EVADE_AIR_START_HASH, CrossfadeDuration, normalizedTime);
        }
        /// <summary>
        /// The forward and back evades use their own states and do not write the direction float.
        /// </summary>
        public void StartEvadeForwardAnimation(float CrossfadeDuration, float normalizedTime = 0f) { WillBeWalkAnimation = false; StartAnimation(ANIMATION_EVADE_FORWARD_HASH, CrossfadeDuration, normalizedTime); }
        public void StartEvadeBackAnimation(float CrossfadeDuration, float normalizedTime = 0f) { WillBeWalkAnimation = false; StartAnimation(ANIMATION_EVADE_BACK_HASH, CrossfadeDuration, normalizedTime); }
        public bool IsEvadeEndAnimationPlaying() { return IsAnimationPlaying(ANIMATION_EVADE_END_HASH); }
        /// <summary>
        /// Both evade end states set the mark because walk follows the end of an evade.
        /// </summary>
        public void StartEvadeEndAnimation(float CrossfadeDuration, float normalizedTime = 0f) { WillBeWalkAnimation = true; StartAnimation(ANIMATION_EVADE_END_HASH, CrossfadeDuration, normalizedTime); }
        public void StartEvadeAirEndAnimation(float CrossfadeDuration, float normalizedTime = 0f) { WillBeWalkAnimation = true; StartAnimation(ANIMATION_EVADE_AIR_END_HASH, CrossfadeDuration, normalizedTime); }

        public bool IsSnapAnimationPlaying() { return IsAnimationPlaying(ANIMATION_SNAP_HASH); }
        public void StartSnapAnimation(float CrossfadeDuration = 0f, float normalizedTime = 0f) { WillBeWalkAnimation = false; StartAnimation(ANIMATION_SNAP_HASH, CrossfadeDuration, normalizedTime); }

        /// <summary>
        /// Looks up the active attack by ActiveAttackId and checks its state by name string; the id
        /// must be a valid index into AttacksKonfig.Attacks.
        /// </summary>
        public bool IsActiveAttackAnimationPlaying()
        {
            return IsAnimationPlaying(AttacksKonfig.Attacks[ActiveAttackId].AnimationName);
        }

        /// <summary>
        /// Starts the active attack's state and returns whether a state was started.
        /// </summary>
        public virtual bool StartActiveAttackAnimation()
        {
            // The pending-walk mark is cleared before the early return, so even an attack with no
            // animation cancels a queued walk.
            WillBeWalkAnimation = false;
            if (!AttacksKonfig.Attacks[ActiveAttackId].WieldOff) ShowWeaponImmediately(); //view weapon in new animation if it's not special attack
            // An attack with no animation name returns false after the weapon has already been
            // shown, so the caller can run the attack without a state change.
            if (String.IsNullOrEmpty(AttacksKonfig.Attacks[ActiveAttackId].AnimationName)) return false;
            // The attack's own crossfade time is used and it always starts from normalized time 0.
            StartAnimation(AttacksKonfig.Attacks[ActiveAttackId].AnimationName, AttacksKonfig.Attacks[ActiveAttackId].AnimationCrossfade, 0f);
            return true;
        }

        public bool IsDieIdleAnimationPlaying() { return IsAnimationPlaying(ANIMATION_DIE_IDLE_HASH); }
        public void StartDieIdleAnimation(float CrossfadeDuration = 0f, float normalizedTime = 0f) { WillBeWalkAnimation = false; StartAnimation(ANIMATION_DIE_IDLE_HASH, CrossfadeDuration, normalizedTime); }

        /// <summary>
        /// Picks a random knockdown variant and, on death, a random cut variant.
        /// </summary>
        public void RandomizeKnockdown(bool Death = false)
        {
            // On death the lower bound rises from 0 to KnockdownRandomDeath, so death variants
            // start from that number. With integer bounds, Unity's Random.Range excludes the upper
            // bound, so the +1 makes KnockdownRandom reachable: a KnockdownRandom of 3 gives 0 to
            // 3 normally, and 2 to 3 on death with KnockdownRandomDeath at 2.
            AnimationSetFloat(ANIMATION_FLOAT_KNOCKDOWN_TYPE_HASH, UnityEngine.Random.Range(Death ? KnockdownRandomDeath : 0, KnockdownRandom + 1));
            // The cut variant is chosen only on death and only when the whole SkinCuter chain down
            // to its data exists; otherwise the cut parameter keeps its previous value.
            if (Death && SkinCuter && SkinCuter.SkinCutInfo && SkinCuter.SkinCutInfo.Data)
                AnimationSetFloat(ANIMATION_FLOAT_KNOCKDOWN_TYPE_CUT_HASH, UnityEngine.Random.Range(0, SkinCuter.SkinCutInfo.Data.KnockdownRandomCut + 1));
        }

        /// <summary>
        /// The knockdown pairs below all play on the base layer and clear the pending-walk mark,
        /// because the launch, fly and land phases do not lead straight into walk.
        /// </summary>
        public bool IsKnockdownLaunchFrontUpAnimationPlaying() { return IsAnimationPlaying(ANIMATION_KNOCKDOWN_LAUNCH_FRONT_UP_HASH); }
        public void StartKnockdownLaunchFrontUpAnimation(float CrossfadeDuration = 0f, float normalizedTime = 0f) { WillBeWalkAnimation = false; StartAnimation(ANIMATION_KNOCKDOWN_LAUNCH_FRONT_UP_HASH, CrossfadeDuration, normalizedTime); }

        public bool IsKnockdownLaunchBackUpAnimationPlaying() { return IsAnimationPlaying(ANIMATION_KNOCKDOWN_LAUNCH_BACK_UP_HASH); }
        public void StartKnockdownLaunchBackUpAnimation(float CrossfadeDuration = 0f, float normalizedTime = 0f) { WillBeWalkAnimation = false; StartAnimation(ANIMATION_KNOCKDOWN_LAUNCH_BACK_UP_HASH, CrossfadeDuration, normalizedTime); }

        public bool IsKnockdownFrontFlyUpAnimationPlaying() { return IsAnimationPlaying(ANIMATION_KNOCKDOWN_FRONT_FLY_UP_HASH); }
        public void StartKnockdownFrontFlyUpAnimation(float CrossfadeDuration = 0f, float normalizedTime = 0f) { WillBeWalkAnimation = false; StartAnimation(ANIMATION_KNOCKDOWN_FRONT_FLY_UP_HASH, CrossfadeDuration, normalizedTime); }

        public bool IsKnockdownBackFlyUpAnimationPlaying() { return IsAnimationPlaying(ANIMATION_KNOCKDOWN_BACK_FLY_UP_HASH); }
        public void StartKnockdownBackFlyUpAnimation(float CrossfadeDuration = 0f, float normalizedTime = 0f) { WillBeWalkAnimation = false; StartAnimation(ANIMATION_KNOCKDOWN_BACK_FLY_UP_HASH, CrossfadeDuration, normalizedTime); }


        public bool IsKnockdownLaunchFrontDownAnimationPlaying() { return IsAnimationPlaying(ANIMATION_KNOCKDOWN_LAUNCH_FRONT_DOWN_HASH); }
        public void StartKnockdownLaunchFrontDownAnimation(float CrossfadeDuration = 0f, float normalizedTime = 0f) { WillBeWalkAnimation = false; StartAnimation(ANIMATION_KNOCKDOWN_LAUNCH_FRONT_DOWN_HASH, CrossfadeDuration, normalizedTime); }


        public bool IsKnockdownLaunchBackDownAnimationPlaying() { return IsAnimationPlaying(ANIMATION_KNOCKDOWN_LAUNCH_BACK_DOWN_HASH); }
        public void StartKnockdownLaunchBackDownAnimation(float CrossfadeDuration = 0f, float normalizedTime = 0f) { WillBeWalkAnimation = false; StartAnimation(ANIMATION_KNOCKDOWN_LAUNCH_BACK_DOWN_HASH, CrossfadeDuration, normalizedTime); }

        public bool IsKnockdownFrontFlyDownAnimationPlaying() { return IsAnimationPlaying(ANIMATION_KNOCKDOWN_FRONT_FLY_DOWN_HASH); }
        public void StartKnockdownFrontFlyDownAnimation(float CrossfadeDuration = 0f, float normalizedTime = 0f) { WillBeWalkAnimation = false; StartAnimation(ANIMATION_KNOCKDOWN_FRONT_FLY_DOWN_HASH, CrossfadeDuration, normalizedTime); }

        public bool IsKnockdownBackFlyDownAnimationPlaying() { return IsAnimationPlaying(ANIMATION_KNOCKDOWN_BACK_FLY_DOWN_HASH); }
        public void StartKnockdownBackFlyDownAnimation(float CrossfadeDuration = 0f, float normalizedTime = 0f) { WillBeWalkAnimation = false; StartAnimation(ANIMATION_KNOCKDOWN_BACK_FLY_DOWN_HASH, CrossfadeDuration, normalizedTime); }

        public bool IsKnockdownLaunchFrontTwirlAnimationPlaying() { return IsAnimationPlaying(ANIMATION_KNOCKDOWN_LAUNCH_FRONT_TWIRL_HASH); }
        public void StartKnockdownLaunchFrontTwirlAnimation(float CrossfadeDuration = 0f, float normalizedTime = 0f) { WillBeWalkAnimation = false; StartAnimation(ANIMATION_KNOCKDOWN_LAUNCH_FRONT_TWIRL_HASH, CrossfadeDuration, normalizedTime); }

        public bool IsKnockdownLaunchBackTwirlAnimationPlaying() { return IsAnimationPlaying(ANIMATION_KNOCKDOWN_LAUNCH_BACK_TWIRL_HASH); }
        public void StartKnockdownLaunchBackTwirlAnimation(float CrossfadeDuration = 0f, float normalizedTime = 0f) { WillBeWalkAnimation = false; StartAnimation(ANIMATION_KNOCKDOWN_LAUNCH_BACK_TWIRL_HASH, CrossfadeDuration, normalizedTime); }

        public bool IsKnockdownFrontFlyTwirlAnimationPlaying() { return IsAnimationPlaying(ANIMATION_KNOCKDOWN_FRONT_FLY_TWIRL_HASH); }
        public void StartKnockdownFrontFlyTwirlAnimation(float CrossfadeDuration = 0f, float normalizedTime = 0f) { WillBeWalkAnimation = false; StartAnimation(ANIMATION_KNOCKDOWN_FRONT_FLY_TWIRL_HASH, CrossfadeDuration, normalizedTime); }

        public bool IsKnockdownBackFlyTwirlAnimationPlaying() { return IsAnimationPlaying(ANIMATION_KNOCKDOWN_BACK_FLY_TWIRL_HASH); }
        public void StartKnockdownBackFlyTwirlAnimation(float CrossfadeDuration = 0f, float normalizedTime = 0f) { WillBeWalkAnimation = false; StartAnimation(ANIMATION_KNOCKDOWN_BACK_FLY_TWIRL_HASH, CrossfadeDuration, normalizedTime); }

        public bool IsKnockdownLaunchFrontLandAnimationPlaying() { return IsAnimationPlaying(ANIMATION_KNOCKDOWN_LAUNCH_FRONT_LAND_HASH); }
        public void StartKnockdownLaunchFrontLandAnimation(float CrossfadeDuration = 0f, float normalizedTime = 0f) { WillBeWalkAnimation = false; StartAnimation(ANIMATION_KNOCKDOWN_LAUNCH_FRONT_LAND_HASH, CrossfadeDuration, normalizedTime); }


        public bool IsKnockdownLaunchBackLandAnimationPlaying() { return IsAnimationPlaying(ANIMATION_KNOCKDOWN_LAUNCH_BACK_LAND_HASH); }
        public void StartKnockdownLaunchBackLandAnimation(float CrossfadeDuration = 0f, float normalizedTime = 0f) { WillBeWalkAnimation = false; StartAnimation(ANIMATION_KNOCKDOWN_LAUNCH_BACK_LAND_HASH, CrossfadeDuration, normalizedTime); }

        public bool IsKnockdownFrontLandAnimationPlaying() { return IsAnimationPlaying(ANIMATION_KNOCKDOWN_FRONT_LAND_HASH); }
        public void StartKnockdownFrontLandAnimation(float CrossfadeDuration = 0f, float normalizedTime = 0f) { WillBeWalkAnimation = false; StartAnimation(ANIMATION_KNOCKDOWN_FRONT_LAND_HASH, CrossfadeDuration, normalizedTime); }


        public bool IsKnockdownBackLandAnimationPlaying() { return IsAnimationPlaying(ANIMATION_KNOCKDOWN_BACK_LAND_HASH); }
        public void StartKnockdownBackLandAnimation(float CrossfadeDuration = 0f, float normalizedTime = 0f) { WillBeWalkAnimation = false; StartAnimation(ANIMATION_KNOCKDOWN_BACK_LAND_HASH, CrossfadeDuration, normalizedTime); }

        public bool IsKnockdownLaunchFrontGetUpAnimationPlaying() { return IsAnimationPlaying(ANIMATION_KNOCKDOWN_LAUNCH_FRONT_GETUP_HASH); }
        /// <summary>
        /// The four get-up starts set the mark, because standing up is the knockdown phase that
        /// leads back to walk.
        /// </summary>
        public void StartKnockdownLaunchFrontGetUpAnimation(float CrossfadeDuration = 0f, float normalizedTime = 0f) { WillBeWalkAnimation = true; StartAnimation(ANIMATION_KNOCKDOWN_LAUNCH_FRONT_GETUP_HASH, CrossfadeDuration, normalizedTime); }

        public bool IsKnockdownLaunchBackGetUpAnimationPlaying() { return IsAnimationPlaying(ANIMATION_KNOCKDOWN_LAUNCH_BACK_GETUP_HASH); }
        public void StartKnockdownLaunchBackGetUpAnimation(float CrossfadeDuration = 0f, float normalizedTime = 0f) { WillBeWalkAnimation = true; StartAnimation(ANIMATION_KNOCKDOWN_LAUNCH_BACK_GETUP_HASH, CrossfadeDuration, normalizedTime); }

        public bool IsKnockdownFrontGetUpAnimationPlaying() { return IsAnimationPlaying(ANIMATION_KNOCKDOWN_FRONT_GETUP_HASH); }
        public void StartKnockdownFrontGetUpAnimation(float CrossfadeDuration = 0f, float normalizedTime = 0f) { WillBeWalkAnimation = true; StartAnimation(ANIMATION_KNOCKDOWN_FRONT_GETUP_HASH, CrossfadeDuration, normalizedTime); }

        public bool IsKnockdownBackGetUpAnimationPlaying() { return IsAnimationPlaying(ANIMATION_KNOCKDOWN_BACK_GETUP_HASH); }
        public void StartKnockdownBackGetUpAnimation(float CrossfadeDuration = 0f, float normalizedTime = 0f) { WillBeWalkAnimation = true; StartAnimation(ANIMATION_KNOCKDOWN_BACK_GETUP_HASH, CrossfadeDuration, normalizedTime); }
        /// <summary>
        /// Checks the empty hit state with the default lookup, while the start below plays it on
        /// the hit layer.
        /// </summary>
        public bool IsHitEmptyAnimationPlaying() { return IsAnimationPlaying(ANIMATION_HIT_EMPTY_HASH); }
        /// <summary>
        /// Playing the empty state on the hit layer clears a running reaction; it leaves
        /// WillBeWalkAnimation untouched because the base layer keeps going.
        /// </summary>
        public virtual void StartHitEmptyAnimation(float CrossfadeDuration = 0f, float normalizedTime = 0f) { StartAnimationHitLayer(ANIMATION_HIT_EMPTY_HASH, CrossfadeDuration, normalizedTime); }

        public bool IsParryStaggerStartAnimationPlaying() { return IsAnimationPlaying(ANIMATION_PARRY_STAGGER_START_HASH); }
        /// <summary>
        /// The parry start states clear the mark and the matching end states set it, following the
        /// same start and end rule as the evades.
        /// </summary>
        public void StartParryStaggerStartAnimation(float CrossfadeDuration = 0f, float normalizedTime = 0f) { WillBeWalkAnimation = false; StartAnimation(ANIMATION_PARRY_STAGGER_START_HASH, CrossfadeDuration, normalizedTime); }

        public bool IsParryStaggerEndAnimationPlaying() { return IsAnimationPlaying(ANIMATION_PARRY_STAGGER_END_HASH); }
        public void StartParryStaggerEndAnimation(float CrossfadeDuration = 0f, float normalizedTime = 0f) { WillBeWalkAnimation = true; StartAnimation(ANIMATION_PARRY_STAGGER_END_HASH, CrossfadeDuration, normalizedTime); }

        public bool IsParryStandardStartAnimationPlaying() { return IsAnimationPlaying(ANIMATION_PARRY_STANDARD_START_HASH); }
        public void StartParryStandardStartAnimation(float CrossfadeDuration = 0f, float normalizedTime = 0f) { WillBeWalkAnimation = false; StartAnimation(ANIMATION_PARRY_STANDARD_START_HASH, CrossfadeDuration, normalizedTime); }

        public bool IsParryStandardEndAnimationPlaying() { return IsAnimationPlaying(ANIMATION_PARRY_STANDARD_END_HASH); }
        public void StartParryStandardEndAnimation(float CrossfadeDuration = 0f, float normalizedTime = 0f) { WillBeWalkAnimation = true; StartAnimation(ANIMATION_PARRY_STANDARD_END_HASH, CrossfadeDuration, normalizedTime); }

        /// <summary>
        /// Scales a frame time by the stop-frame factor to slow or freeze logic during hitstop: a
        /// 0.016 second step with a factor of 0.5 becomes 0.008.
        /// </summary>
        public float GetUpdateTime(float _time) { return _time * StopFrameMultiply; }

        /// <summary>
        /// Same scaling with a separate factor for physics steps, so physics and logic can be held
        /// by different amounts.
        /// </summary>
        public float GetUpdatePhysicsTime(float _time) { return _time * StopFramePhysicsMultiply; }

        /// <summary>
        /// A jump force of zero or below counts as no active jump in every check below.
        /// </summary>
        public void ResetJumpForce() { JumpForce = 0; }
        public bool IsJumpForce() { return JumpForce > 0f; }

        public float GetJumpForce() { return JumpForce; }
        public void SetJumpForce(float _JumpForce) { JumpForce = _JumpForce; }

        /// <summary>
        /// Decays the upward jump force by JumpEndGravity per unit of scaled time and returns true
        /// while some force remains.
        /// </summary>
        public bool UpdateJumpForce(float _updateTime)
        {
            if (JumpForce > 0f)
            {
                // For example, a force of 5 with a gravity of 20 and a step of 0.1 drops to 3 and
                // returns true; the next two steps reach 1 and then -1.
                JumpForce -= JumpEndGravity * _updateTime;
                // A negative result is clamped back to zero and the method returns false, so the
                // force never stays below zero.
                if (JumpForce < 0f) ResetJumpForce();
                else return true;
            }
            return false;
        }

        /// <summary>
        /// Lifts the character by the current jump force instead of letting physics drive the
        /// vertical motion.
        /// </summary>
        public bool MoveWithJumpForce(float _updateTime, float time)
        {
            if (JumpForce > 0f)
            {
                // This local Velocity hides the class member of the same name used by
                // IsWalkingReversedAnimation, so within this method the name refers to the
                // rigidbody value.
                Vector3 Velocity = GetRigidBodyVelocity();
                // Vertical velocity is zeroed and horizontal motion kept, so gravity already
                // stored in the rigidbody cannot fight the scripted lift.
                SetRigidBodyVelocity(new Vector3(Velocity.x, 0f, Velocity.z));
                // The upward move is passed to TranslatePlayer together with the step time; the
                // decay itself happens separately in UpdateJumpForce.
                TranslatePlayer(Vector3.up * JumpForce, _updateTime);
                return true;
            }
            return false;
        }

        public float lastParryControlTime { get; set; }

        /// <summary>
        /// Plays the sparks and sound of a standard parry where the incoming hitbox met this
        /// character's guard. LastDamageHitbox is dereferenced right away, so it must not be null.
        /// </summary>
        public void StartParryStandardHitFx(WeaponHitbox LastDamageHitbox)
        {
            //Spawn sparks
            Vector3 BlockPoint = WeaponGuardFxPivot ? WeaponGuardFxPivot.position : SkinCut.GetHitboxHitPoint(LastDamageHitbox, transform.position);
            //Local FX
            int hitboxParryFx = LastDamageHitbox.ParryFX(this);
            // ParryFX returns an effect number offset by one: zero or below means no sparks, and a
            // value of 3 plays effect index 2. The sparks point along the attacking hitbox's
            // forward axis, and the sound below follows the pivot when there is one or plays at
            // the block point otherwise, sent locally when offline and through the server when
            // online.
            if (hitboxParryFx > 0)
                SkinCuter.RunFxAction(LastDamageHitbox.ParryStandardFxType, hitboxParryFx - 1, BlockPoint, Quaternion.LookRotation(LastDamageHitbox.gameObject.transform.forward, Vector3.up));
            //Sound
            if (WeaponGuardFxPivot)
                FreeBladesNetworkPlayer.SFXManagerPlaySfx(IsOffline() ? SynchronizationType.CustomCode : SynchronizationType.CommandToServer, SFXManager.SfxType.Parry, LastDamageHitbox.ParrySFX(this), WeaponGuardFxPivot, 0f);
            else
                FreeBladesNetworkPlayer.SFXManagerPlaySfxAtPosition(IsOffline() ? SynchronizationType.CustomCode : SynchronizationType.CommandToServer, SFXManager.SfxType.Parry, LastDamageHitbox.ParrySFX(this), BlockPoint, 0f);
        }
    }
}

/*
 * Drives a flying enemy that aims along a fixed angle or at a target, fires projectiles from a
 * shoot point and fades a crossbow ray shader value. SetAimingTarget feeds
 * SynchronizeSetAimingTarget, which fills aimingTargetPosition as an offset from the character.
 * Each late update, OnLateUpdateStateMachine passes that offset to the Aiming module and writes
 * the returned angle to the AimAngle animator float. StartAiming, StartAngleAiming and StopAiming
 * flip the shared aiming flags, which gate target tracking and the ray blend and are written to
 * the network stream. Hit knockback is built from hitbox values scaled by a buff multiplier.
 */
using UnityEngine;
using BrinoVel;
using System.Collections;
using Mirror;
using BrinoVel.Utils;

namespace SolvaVo.FreeBlades
{
public class GameEnemyTengu : GameEnemy, IAiming
{
    
    public const string ANIMATION_FLOAT_FACING_LEFT = "FacingLeft";
    public const string ANIMATION_FLOAT_ASCEND = "Ascend";
    public const string ANIMATION_FLOAT_AIMANGLE = "AimAngle";
    
    /// <summary>
    /// Hashes are computed once when the class loads, from the names above, so those strings must
    /// match the animator's parameter names exactly.
    /// </summary>
    public static readonly int ANIMATION_FLOAT_FACING_LEFT_HASH = GameCharacter.GetAnimatorParameterHash(ANIMATION_FLOAT_FACING_LEFT);
    public static readonly int ANIMATION_FLOAT_ASCEND_HASH = GameCharacter.GetAnimatorParameterHash(ANIMATION_FLOAT_ASCEND);
    public static readonly int ANIMATION_FLOAT_AIMANGLE_HASH = GameCharacter.GetAnimatorParameterHash(ANIMATION_FLOAT_AIMANGLE);
    
    public const string ANIMATION_SHOOT_LAYER_NAME = "Shoot";
    [HideInInspector]
    public int ANIMATION_SHOOT_LAYER = -1;
    
    [Tooltip("Krzywa pokazująca zależność parametru animacji Ascend od prędkości góra dół ")]
    public AnimationCurve AscendAnim_Speed;
    [Tooltip("pivot który się obraca aby wycelować w cel")]
    public Transform aimingPivot;
    [Tooltip("Moduł do sterowania celowaniem")]
    public IK.TenguAim Aiming;
    [Tooltip("miejsce z którego wystrzeliwywana jest strzała")]
    public Transform shootPosition;
    [Tooltip("pozycja celu względna do pozycji postaci")]
    public Vector3 aimingTargetPosition;
    [Tooltip("promień celowniczy")]
    public GameObject aimingRay;
    [Tooltip("prędkość kątowa (w stopniach) celowania")]
    public float aimingAngleSpeed = 30f;
    [Tooltip("Crossfade Idle -> Aim; na warstwie Shoot")]
    public float IdleToAimCrossfade;
    [Tooltip("Crossfade Aim -> Idle; na warstwie Shoot")]
    public float AimToIdleCrossfade;

    private bool aiming = false;//true jest w stanie celowania, trzyma top bottom animacje i Aming
    private bool aimingAngleActive;//true jest w stanie celowania w konkretnym wskazywanym kierunku
    private float aimingAngle;//kierunek do którego celuje
    

    [Tooltip("Renderer dla crossbow ray")]
    public Renderer crossbowRayRenderer;
    public static readonly int LightRayUvOffsetMinId = Shader.PropertyToID("_UvOffsetMinAdd");
    public static readonly int LightRayUvOffsetMaxId = Shader.PropertyToID("_UvOffsetMaxAdd");

    /// <summary>
    /// Created on the first SetCrossbowRayValue call and reused by every later call.
    /// </summary>
    private MaterialPropertyBlock MPB = null;
    /// <summary>
    /// Holds the last value written, which GetCrossbowRayValue returns; it reads 0 until the first
    /// set.
    /// </summary>
    private float LightRayUvOffsetMax;

    /// <summary>
    /// Holds the running blend so that a new blend or a reset can stop it; it is null when nothing
    /// has been started or after a stop.
    /// </summary>
    private IEnumerator setCrossbowRayValueCoroutine;

    public override void InitAnimationParametersHash()
    {
        base.InitAnimationParametersHash();
        
        ANIMATION_SHOOT_LAYER = GetAnimatorLayerHash(ANIMATION_SHOOT_LAYER_NAME);
    }
    protected  override void InitLocomotionStates()
    {
        locomotionState = null;
        previousLocomotionState = null;

        InitLocomotionStateWalkFlight(isRunStopAvailable, isGuardAvailable, isIdleWaitAvailable, isIdleTurnAvailable);
        InitLocomotionStateNone();
        InitLocomotionStateFight(isAttackSnapAvailable);
        
        InitLocomotionStateKnockdownUpLaunchFront();
        InitLocomotionStateKnockdownUpLaunchBack();
        InitLocomotionStateKnockdownUpFront();
        InitLocomotionStateKnockdownUpBack();
        InitLocomotionStateKnockdownDownLaunchFront();
        InitLocomotionStateKnockdownDownLaunchBack();
        InitLocomotionStateKnockdownDownFront();
        InitLocomotionStateKnockdownDownBack();
        InitLocomotionStateKnockdownTwirlLaunchFront();
        InitLocomotionStateKnockdownTwirlLaunchBack();
        InitLocomotionStateKnockdownTwirlBack();
        InitLocomotionStateKnockdownTwirlFront();
        InitLocomotionStateKnockdownLandLaunchFront();
        InitLocomotionStateKnockdownLandLaunchBack();
        InitLocomotionStateKnockdownLandFront();
        InitLocomotionStateKnockdownLandBack();
        InitLocomotionStateKnockdownGetUpLaunchFront();
        InitLocomotionStateKnockdownGetUpLaunchBack();
        InitLocomotionStateKnockdownGetUpFront();
        InitLocomotionStateKnockdownGetUpBack();
        InitLocomotionStateKnockdownDeath();
        InitLocomotionStateIdleDeath();
        
        InitLocomotionStateParryStandardStagger();
        InitLocomotionStateParryFinisherStagger();
    }
    protected   override void InitBasicStates()
    {
        basicState = null;
        previousBasicState = null;
        
        InitBasicStateSpawn();
        InitBasicStateRun();
        InitBasicStateDeath();
        InitBasicStateDeathFinished();
        InitBasicStateNone();
    }
       
    /// <summary>
    /// Both reset paths also clear the aiming flags and stop any ray blend, so a reset enemy is not
    /// left aiming or fading.
    /// </summary>
    public override void ResetPlayer()
    {
        base.ResetPlayer();
        StopAiming();
        StopSetCrossbowRayValue();
    }
    public override void ResetPlayerParameters()
    {
        base.ResetPlayerParameters();
        StopAiming();
        StopSetCrossbowRayValue();
    }
    public override void UpdateAnimationFacingLeft() { }
    public override bool IsFallAvailable()
    {
        return false;
    }
    public override void UpdateAnimationFacingLeft(float activeGameTransformRotationAngle)
    {
        // The angle is folded into 0–180 and divided by 180: 0° gives 0, 90° or 270° gives 0.5,
        // and 180° gives 1.
        activeGameTransformRotationAngle = AngleToAngle360(activeGameTransformRotationAngle);
        if (activeGameTransformRotationAngle > 180f)
        {
            activeGameTransformRotationAngle = 360 - activeGameTransformRotationAngle;
        }
        AnimationSetFloat(ANIMATION_FLOAT_FACING_LEFT_HASH, activeGameTransformRotationAngle / 180f);
    }
    public override bool StartFacingRight(int facingType = 0)
    {
        // The caller's facingType is ignored; right always forwards 20 and left always forwards 10
        // to the base.
        return base.StartFacingRight(20);
    }
    public override bool StartFacingLeft(int facingType = 0)
    {
        return base.StartFacingLeft(10);
    }
    public override void FixedUpdateMovementWalkTransform(float _time)
    {
        // Only the horizontal velocity is zeroed when the controller cannot move the enemy; when
        // it can but no move is active, the velocity is left untouched.
        if (!CanBeMovedByController())
        {
            SetRigidBodyVelocityXZ(Vector3.zero);
            return;
        }
        if (IsActiveGameMove())
        {
            // The move vector is scaled by the current locomotion state's maximum walk speed and
            // the speed multiplier, and the full velocity is set, vertical part included.
            Vector3 velocity = GetActiveGameVelocityVector() * locomotionState.GetActiveWalkSpeedMax() * MoveSpeedMultiplier();
            SetRigidBodyVelocity(velocity);
        }
    }
    #region Attack Walk
    public   void UpdateAnimationAscend(float _time)
    {
        // The ascend parameter eases toward the curve value for the vertical velocity at rate 20 ×
        // scaled time. With a scaled time of 0.02 it moves 40% of the remaining gap per call, and
        // it snaps once it is within 0.001. Lerp clamps its factor, so a step of 0.05 or more
        // jumps straight to the target.
        float timeInterval = _time * StopFramePhysicsMultiply;
        float currentFaceing = AnimationGetFloat(ANIMATION_FLOAT_ASCEND_HASH);
        float targetFacing = AscendAnim_Speed.Evaluate(Velocity.y);
        float targetFacingGot = Mathf.Lerp(currentFaceing, targetFacing, 20f * timeInterval);
        if (Mathf.Abs(targetFacingGot - targetFacing) < 0.001f)
        {
            targetFacingGot = targetFacing;
        }

        AnimationSetFloat(ANIMATION_FLOAT_ASCEND_HASH, targetFacingGot);
    }
    

    public void RunAimingTarget(float time)
    {
    }

    protected override void OnLateUpdateStateMachine(float time)
    {
        base.OnLateUpdateStateMachine(time);
        
        // When the controller cannot move the enemy, the ray is hidden and the Aiming module gets
        // neither Set nor Release.
        if (!IsAimingAvailable())
        {
            MassUtils.SetActive(aimingRay, false);
            return;
        }
        if (CanAim())
        {
            MassUtils.SetActive(aimingRay, true);
            // Set takes the character-relative offset and returns the angle written to AimAngle;
            // Release's return value is written in the same way.
            Anim.SetFloat(ANIMATION_FLOAT_AIMANGLE_HASH, Aiming.Set(aimingTargetPosition));
        }
        else
        {
            MassUtils.SetActive(aimingRay, false);
            Anim.SetFloat(ANIMATION_FLOAT_AIMANGLE_HASH, Aiming.Release());
        }
    }
    
    public override bool SpawnProjectile(AttacksConfig.Projectile _projectileConfig, int projectileAttackId)
    {
        // Returns false with nothing spawned if there is no prefab or the static spawn check
        // refuses.
        if (_projectileConfig.Prefab == null || !Projectile.CanSpawnProjectile()) { return false; }
        GameObject projectileObject = PreloadManager.Spawn(_projectileConfig.Prefab);
        Projectile projectile = projectileObject.GetComponent<Projectile>();
        // A spawned object without a Projectile component is destroyed, and false is returned.
        if (projectile == null) { InitializerUtils.Destroy(projectileObject, false); return false; }

        // Direction, position and speed are set after StartProjectile, and the network spawn comes
        // last, once the projectile is placed.
        projectile.StartProjectile(_projectileConfig, this);

        projectile.transform.forward = shootPosition.forward;
        projectile.transform.position = shootPosition.position;
        projectile.SetSpeedForward(_projectileConfig.Speed);
        FreeBladesNetworkPlayer.SpawnGameObject(projectileObject);
        return true;
    }
    
    #endregion

    public void StartShootAnimation(string animationName, float CrossfadeDuration, float normalizedTime)
    {
        StartLayerAnimation(ANIMATION_SHOOT_LAYER, animationName, CrossfadeDuration, normalizedTime);
    }
    public void StartShootAnimation(int animationNameHash, float CrossfadeDuration, float normalizedTime)
    {
        StartLayerAnimation(ANIMATION_SHOOT_LAYER, animationNameHash, CrossfadeDuration, normalizedTime);
    }
    public override bool StartActiveAttackAnimation()
    {
        // The walk flag is cleared and the weapon shown before the name check, so an empty
        // animation name still has those effects but returns false.
        WillBeWalkAnimation = false;
        if (!AttacksKonfig.Attacks[ActiveAttackId].WieldOff)
        {
            ShowWeaponImmediately();
        }
        if (string.IsNullOrEmpty(AttacksKonfig.Attacks[ActiveAttackId].AnimationName))
        {
            return false;
        }
        // The attack's own crossfade is used, and the animation plays on the shoot layer from its
        // start.
        StartShootAnimation(AttacksKonfig.Attacks[ActiveAttackId].AnimationName, AttacksKonfig.Attacks[ActiveAttackId].AnimationCrossfade, 0f);
        return true;
    }

    public override void StartAttackWalkAnimation(float CrossfadeDuration = 0f, float normalizedTime = 0f)
    {
        // The aim animation is requested only when the aiming flag is set and the controller can
        // move the enemy.
        if (CanAim() && IsAimingAvailable())
        {
            StartShootAimAnimation(CrossfadeDuration, normalizedTime);
        }
    }

    private void StartShootAimAnimation(float CrossfadeDuration = 0f, float normalizedTime = 0f)
    {
    }
    public bool CanAim()
    {
        return aiming;
    }
    public bool CanTrackAiming()
    {
        return IsLocomotionStateWalk();
    }
    public  void StartAiming(float aimingAngleSpeed)
    {
        // The Idle→Aim crossfade is requested only on a switch from not aiming to aiming, and only
        // when no attack is running. The given speed overwrites the inspector value.
        if (!aiming && !IsAttackActive())
        {
            StartShootAimAnimation(IdleToAimCrossfade, 0);
        }
        aiming = true;
        // Clearing this flag puts SynchronizeSetAimingTarget into target-tracking mode;
        // StartAngleAiming sets it to aim along a fixed angle instead.
        aimingAngleActive = false;
        this.aimingAngleSpeed = aimingAngleSpeed;
    }
    public  void StartAngleAiming(float aimingAngle, float aimingAngleSpeed)
    {
        if (!aiming && !IsAttackActive())
        {
            StartShootAimAnimation(IdleToAimCrossfade, 0);
        }
        aiming = true;
        aimingAngleActive = true;
        this.aimingAngle = aimingAngle;
        this.aimingAngleSpeed = aimingAngleSpeed;
    }
    public  void StopAiming()
    {
        aiming = false;
        aimingAngleActive = false;
    }
    public bool IsAimingAvailable()
    {
        return CanBeMovedByController();
    }
    public void SetAimingTarget(ITargetable target)
    {
        // On a networked character only the server acts: it updates locally and, when the network
        // component is a NetworkGameEnemyTengu, sends the target's GameObject or null. Clients do
        // nothing here, and offline the update is applied directly.
        if (IsNetworkGameCharacter())
        {
            if (networkGameCharacter.isServer)
            {
                SynchronizeSetAimingTarget(target);
                NetworkGameEnemyTengu netTengu = networkGameCharacter as NetworkGameEnemyTengu;
                if (netTengu != null)
                {
                    netTengu.NetworkSetAimingTarget(target == null ? null : target.gameObject);
                }
            }
        }
        else
        {
            SynchronizeSetAimingTarget(target);
        }
    }
    public void SynchronizeSetAimingTarget(ITargetable target)
    {
        // In angle mode the offset is a unit vector. For 30° facing right, z ≈ 0.866 and y = 0.5;
        // facing left, z becomes -0.866. If the enemy is not aiming or not in walk locomotion, the
        // previous offset is kept.
        if (aimingAngleActive)
        {
            if (IsAimingAvailable())
            {
                if (CanAim() && CanTrackAiming())
                {
                    aimingTargetPosition.z = Mathf.Cos(aimingAngle * Mathf.Deg2Rad);
                    aimingTargetPosition.y = Mathf.Sin(aimingAngle * Mathf.Deg2Rad);
                    aimingTargetPosition.x = 0;
                    if (IsFacingLeft())
                    {
                        aimingTargetPosition.z = -aimingTargetPosition.z;
                    }
                }
            }
            else
            {
                // Losing aiming availability clears the offset and stops aiming, in both modes.
                aimingTargetPosition = Vector3.zero;
                StopAiming();
            }
        }
        else
        {
            // In target mode a null target also stops aiming.
            if (target != null && IsAimingAvailable())
            {
                if (CanAim() && CanTrackAiming())
                {
                    // The offset goes from the character to the target's centre, raised by half
                    // the collider height. Target centre (0,1,5), self (0,0,0) and height 2 give
                    // (0,2,5).
                    aimingTargetPosition = target.GetCenterPosition() - GetPosition();
                    aimingTargetPosition.y += target.GetCharacterColliderHeight() * 0.5f;
                    aimingTargetPosition.x = 0;
                }
            }
            else
            {
                aimingTargetPosition = Vector3.zero;
                StopAiming();
            }
        }
    }
    #region Crossbow

    public  void StartSetCrossbowRayValue(float parameterValue, float timerMax, MassBlendType blend)
    {
        // Any earlier blend is stopped first, so only one coroutine writes the ray value at a
        // time.
        StopSetCrossbowRayValue();
        setCrossbowRayValueCoroutine = SetCrossbowRayValueCoroutine(parameterValue, timerMax, blend);
        StartCoroutine(setCrossbowRayValueCoroutine);
    }
    private  void StopSetCrossbowRayValue()
    {
        if (setCrossbowRayValueCoroutine != null)
        {
            StopCoroutine(setCrossbowRayValueCoroutine);
            setCrossbowRayValueCoroutine = null;
        }
    }
    private  IEnumerator SetCrossbowRayValueCoroutine(float parameterValue, float timerMax, MassBlendType blend)
    {
        float timer = 0f;
        // A zero or negative duration applies the value at once, with no frame wait.
        if (timerMax > 0)
        {
            // The start value is read once, and the blend always runs from it toward
            // parameterValue.
            float startValue = GetCrossbowRayValue();
            while (timer < timerMax)
            {
                yield return null;
                //if the character still trying to aim
                if (CanAim())
                {
                    // Time only counts while aiming, so the fade pauses otherwise. With timerMax
                    // 0.5, after 0.25 s of aiming the progress passed to Blend is 0.5. The loop
                    // yields before its first write, so the first change shows a frame later.
                    timer += Time.deltaTime;
                    SetCrossbowRayValue(startValue.Blend(parameterValue, timer / timerMax, blend));
                }
            }
        }
        else
        {
            SetCrossbowRayValue(parameterValue);
        }
    }

    public void SetCrossbowRayValue(float value)
    {
        LightRayUvOffsetMax = value;
        if (MPB == null) { MPB = new MaterialPropertyBlock(); }
        // The minimum offset is always reset to 0, and only the maximum carries the value.
        MPB.SetFloat(LightRayUvOffsetMinId, 0);
        MPB.SetFloat(LightRayUvOffsetMaxId, value);

        crossbowRayRenderer.SetPropertyBlock(MPB);

    }
    public float GetCrossbowRayValue()
    {
        return LightRayUvOffsetMax;
    }
    #endregion
    public override void SetDamageForce(WeaponHitbox LastDamageHitbox, float _damage)
    {
        KnockdownLaunch = LastDamageHitbox.Knockdown_Launch;
        KnockdownTwirl = LastDamageHitbox.Knockdown_Twirl;
        KnockdownStayTime = LastDamageHitbox.KnockdownStayTime;
        // A hit that leaves HP at or below zero, or lands when HP is already there, zeroes stamina
        // and forces a twirl. This sends the push through the knockdown branch below.
        if (HP <= 0 || HP - _damage <= 0)
        {
            if (Stamina > 0)
            {
                SetStamina(0);
            }
            KnockdownTwirl = true;
        }
        ForceMax = LastDamageHitbox.Push_MaxSpeed;

        // An ignored push zeroes ForceMax and returns before buffs are applied or any force is
        // set.
        if (GetIgnoreAttackPush(LastDamageHitbox))
        {
            ForceMax = 0f;
            return;
        }
        // The buff component modifies a base of 1, and the result scales ForceMax and every push
        // below. A push of 4 with a multiplier of 1.5 gives 6.
        float pushMultiplier = buffComponent.ModifyFloatParameter(BuffElement.PARAMETER_FLOAT_ATTACK_PUSH_MULTIPLIER, 1f, this, this);
        ForceMax *= pushMultiplier;
        var buffArray = LastDamageHitbox.BuffArray;
        if (buffArray != null)
        {
            buffArray.ApplyBuffs(95, buffComponent, LastDamageHitbox.Owner);
        }
        // With zero stamina the knockdown push values are used; in the air, co-op knockdowns take
        // their own upward push.
        if (Stamina <= 0)
        {
            if (locomotionState.Air())
            {
                SetForce(LastDamageHitbox.PushAir_Knockdown * pushMultiplier);
                if (IsCoopKnockdown(LastDamageHitbox))
                {
                    SetForceUp(LastDamageHitbox.PushUpAir_Knockdown_Coop * pushMultiplier);
                }
                else
                {
                    SetForceUp(LastDamageHitbox.PushUpAir_Knockdown * pushMultiplier);
                }
            }
            else
            {
                SetForce(LastDamageHitbox.Push_Knockdown * pushMultiplier);
                SetForceUp(LastDamageHitbox.PushUp_Knockdown * pushMultiplier);
            }
        }
        else
        {
            if (locomotionState.Air())
            {
                SetForce(LastDamageHitbox.PushAir * pushMultiplier);
                SetForceUp(LastDamageHitbox.PushUpAir * pushMultiplier);
            }
            else
            {
                SetForce(LastDamageHitbox.Push * pushMultiplier);
                SetForceUp(LastDamageHitbox.PushUp * pushMultiplier);
            }
        }
    }   
    
    public override void OnChildSerializeAll(NetworkWriter writer)
    {
        base.OnChildSerializeAll(writer);
        // The write order must match the reads in OnChildDeserializeAll. The fly height is written
        // as 0 when there is no flyer AI controller, so the stream always has the same fields.
        writer.WriteBoolean(aiming);
        writer.WriteBoolean(aimingAngleActive);
        writer.WriteSingle(aimingAngle);
        writer.WriteSingle(aimingAngleSpeed);
        GameEnemyFlyerAiController aiController = GetComponent<GameEnemyFlyerAiController>();
        if (aiController != null)
        {
            writer.WriteSingle(aiController.flyHeight);
        }
        else
        {
            writer.WriteSingle(0f);
        }
    }

    public override void OnChildDeserializeAll(NetworkReader reader)
    {
        base.OnChildDeserializeAll(reader);
        bool newIsAimingValue = reader.ReadBoolean();
        // A switch from not aiming to aiming sets the flag and starts the aim animation unless an
        // attack is running; the angle fields are then overwritten from the stream.
        if (newIsAimingValue && !aiming)
        {
            aiming = true;

            if (!IsAttackActive())
            {
                StartShootAimAnimation(IdleToAimCrossfade, 0);
            }
        }

        aimingAngleActive = reader.ReadBoolean();
        aimingAngle = reader.ReadSingle();
        aimingAngleSpeed = reader.ReadSingle();
        // The fly height is always read to keep the stream aligned, even when there is no
        // controller to receive it.
        float flyHeight = reader.ReadSingle();
        GameEnemyFlyerAiController aiController = GetComponent<GameEnemyFlyerAiController>();
        if (aiController != null)
        {
            aiController.SetFlyHeight(flyHeight);
        }
    }
    }
}

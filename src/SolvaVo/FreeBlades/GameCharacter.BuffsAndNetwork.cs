/*
 * Resolves combat modifiers for a character by combining its buff component with the buff arrays
 * of its currently active attack and hit. It uses the results for stagger, push, stopframe,
 * interrupt and knockdown decisions. The stagger, push, stopframe and interrupt queries share one
 * pattern: a disable flag from the character's own buffs blocks the ignore flag from both the buff
 * component and the active hit. It also forwards buff and hit effects to the character FX manager,
 * starts provocation and heavy attacks with their event hooks, and relays dialogue calls to a face
 * animation that is looked up lazily. The networking part tracks server and client flags set by
 * the child callbacks, records hits to send, replays received ones, and writes and reads a full
 * snapshot whose field order must match on both sides.
 */
using System;
using FX;
using Mirror;
using UnityEngine;
using SolvaVo.Networking;

/// <summary>
/// Class representing the basic FreeBladesGame gameplay character.
/// </summary>
namespace SolvaVo.FreeBlades
{
    public partial class GameCharacter : MonoBehaviour, ITargetable, IWeaponHitboxOwner, IWeaponHitTarget, IFactionMember, IBuffTarget, INetworkChildBehaviour, IInitializer, IHudOffset, IInitializedFaction, IHpOwnerListener, IHPOwnerScore, IHpOwner, ExternalActionUser, ITalkTarget, ICollectableSpawner
    {
        #region Buffs
        // DAMAGE RELATED
        public float GetStagger(WeaponHitbox LastDamageHitbox)
        {
            // Returns the hitbox's stagger unless this character ignores it. The disable flag is
            // read only from the character's own buff component, starting from false. When that
            // flag is set, neither own buffs nor the active hit can turn ignore on, so full
            // stagger is returned. Otherwise the buff component's answer becomes the input for the
            // active hit's buff array, which can keep or override it. With no buff component, only
            // the hit-level value decides.
            float stagger = LastDamageHitbox.Stagger;
            bool ignoreStagger = false;
            bool disableIgnoreStagger = false;
            BuffComponent buffComp = buffComponent;
            if (buffComp != null) {
                disableIgnoreStagger = buffComp.ModifyBoolParameter(BuffElement.PARAMETER_BOOL_DISABLE_IGNORE_ATTACK_STAGGER, false);
            }
            if (!disableIgnoreStagger) {
                if (buffComp != null) {
                    ignoreStagger = buffComp.ModifyBoolParameter(BuffElement.PARAMETER_BOOL_IGNORE_ATTACK_STAGGER, ignoreStagger);
                }
                ignoreStagger = GetAttackHitBuffBoolParameter(BuffElement.PARAMETER_BOOL_IGNORE_ATTACK_STAGGER, ignoreStagger);
            }
            if (ignoreStagger) {
                return 0f;
            }
            return stagger;
        }

        public bool IsAttackActiveHit ()
        {
            // True while the hit index is still inside the active attack's hit list. For an attack
            // with 3 hits, ids 0 to 2 give true and id 3 gives false.
            return ActiveHitId < AttacksKonfig.Attacks[ActiveAttackId].Hits.Length;
        }

        public bool GetAttackBuffBoolParameter(int parameterId, bool parameter)
        {
            // Applies only the attack-level buff array. Outside an active attack state the input
            // comes back unchanged, so callers can chain it after other sources.
            if (IsAttackStateActive()) {
                return AttacksKonfig.Attacks[ActiveAttackId].BuffArray.ModifyBoolParameter(parameterId, parameter);
            }
            return parameter;
        }

        public bool GetAttackHitBuffBoolParameter(int parameterId, bool parameter)
        {
            // Uses the buff array of the current hit of the active attack. The hit index is
            // clamped to the last hit, so after the final hit has passed its buffs keep applying:
            // with 3 hits and ActiveHitId 5, the array of hit 2 is used. An attack with no hits,
            // or no active attack state, returns the input unchanged.
            if (IsAttackStateActive()) {
                int hitCount = AttacksKonfig.Attacks[ActiveAttackId].Hits.Length;
                if (hitCount > 0) {
                    int ActiveHit = ActiveHitId;
                    if (ActiveHit >= hitCount) {
                        ActiveHit = hitCount - 1;
                    }
                    return AttacksKonfig.Attacks[ActiveAttackId].Hits[ActiveHit].BuffArray.ModifyBoolParameter(parameterId, parameter);
                }
            }
            return parameter;
        }

        public bool GetAttackAndAttackHitBuffBoolParameter(int parameterId, bool parameter)
        {
            // Chains attack-level then hit-level buffs: the attack's result becomes the input for
            // the current hit, with the same clamp to the last hit. If the attack has no hits, the
            // attack-level result is returned.
            if (IsAttackStateActive()) {
                parameter = AttacksKonfig.Attacks[ActiveAttackId].BuffArray.ModifyBoolParameter(parameterId, parameter);
                int hitCount = AttacksKonfig.Attacks[ActiveAttackId].Hits.Length;
                if (hitCount > 0) {
                    int ActiveHit = ActiveHitId;
                    if (ActiveHit >= hitCount) {
                        ActiveHit = hitCount - 1;
                    }
                    return AttacksKonfig.Attacks[ActiveAttackId].Hits[ActiveHit].BuffArray.ModifyBoolParameter(parameterId, parameter);
                }
            }
            return parameter;
        }

        public float GetAttackBuffFloatParameter(int parameterId, float parameter, IBuffTarget target)
        {
            // Float variant of the attack-level lookup. The target and this character, as owner,
            // are passed on to the buff array.
            if (IsAttackStateActive()) {
                return AttacksKonfig.Attacks[ActiveAttackId].BuffArray.ModifyFloatParameter(parameterId, parameter, target, this);
            }
            return parameter;
        }

        public float GetAttackHitBuffFloatParameter(int parameterId, float parameter, IBuffTarget target)
        {
            // Float variant of the hit-level lookup with the same clamp to the last hit; for
            // example, ActiveHitId 4 on a 2-hit attack reads hit 1.
            if (IsAttackStateActive()) {
                int hitCount = AttacksKonfig.Attacks[ActiveAttackId].Hits.Length;
                if (hitCount > 0) {
                    int ActiveHit = ActiveHitId;
                    if (ActiveHit >= hitCount) {
                        ActiveHit = hitCount - 1;
                    }
                    return AttacksKonfig.Attacks[ActiveAttackId].Hits[ActiveHit].BuffArray.ModifyFloatParameter(parameterId, parameter, target, this);
                }
            }
            return parameter;
        }

        public float GetAttackAndAttackHitBuffFloatParameter(int parameterId, float parameter, IBuffTarget target)
        {
            // Float variant of the chained lookup: the attack array modifies the value first, and
            // its output is what the current hit's array receives.
            if (IsAttackStateActive()) {
                parameter = AttacksKonfig.Attacks[ActiveAttackId].BuffArray.ModifyFloatParameter(parameterId, parameter, target, this);
                int hitCount = AttacksKonfig.Attacks[ActiveAttackId].Hits.Length;
                if (hitCount > 0) {
                    int ActiveHit = ActiveHitId;
                    if (ActiveHit >= hitCount) {
                        ActiveHit = hitCount - 1;
                    }
                    return AttacksKonfig.Attacks[ActiveAttackId].Hits[ActiveHit].BuffArray.ModifyFloatParameter(parameterId, parameter, target, this);
                }
            }
            return parameter;
        }

        public float GetBuffModifyFloatParameter(int parameterId, float parameter, IBuffTarget target, IBuffTarget owner)
        {
            // Full float modification for this character: its own buff component first, when
            // present, then the attack and hit arrays. Each stage takes the previous stage's
            // output, so attack modifiers act on the already buffed value. Only the buff component
            // stage receives the caller's owner; the attack stages always pass this character as
            // owner.
            BuffComponent buffComp = buffComponent;
            if (buffComp != null) {
                parameter = buffComp.ModifyFloatParameter(parameterId, parameter, target, owner);
            }
            parameter = GetAttackAndAttackHitBuffFloatParameter(parameterId, parameter, target);
            return parameter;
        }

        // FX
        public virtual CharacterFxManager GetCharacterFxManager()
        {
            // Every FX, sound and buff particle call in this file goes through this accessor. It
            // is virtual, so a subclass can return a different manager.
            return SkinCuter.CharacterFx;
        }

        public int AddBuffEffect(FXManager.BuffEffectConfig EffectData, SFXManager.BuffSoundConfig SoundData)
        {
            // Returns the id the FX manager assigns, which is the id that RemoveBuffEffect and
            // SetCountBuffFx take.
            return GetCharacterFxManager().AddBuffEffect(EffectData, SoundData);
        }

        public void RemoveBuffEffect(int ID, bool IsFinish = true)
        {
            GetCharacterFxManager().RemoveBuffEffect(ID, IsFinish);
        }

        public void SetCountBuffFx(int ID, int Value)
        {
            GetCharacterFxManager().SetCountBuffFx(ID, Value);
        }

        public void RemoveAllBuffEffects(FXManager.BuffEffectConfig EffectData)
        {
            // Removes every active effect matching the given config rather than one id, always
            // passing true for the finishing flag.
            GetCharacterFxManager().RemoveBuffEffectsOfType(EffectData, true);
        }

        public virtual void GetHitEffect_SlashFX(string key, ref int Priority, ref int Value)
        {
            // Priority and Value are passed by reference, so anything the FX manager writes into
            // them is visible to the caller. The four visual and four sound variants differ only
            // in which manager method they forward to.
            GetCharacterFxManager().GetHitEffect_SlashFX(key, ref Priority, ref Value);
        }

        public virtual void GetHitEffect_HitFX(string key, ref int Priority, ref int Value)
        {
            GetCharacterFxManager().GetHitEffect_HitFX(key, ref Priority, ref Value);
        }

        public virtual void GetHitEffect_GuardFX(string key, ref int Priority, ref int Value)
        {
            GetCharacterFxManager().GetHitEffect_GuardFX(key, ref Priority, ref Value);
        }

        public virtual void GetHitEffect_ParryFX(string key, ref int Priority, ref int Value)
        {
            GetCharacterFxManager().GetHitEffect_ParryFX(key, ref Priority, ref Value);
        }

        // sfx
        public virtual void GetHitEffect_SlashSFX(string key, ref int Priority, ref int Value)
        {
            GetCharacterFxManager().GetHitEffect_SlashSFX(key, ref Priority, ref Value);
        }

        public virtual void GetHitEffect_HitSFX(string key, ref int Priority, ref int Value)
        {
            GetCharacterFxManager().GetHitEffect_HitSFX(key, ref Priority, ref Value);
        }

        public virtual void GetHitEffect_GuardSFX(string key, ref int Priority, ref int Value)
        {
            GetCharacterFxManager().GetHitEffect_GuardSFX(key, ref Priority, ref Value);
        }

        public virtual void GetHitEffect_ParrySFX(string key, ref int Priority, ref int Value)
        {
            GetCharacterFxManager().GetHitEffect_ParrySFX(key, ref Priority, ref Value);
        }

        public void StartBuff(int buffId)
        {
            // Only buff id 57 has an effect here, the same cached buff id that ResetProvocation,
            // RemoveProvocation and GetProvocationTarget use. Starting it plays all buff
            // particles; any other id is ignored.
            if (buffId == 57) {
                StartProvocationFx();
            }
        }

        public void StopBuff(int buffId)
        {
            // Mirror of StartBuff: only id 57 stops the buff particles.
            if (buffId == 57) {
                StopProvocationFx();
            }
        }

        private void RemoveDynamicBuffs()
        {
            // Clears the provocation buff through RemoveProvocation, which is the only dynamic
            // buff removed here.
            RemoveProvocation();
        }
        #endregion Buffs

        #region Basic Input Method
        public bool GetIgnoreAttackPush(WeaponHitbox LastDamageHitbox)
        {
            // Same disable-then-ignore pattern as GetStagger, applied to attack push. A disable
            // flag from own buffs keeps the result false; otherwise own buffs and then the active
            // hit decide.
            bool ignorePush = false;
            bool disableIgnorePush = false;
            BuffComponent buffComp = buffComponent;
            if (buffComp != null) {
                disableIgnorePush = buffComp.ModifyBoolParameter(BuffElement.PARAMETER_BOOL_DISABLE_IGNORE_ATTACK_PUSH, false);
            }
            if (!disableIgnorePush) {
                if (buffComp != null) {
                    ignorePush = buffComp.ModifyBoolParameter(BuffElement.PARAMETER_BOOL_IGNORE_ATTACK_PUSH, ignorePush);
                }
                ignorePush = GetAttackHitBuffBoolParameter(BuffElement.PARAMETER_BOOL_IGNORE_ATTACK_PUSH, ignorePush);
            }
            return ignorePush;
        }

        public bool GetIgnoreAttackStopframe(WeaponHitbox LastDamageHitbox)
        {
            // Returns true when the stopframe should be ignored. A disable flag from own buffs
            // forces false.
            bool stopframe = false;
            bool disableIgnoreStopframe = false;
            BuffComponent buffComp = buffComponent;
            if (buffComp != null) {
                disableIgnoreStopframe = buffComp.ModifyBoolParameter(BuffElement.PARAMETER_BOOL_DISABLE_IGNORE_ATTACK_STOPFRAME, false);
            }
            if (!disableIgnoreStopframe) {
                if (buffComp != null) {
                    stopframe = buffComp.ModifyBoolParameter(BuffElement.PARAMETER_BOOL_IGNORE_ATTACK_STOPFRAME, stopframe);
                }
                stopframe = GetAttackHitBuffBoolParameter(BuffElement.PARAMETER_BOOL_IGNORE_ATTACK_STOPFRAME, stopframe);
            }
            return stopframe;
        }

        public bool GetIgnoreInterruptOnHit()
        {
            // Same pattern for hit interruption, with one extra rule: a character that is not
            // alive never ignores interruption, whatever its buffs or active hit say.
            bool ignoreinterrupt = false;
            bool disableIgnoreInterrupt = false;
            BuffComponent buffComp = buffComponent;
            if (buffComp != null) {
                disableIgnoreInterrupt = buffComp.ModifyBoolParameter(BuffElement.PARAMETER_BOOL_DISABLE_IGNORE_INTERRUPT_ON_HIT, false);
            }
            if (!disableIgnoreInterrupt) {
                if (buffComp != null) {
                    ignoreinterrupt = buffComp.ModifyBoolParameter(BuffElement.PARAMETER_BOOL_IGNORE_INTERRUPT_ON_HIT, ignoreinterrupt);
                }
                ignoreinterrupt = GetAttackHitBuffBoolParameter(BuffElement.PARAMETER_BOOL_IGNORE_INTERRUPT_ON_HIT, ignoreinterrupt);
            }
            if (!IsAlive()) {
                ignoreinterrupt = false;
            }
            return ignoreinterrupt;
        }

        public float GetKnockdownDamage(WeaponHitbox LastDamageHitbox, float stamina)
        {
            // Computes knockdown damage in two stages. First, the attacker's buff component and
            // the hitbox's own buff array modify the incoming stamina as a knockdown bonus, with
            // this character as target and the hitbox owner as owner. A result of 0 or less stops
            // here and returns 0.
            float modStamina = stamina;
            
            BuffComponent LastWeapon_BuffComp = LastDamageHitbox.Owner.buffComponent;
            if (LastWeapon_BuffComp != null) {
                modStamina = LastWeapon_BuffComp.ModifyFloatParameter(BuffElement.PARAMETER_FLOAT_KNOCKDOWN_BONUS, modStamina, this, LastDamageHitbox.Owner);
            }
            
            BuffElementArray HitBuffArray = LastDamageHitbox.BuffArray;
            if (HitBuffArray != null) {
                modStamina = HitBuffArray.ModifyFloatParameter(BuffElement.PARAMETER_FLOAT_KNOCKDOWN_BONUS, modStamina, this, LastDamageHitbox.Owner);
            }
            
            if (modStamina <= 0) {
                return 0;
            }
            
            bool ignoreBlockMods = false;
            BuffComponent buffComp_ = buffComponent;
            if (buffComp_ != null) {
                ignoreBlockMods = buffComp_.ModifyBoolParameter(BuffElement.PARAMETER_BOOL_DISABLE_KNOCKDOWN_RESISTANCE, false);
            }
            // Unless this character's buffs disable resistance, its own buff component and then
            // its active hit apply knockdown resistance. The disable flag starts false, so with no
            // buff component the hit-level resistance still applies. Anything at or below 0
            // afterwards returns 0; for example, 20 reduced to -5 gives 0.
            if (!ignoreBlockMods) {
                BuffComponent buffComp = buffComponent;
                if (buffComp != null) {
                    modStamina = buffComp.ModifyFloatParameter(BuffElement.PARAMETER_FLOAT_KNOCKDOWN_RESISTANCE, modStamina, this, LastDamageHitbox.Owner);
                }
                modStamina = GetAttackHitBuffFloatParameter(BuffElement.PARAMETER_FLOAT_KNOCKDOWN_RESISTANCE, modStamina, this);
            }
            if (modStamina <= 0) {
                return 0;
            }
            return modStamina;
        }

        /// <summary>
        /// Modifies the float parameter based on the given buff component, buff type, start value and target.
        /// </summary>
        public float ModifyFloatParameter(BuffComponent _buffComponent, int parameterType, float startValue, IBuffTarget target, IBuffTarget owner)
        {
            // The caller must pass a non-null buff component, since it is used directly. The
            // attack and hit arrays are then chained onto its result, as in
            // GetBuffModifyFloatParameter.
            startValue = _buffComponent.ModifyFloatParameter(parameterType, startValue, target, owner);
            startValue = GetAttackAndAttackHitBuffFloatParameter(parameterType, startValue, target);
            return startValue;
        }
        #endregion Basic Input Method

        #region Networking
        // The NetworkGameCharacter variable.
        public NetworkGameCharacter networkGameCharacter {
            // Runs InitializeComponents on first access, so reading this property early triggers
            // component setup instead of returning an unset field.
            get { if(!initializedComponents) InitializeComponents(); return networkGameCharacter_; }
        }

        // The interface to the NetworkObject.
        public NetworkObject GetNetworkObject()
        {
            // Same lazy setup as the networkGameCharacter property.
            if(!initializedComponents) InitializeComponents();
            return networkObject_;
        }

        public bool IsNetworkGameCharacter()
        {
            // Needs both a NetworkGameCharacter found during initialization and the online flag
            // set by SetNetworkOnline; either one alone gives false.
            return isNetworkGameCharacter_ && isNetworkOnline_;
        }
        public void SetNetworkOnline(bool _isNetworkOnline)
        {
            isNetworkOnline_ = _isNetworkOnline;
        }
        private void InitializeNetworkGameCharacter()
        {
            // Goes through the lazy property, which runs InitializeComponents if needed, and
            // records only whether a component was found.
            NetworkGameCharacter networkGameCharacter = this.networkGameCharacter;
            isNetworkGameCharacter_ = (networkGameCharacter != null);
        }
        #endregion Networking

        #region SynchronizePosition
        // The synchronisation conditions.
        public bool CanSynchronizePosition()
        {
            // Both position checks require the character to be controllable and a locomotion state
            // to exist; the state then decides.
            if(!CanBeControlled()) return false;
            return locomotionState != null && locomotionState.CanSynchronizePosition();
        }
        public virtual bool CanFixSynchronizePosition()
        {
            if(!CanBeControlled()) return false;
            return locomotionState != null && locomotionState.CanFixSynchronizePosition();
        }
        public virtual bool CanFixResetSynchronizePosition()
        {
            // Base characters never allow the reset fix; subclasses may override this.
            return false;
        }
        public virtual bool ShouldSendSynchronizePosition()
        {
            // Base characters always report true here; subclasses may override this.
            return true;
        }
        #endregion SynchronizePosition

        #region SynchronizeHit
        /// <summary>
        /// A testable method used in the GameCharacter context == on damaged client-side.
        /// </summary>
        public void StartRecordingHit(float _hitDirection)
        {
            // Starts a fresh hit record: Reset clears the previous data before the direction is
            // stored. This call must come before the hit processing that StopRecordingHit later
            // captures.
            recordHit.Reset();
            recordHit.UpdateHitDirection(_hitDirection);
        }
        /// <summary>
        /// A testable method used in the GameCharacter context == on damaged client-side.
        /// </summary>
        public void StopRecordingHit(IWeaponHitboxOwner Attacker)
        {
            // Fills the record from this character's current state, then sends it together with
            // the attacker. Without a preceding StartRecordingHit, whatever the record still holds
            // is sent.
            recordHit.SetHitData(this);
            recordHit.NetworkSendRecordHit(this, Attacker);
        }
        #endregion SynchronizeHit

        #region to cleaning
        public void SetPositionFromNetwork(Vector3 _position)
        {
            // Assigns the world position directly on the transform; no velocity or state is
            // changed here.
            transform.position = _position;
        }
        #endregion to cleaning

        #region Client from Network
        public void SynchronizeGameCharacterRecordHit(GameCharacter.RecordHit _recordHit)
        {
            // Replays a hit received from the network in a fixed order. First the hit direction
            // and knockback values are copied, then blood and hit sound play, then stagger, the
            // hit state at the recorded position, the stopframe, and finally an optional forced
            // stagger FSM state.
            SetHitDirection(_recordHit.hitDirection);
            Force = _recordHit.Force;
            ForceUp = _recordHit.ForceUp;
            ForceMax = _recordHit.ForceMax;
            ForcePositive = _recordHit.ForcePositive;
            KnockdownPositiveDir = _recordHit.KnockdownPositiveDir;
            KnockdownLaunch = _recordHit.KnockdownLaunch;
            KnockdownTwirl  = _recordHit.KnockdownTwirl;
            KnockdownStayTime = _recordHit.KnockdownStayTime;

            // A blood id of 0 is valid; only negative ids mean no blood. The hit sound instead
            // needs an id above 0, and it plays at the blood position even when no blood is shown.
            if (_recordHit.bloodId>=0) {
                PlayBloodParticle(_recordHit.bloodId, _recordHit.bloodGroup, _recordHit.bloodPosition, _recordHit.bloodRotation, _recordHit.bloodIsForward);
            }
            if (_recordHit.HitSFXid_hit>0)
            {
                SFXManager.PlaySfxAtPosition(SFXManager.SfxType.Hit, _recordHit.HitSFXid_hit, _recordHit.bloodPosition, 0f);
            }
            SetStagger(_recordHit.Stagger_Move);

            RecreateHitState(_recordHit.hitState, _recordHit.position);
            
            SetHitStopframe(_recordHit.stopframe, _recordHit.stopframeKnockdown, _recordHit.stopframeWait, _recordHit.stopframeWaitKnockdown, _recordHit.stopframeIgnorePhysics, _recordHit.stopframeSetMultiply);
            
            if(_recordHit.startFsmStagger)
                ForceStartFsmStateStaggerFromClient();
        }
        #endregion Client from Network

        #region Attack and Move FX in network
        public void SynchronizePlayAttackFx(int FxId, Vector3 FxPosition, Quaternion FxRotation, Vector3 FxScale)
        {
            PlayAttackFx(FxId, FxPosition, FxRotation, FxScale);
        }
        #endregion Attack and Move FX in network

        #region ITalkTarget members
        public SFX.SFXManagerSource GetTalkAudioSource()
        {
            // Registers the source as a voice source on every call when one exists. A null source
            // is returned as is.
            talkAudioSource?.RegisterSource(SFXManager.AudioTypes.Voice);
            return talkAudioSource;
        }

        public string GetName()
        {
            // Init runs before every read, so the text is prepared before it is returned.
            talkName.Init();
            return talkName.Text();
        }

        public Sprite GetSubtitleAvatar()
        {
            return GetUiDialogueAvatar();
        }
        #endregion ITalkTarget members

        #region ITalkeeTarget members

        GameCharacterFaceAnimation GameCharacterFaceAnimation
        {
            get {
                // Caches the face animation found on the FX manager's head skin. A failed lookup
                // leaves the field null, so the lookup is retried on the next access instead of
                // being remembered as missing.
                if (gameCharacterFaceAnimation == null) {
                    FX.CharacterFxManager characterFxManager = GetCharacterFxManager();
                    if (characterFxManager != null && characterFxManager.HeadSkin != null) {
                        gameCharacterFaceAnimation = characterFxManager.HeadSkin.GetComponent<GameCharacterFaceAnimation>();
                    }
                }
                return gameCharacterFaceAnimation;
            }
        }


        public void InitFaceAnimation()
        {
            GameCharacterFaceAnimation _face = GameCharacterFaceAnimation;
            if (_face != null) {
                // Links the face animation back to this character; a character without one is
                // skipped.
                _face.SetOwner(this);
            }
        }

        public void PlayTalk(SceneTalkManager.CurrentTalk currentTalk)
        {
            // Each face call below does nothing when no face animation exists.
            GameCharacterFaceAnimation _face = GameCharacterFaceAnimation;
            if (_face != null) {
                _face.PlayTalk(currentTalk);
            }
        }

        public void StartFaceEmotion(string emotionName)
        {
            GameCharacterFaceAnimation _face = GameCharacterFaceAnimation;
            if (_face != null) {
                _face.StartFaceEmotion(emotionName);
            }
        }

        public void SetFaceEmotionWeight(float weight)
        {
            GameCharacterFaceAnimation _face = GameCharacterFaceAnimation;
            if (_face != null) {
                _face.SetFaceEmotionWeight(weight);
            }
        }

        public void SetFaceVolume(float volume)
        {
            GameCharacterFaceAnimation _face = GameCharacterFaceAnimation;
            if (_face != null) {
                _face.SetFaceVolume(volume);
            }
        }

        public float GetFaceVolume()
        {
            // The volume getters return 0 when there is no face animation, which callers cannot
            // tell apart from a real volume of zero.
            GameCharacterFaceAnimation _face = GameCharacterFaceAnimation;
            if (_face != null) {
                return _face.GetFaceVolume();
            }
            return 0f;
        }

        public float GetFaceDefaultVolume()
        {
            GameCharacterFaceAnimation _face = GameCharacterFaceAnimation;
            if (_face != null) {
                return _face.GetFaceDefaultVolume();
            }
            return 0f;
        }

        public void DestroyTalkAudio()
        {
            // Delegates to SceneTalkManager.StopTalk for this character.
            SceneTalkManager.StopTalk(this);
        }

        public virtual bool CanTalkWithPriority(TalkPriority talkPriority)
        {
            // Base characters accept every talk priority.
            return true;
        }
        #endregion ITalkeeTarget members

        #region Provocation
        public bool IsProvoked()
        {
            // Reads boolean parameter 51 from the buff component, starting from false and passing
            // this character.
            return buffComponent.ModifyBoolParameter(this, 51, false);
        }

        public void ResetProvocation()
        {
            // Rebuilds the attack id tables from the configured attack names. The arrays are
            // reallocated only when missing or when the configured list changed length; otherwise
            // they are reused and overwritten. StartProvocation indexes these tables, so this must
            // run before it. It ends by removing cached buff 57.
            if ((provocationAttacksNumber == null) || (provocationAttacksNumber.Length != provocationAttacks.Length)) {
                provocationAttacksNumber = new int[provocationAttacks.Length];
            }
            for (int i = 0; i<provocationAttacks.Length; ++i)
            {
                provocationAttacksNumber[i] = AttacksKonfig.GetAttackId(provocationAttacks[i]);
            }
            if ((provocationNoWeaponAttacksNumber == null) || (provocationNoWeaponAttacksNumber.Length != provocationNoWeaponAttacks.Length)) {
                provocationNoWeaponAttacksNumber = new int[provocationNoWeaponAttacks.Length];
            }
            for (int i = 0; i<provocationNoWeaponAttacks.Length; ++i)
            {
                provocationNoWeaponAttacksNumber[i] = AttacksKonfig.GetAttackId(provocationNoWeaponAttacks[i]);
            }
            buffComponent.RemoveBuffCached(57);
        }

        public void RemoveProvocation()
        {
            buffComponent.RemoveBuffCached(57);
        }

        public ITargetable GetProvocationTarget()
        {
            // The first integer value of buff 57 is used as a party number to look up a player. No
            // buff means no target.
            BuffElement buff = buffComponent.GetBuffCached(57);
            if (buff != null) {
                return GamePlayer.GetGamePlayerWithPartyNumber(buff.i[0]);
            }
            return null;
        }

        #region Provocation implementation
        public bool CanStartProvocation()
        {
            // Provocation needs an allowed attack start, ground contact and an allowed guard
            // attack start.
            return CanStartAttack() && !Air() && CanStartAttackGuard();
        }

        public void StartProvocationFx()
        {
            GetCharacterFxManager().PlayAllBuffParticles();
        }

        public void StopProvocationFx()
        {
            GetCharacterFxManager().StopAllBuffParticles();
        }

        // ACTION METHODS
        private void ActionProvocation(int addedCount, int addedCountUnique)
        {
            // Uses a null-conditional invoke, so nothing happens when there are no subscribers.
            actionProvocation_?.Invoke(addedCount, addedCountUnique);
        }
        /// <summary>
        /// Register the events from the ActionProvocation.
        /// </summary>
        public void RegisterActionProvocation(Action<int, int> _event)
        {
            // Removing before adding keeps a delegate subscribed once even if it is registered
            // repeatedly. Every Register method below uses the same pattern.
            actionProvocation_ -= _event;
            actionProvocation_ += _event;
        }
        /// <summary>
        /// Unregister the events from the ActionProvocation.
        /// </summary>
        public void UnregisterActionProvocation(Action<int, int> _event)
        {
            actionProvocation_ -= _event;
        }

        public void ActionStartProvocation(int addedCount, int addedCountUnique)
        {
            // Public entry point that raises the provocation event with the given counts.
            ActionProvocation(addedCount, addedCountUnique);
        }

        public bool StartProvocation()
        {
            // Picks one provocation attack at random from the list that matches whether a weapon
            // is active. Both lists share the previous index. Enemies are provoked only when the
            // buffered attack actually starts: locally when offline, and through server-client
            // synchronization otherwise.
            if (!CanStartProvocation()) {
                return false;
            }
            if (WeaponActive()) {
                if (provocationAttacks.Length == 0) {
                    return false;
                }
                // Integer Random.Range excludes the upper bound, so the index stays inside the
                // list. With more than one option, the roll repeats until it differs from the
                // previous choice: with 3 attacks and previous 1, a roll of 1 is repeated until it
                // gives 0 or 2.
                int chosenRandAttack = UnityEngine.Random.Range(0, provocationAttacks.Length);
                if (provocationAttacks.Length > 1) {
                    while (chosenRandAttack == previousProvocationNumber)
                    {
                        chosenRandAttack = UnityEngine.Random.Range(0, provocationAttacks.Length);
                    }
                }
                previousProvocationNumber = chosenRandAttack;
                if (BeginBuferedAttack(provocationAttacksNumber[chosenRandAttack], 0f, false, false)) {
                    SynchronizationType synchronizationType = ((IsOffline() ? SynchronizationType.Local : SynchronizationType.ServerClientSunchronization));
                    FreeBladesNetworkPlayer.GameManagerProvokeEnemies(synchronizationType, this);
                    return true;
                }

            } else {
                if (provocationNoWeaponAttacks.Length == 0) {
                    return false;
                }
                int chosenRandAttack = UnityEngine.Random.Range(0, provocationNoWeaponAttacks.Length);
                if (provocationNoWeaponAttacks.Length > 1) {
                    while (chosenRandAttack == previousProvocationNumber)
                    {
                        chosenRandAttack = UnityEngine.Random.Range(0, provocationNoWeaponAttacks.Length);
                    }
                }
                previousProvocationNumber = chosenRandAttack;
                if (BeginBuferedAttack(provocationNoWeaponAttacksNumber[chosenRandAttack], 0f, false, false)) {
                    SynchronizationType synchronizationType = ((IsOffline() ? SynchronizationType.Local : SynchronizationType.ServerClientSunchronization));
                    FreeBladesNetworkPlayer.GameManagerProvokeEnemies(synchronizationType, this);
                    return true;
                }
            }
            return false;
        }
        #endregion Provocation implementation
        #endregion Provocation

        #region Start
        // starting of the heavy attack / ultimate
        public bool CanStartRage()
        {
            // Unlike provocation, rage also needs an ongoing fight.
            return CanStartAttack() && !Air() && GameManager.IsFighting();
        }

        public bool StartRage()
        {
            if (!CanStartRage()) {
                return false;
            }
            // Short-circuits, so locomotion is asked to start only when heavy attacks exist and it
            // reports that it can start one.
            return HasHeavyAttacks() && locomotionState.CanStartHeavyAttack() && locomotionState.StartHeavyAttack();
        }

        public bool IsHeavyAttackInput()
        {
            // Either an active heavy attack or an active parry finisher counts as heavy attack
            // input.
            return IsHeavyAttackActive() || IsParryFinisherActive();
        }

        /* ACTION METHODS */
        #region Action StartParryFinisher
        public void ActionStartParryFinisher()
        {
            // The parry finisher and heavy attack events are static and shared by all characters.
            // The character raising them is passed so subscribers can tell which one it was.
            actionStartParryFinisher_?.Invoke(this);
        }
        /// <summary>
        /// Register the events from the ActionStartParryFinisher.
        /// </summary>
        public static void RegisterActionStartParryFinisher(Action<GameCharacter> _event)
        {
            actionStartParryFinisher_ -= _event;
            actionStartParryFinisher_ += _event;
        }
        /// <summary>
        /// Unregister the events from the ActionStartParryFinisher.
        /// </summary>
        public static void UnregisterActionStartParryFinisher(Action<GameCharacter> _event)
        {
            actionStartParryFinisher_ -= _event;
        }
        #endregion Action StartParryFinisher

        #region Action StopParryFinisher
        public void ActionStopParryFinisher()
        {
            actionStopParryFinisher_?.Invoke(this);
        }
        public static void RegisterActionStopParryFinisher(Action<GameCharacter> _event)
        {
            actionStopParryFinisher_-= _event;
            actionStopParryFinisher_ += _event;
        }
        /// <summary>
        /// Unregister the events from the ActionStopParryFinisher.
        /// </summary>
        public static void UnregisterActionStopParryFinisher(Action<GameCharacter> _event)
        {
            actionStopParryFinisher_ -= _event;
        }
        #endregion Action StopParryFinisher

        #region From Network
        public void SynchronizeStartParryStandard(WeaponHitbox LastDamageHitbox)
        {
            // Called from the network; forwards the hitbox to the locomotion state, which must
            // exist.
            locomotionState.SynchronizeStartParryStandard(LastDamageHitbox);
        }
        public void SynchronizeStartParryFinisher(WeaponHitbox LastDamageHitbox)
        {
            locomotionState.SynchronizeStartParryFinisher(LastDamageHitbox);
        }
        #endregion From Network

        #region Action StartHeavyAttack
        public void ActionStartHeavyAttack()
        {
            if(actionStartHeavyAttack_ != null)
                actionStartHeavyAttack_(this);
        }
        public static void RegisterActionStartHeavyAttack(Action<GameCharacter> _event)
        {
            actionStartHeavyAttack_ -= _event;
            actionStartHeavyAttack_ += _event;
        }
        public static void UnregisterActionStartHeavyAttack(Action<GameCharacter> _event)
        {
            actionStartHeavyAttack_ -= _event;
        }
        #endregion Action StartHeavyAttack

        #region Action StopHeavyAttack
        public void ActionStopHeavyAttack()
        {
            if(actionStopHeavyAttack_ != null)
                actionStopHeavyAttack_(this);
        }
        public static void RegisterActionStopHeavyAttack(Action<GameCharacter> _event)
        {
            actionStopHeavyAttack_ -= _event;
            actionStopHeavyAttack_ += _event;
        }
        public static void UnregisterActionStopHeavyAttack(Action<GameCharacter> _event)
        {
            actionStopHeavyAttack_ -= _event;
        }
        #endregion Action StopHeavyAttack

        #region ActionFightEnd
        private void ActionFightEnd()
        {
            // Fight end and evade events belong to each instance, unlike the static parry finisher
            // and heavy attack events.
            if(actionFightEnd_ != null)
                actionFightEnd_();
        }
        /// <summary>
        /// Register the events from the ActionFightEnd.
        /// </summary>
        public void RegisterActionFightEnd(Action _event)
        {
            actionFightEnd_ -= _event;
            actionFightEnd_ += _event;
        }
        /// <summary>
        /// Unregister the events from the ActionFightEnd.
        /// </summary>
        public void UnregisterActionFightEnd(Action _event)
        {
            actionFightEnd_ -= _event;
        }
        #endregion ActionFightEnd

        #region ActionEvadeAttack
        public void ActionEvadeAttack()
        {
            if(actionEvadeAttack_ != null)
                actionEvadeAttack_(this);
        }
        public void RegisterActionEvadeAttack(Action<GameCharacter> _event)
        {
            actionEvadeAttack_ -= _event;
            actionEvadeAttack_ += _event;
        }
        public void UnregisterActionEvadeAttack(Action<GameCharacter> _event)
        {
            actionEvadeAttack_ -= _event;
        }
        #endregion ActionEvadeAttack
        #endregion

        #region Authority / AI / Enabled
        public virtual bool IsAiEnabled()
        {
            // AI counts as enabled only when an FSM exists and is enabled.
            return FSM != null && FSM.enabled;
        }
        #endregion Authority / AI / Enabled

        #region Score and Priority and Difficulty
        public int ScorePerHealth()
        {
            // Multiplies the base score by a multiplier that starts at 1 and is modified by buffs,
            // then truncates toward zero: 10 times 1.25 gives 12.5, returned as 12.
            return (int)(scorePerHealth * buffComponent.ModifyFloatParameter(BuffElement.PARAMETER_FLOAT_SCORE_PER_HEALTH_MULTIPLIER, 1f, this, this));
        }

        public virtual int GetPriority()
        {
            return priority;
        }

        public bool IgnorePriority()
        {
            // True when buffs set the ignore-priority flag; the default is false.
            return buffComponent.ModifyBoolParameter(BuffElement.PARAMETER_BOOL_IGNORE_PRIORITY, false);
        }

        public virtual bool IsInArea(Vector3 _position, Vector3 area)
        {
            // Axis-aligned box test around the ground position, with area holding the half size on
            // each axis and the edges inclusive. With area (1,2,1), a point 3 units above fails on
            // y, while a point 2 units above passes.
            Vector3 position = GetGroundPosition();

            if(Mathf.Abs(position.x - _position.x) > area.x)
                return false;
            if(Mathf.Abs(position.y - _position.y) > area.y)
                return false;
            if(Mathf.Abs(position.z - _position.z) > area.z)
                return false;

            return true;
        }
        #endregion Score and Priority and Difficulty

        #region HudOffset
        public Vector3 GetHudOffset(int offsetId)
        {
            // A missing table or an out-of-range id gives Vector3.zero instead of an exception.
            // Otherwise the offset is added to the pivot's world position, or to the character
            // position when no pivot is set.
            if(hudOffsets == null || offsetId < 0 || offsetId >= hudOffsets.Length)
                return Vector3.zero;
            
            if (hudOffsets[offsetId].offsetPivot == null)
                return GetPosition() + hudOffsets[offsetId].offset;
            else
                return hudOffsets[offsetId].offsetPivot.position + hudOffsets[offsetId].offset;
        }
        
        #endregion Hud Offset
        

        #region GameObject at Start
        private void ResetGameObjectsOnStart()
        {
            // Enables first and disables second, so an object listed in both ends up inactive.
            for(int i = 0, l = enableOnReset.Length; i < l; ++i)
            {
                MassUtils.SetActive(enableOnReset[i], true);
            }
            for(int i = 0, l = disableOnReset.Length; i < l; ++i)
            {
                MassUtils.SetActive(disableOnReset[i], false);
            }
        }
        #endregion GameObject at Start


        #region ICollectableSpawner
        public bool IsEnemyCounted()
        {
            // Counts only active, living members of the enemy faction.
            return (Faction() == PlayerMood.Enemy) && IsActive() && IsAlive();
        }

        public bool IsCollectableProvoked()
        {
            return IsProvoked();
        }

        public Vector3 GetCollectableSpawnPosition()
        {
            // The spawn point is the character position shifted by its collider center.
            return GetPosition() + GetCharacterColliderCenter();
        }
        #endregion ICollectableSpawner

        public bool IsOffline()
        {
            // Offline means neither the server nor the client start callback has run, or a destroy
            // callback has cleared both.
            return !netServer && !netClient;
        }


        #region IMirrorNetworkChild
        // Called on the server when destroyed
        public void OnChildNetworkDestroy()
        {
            // Clears both flags, so IsOffline returns true afterwards.
            netServer = false;
            netClient = false;
        }
        // Called on the server when spawned
        public void OnChildStartServer()
        {
            // Sets only the server flag; the client flag is set by its own callback.
            netServer = true;
        }
        // Called on the client when spawned
        public void OnChildStartClient()
        {
            netClient = true;
        }
        public void OnChildStartLocalPlayer()
        {
        }

        // Called only on the client with local authority
        public void OnChildStartAuthority()
        {
        }
        // Called only on the client with local authority, when authority is lost.
        public void OnChildStopAuthority()
        {
        }
        // CustomType of handling custom network authority
        public virtual bool IsChildDirty()
        {
            // Base characters never report dirty state.
            return false;
        }
        public virtual void ClearChildDirty()
        {
        }
        public virtual void SetChildDirty()
        {
        }
        #endregion IMirrorNetworkChild
		#region Synchronize GameCharacter
		// OnChildSerializeAll
        // OnChildDeserializeAll should contain the same variable as in OnSerializeAll.
		// OnChildSerializeDelta
        // OnChildDeserializeDelta should contain the same variable as in OnSerializeDelta.
        // OnChildSerializeAllCrossFadeAnimator
        // OnChildDeserializeAllCrossFadeAnimator should contain the same variable as in OnChildSerializeAllCrossFadeAnimator.
        public virtual void OnChildSerializeAll(NetworkWriter writer)
        {
            // Writes the full state in the fixed order that OnChildDeserializeAll reads back: a
            // parent-present flag and, when valid, the parent reference, then HP, stamina, guard
            // stamina, facing, control, active, ignore-take-hit, kinematic and gravity. A new
            // field must be added at the same position on both sides.
            Transform parentTransform = transform.parent;
            GameObject parentObject = null;
            bool writeSuccess = false;
            
            if(parentTransform != null)
            {
                parentObject = parentTransform.gameObject;
                if(NetworkChild.IsNetworkWriteValid(parentObject))
                {
                    writeSuccess = true;
                }
            }

            // The flag is written even when there is no parent, so the reader always knows whether
            // a parent reference follows.
            writer.WriteBoolean(writeSuccess);
            if(writeSuccess)
            {
                NetworkChild.NetworkWrite(writer, parentObject);
            }

            writer.WriteSingle(HP);
            writer.WriteSingle(Stamina);
            writer.WriteSingle(GuardStamina);
            
            writer.WriteBoolean(FacingLeft);
            
            writer.WriteBoolean(isControlEnabled);
            writer.WriteBoolean(active);
            writer.WriteBoolean(IgnoreTakeHit_);
            writer.WriteBoolean(RigBody.isKinematic);
            writer.WriteBoolean(RigBody.useGravity);
        }
        public virtual void OnChildDeserializeAll(NetworkReader reader)
        {
            // Initializes first so the setters below act on a ready character.
            if(!IsInitialized()) {
                Initialize();
            }
            
            // When no parent was written, the current parent is kept. A changed parent is applied
            // while keeping the world position.
            if(reader.ReadBoolean())
            {
                Transform newParent = NetworkChild.NetworkReadTransform(reader);
                if(transform.parent != newParent)
                {
                    transform.SetParent(newParent, true);
                }
            }
            SetHp(reader.ReadSingle(), HpChangeTypes.Reset);
            SetStamina(reader.ReadSingle());
            SetGuardStamina(reader.ReadSingle());
            // Facing is set with the start-facing methods, and the rotation is then forced to its
            // end.
            if(reader.ReadBoolean())
            {
                StartFacingLeft(0);
            }
            else
            {
                StartFacingRight(0);
            }
            ForceRotationEnd();
            // Control is enabled when the sender had it enabled or the character is inactive. It
            // is disabled only for an active character without control: active with control false
            // disables, and inactive always enables. An inactive character also has IgnoreTakeHit_
            // cleared after it was read.
            bool controlEnabled = reader.ReadBoolean();
            bool isActive = reader.ReadBoolean();
            IgnoreTakeHit_ = reader.ReadBoolean();
            if(controlEnabled || !isActive)
            {
                EnableControl(false);
            }
            else
            {
                DisableControl();
            }
            if(!isActive)
                IgnoreTakeHit_ = false;
            
            // The rigidbody flags are read last, matching the write order.
            RigBody.isKinematic = reader.ReadBoolean();
            RigBody.useGravity = reader.ReadBoolean();
        }
        public void OnChildSerializeDelta(NetworkWriter writer)
        {
            
        }
        public void OnChildDeserializeDelta(NetworkReader reader)
        {
            
        }
        // Synchronising the CrossFadeAnimator.
        public void OnChildSerializeAllCrossFadeAnimator(NetworkWriter writer)
        {
            // Animator state is serialized separately from OnChildSerializeAll, so both sides must
            // call this pair together.
            CrossFadeAnimator.OnChildSerializeAll(writer);
        }
        public void OnChildDeserializeAllCrossFadeAnimator(NetworkReader reader)
        {
            CrossFadeAnimator.OnChildDeserializeAll(reader);
        }
        #endregion Synchronize GameCharacter
    }
}

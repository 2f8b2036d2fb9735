/*
 * Models one destructible leg of the final terraformer boss as a damageable, HUD-targetable part
 * with its own health pool. ResetPart must run before the leg is used: it binds the owner, adds
 * the leg to the HUD, refills HP and resolves the animator hashes that the hit methods rely on.
 * AddDamage computes buffed damage and hands it to FreeBladesNetworkPlayer for local or server
 * synchronization. SynchronizeAddDamage lowers HP, plays a hit animation and blood, and tells the
 * owner once the leg is destroyed. Each health change made here goes through ActionSetHealth,
 * which swaps the leg material for the remaining HP fraction before listeners hear of it, and only
 * HP is written for Mirror.
 */
using Mirror;
using System;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class GameEnemyFinalTerraformerLeg : GameCharacterPart<GameEnemyFinalTerraformer>, IHudOffset, IHpOwnerListener, IHPOwnerScore, IHudTargetable
    {

        [Tooltip("Offsety dla Huda do podpinania np. dynamic hud elements")]
        public GameCharacter.HudOffset[] hudOffsets = new GameCharacter.HudOffset[1];

        [SerializeField]
        [Tooltip("Warstwa animacji hita nóg")]
        protected string hitLayer;
        [SerializeField]
        [Tooltip("Animacje hita nóg")]
        protected string[] hit;
        /// <summary>
        /// Filled from the hit names by InitAnimationParametersHash; it stays null until ResetPart
        /// runs, so StartHitAnimation needs a reset first.
        /// </summary>
        protected int[] hitHash;
        /// <summary>
        /// A negative value makes StartAnimationHitLayer do nothing, so -1 keeps hit-layer
        /// animations off until the owner returns a valid layer hash.
        /// </summary>
        protected int hitLayerHash = -1;

        /// <summary>
        /// Order matters: SetOwner must come first because InitAnimationParametersHash asks the
        /// owner for the layer hash, and ResetHealth triggers UpdateDestruction and the health
        /// listeners.
        /// </summary>
        public void ResetPart(GameEnemyFinalTerraformer Owner)
        {
            SetOwner(Owner);
            EnableHud();
            ResetHealth();
            InitAnimationParametersHash();
        }

        [SerializeField]
        [Tooltip("Parametr w animatorze dla destroy leg")]
        protected string legDestroyParameter;
        protected int legDestroyParameterHash;

        public int GetLegDestroyParameterHash()
        {
            return legDestroyParameterHash;
        }

        #region BloodFx
        [SerializeField]
        protected int BloodGroup;
        [SerializeField]
        protected int BloodGroupDestroyed;
        [SerializeField]
        protected Transform BloodPivot;
        #endregion BloodFx

        [SerializeField]
        [Tooltip("Animacja w animatorze dla destroy leg")]
        protected string legDestroyAnimation;
        protected int legDestroyAnimationHash;

        public int GetLegDestroyAnimationHash()
        {
            return legDestroyAnimationHash;
        }

        /// <summary>
        /// Turns every configured name into a hash once per reset, so hit handling never hashes
        /// strings per hit; one hash is stored per entry of hit, in the same order.
        /// </summary>
        void InitAnimationParametersHash()
        {
            hitHash = new int[hit.Length];
            for (int i = 0; i < hitHash.Length; i++)
            {
                hitHash[i] = MassUtils.GetAnimatorAnimationNameHash(hit[i]);
            }
            legDestroyParameterHash = MassUtils.GetAnimatorParameterHash(legDestroyParameter);
            legDestroyAnimationHash = MassUtils.GetAnimatorAnimationNameHash(legDestroyAnimation);

            hitLayerHash = Owner.GetAnimatorLayerHash(hitLayer);
        }

        public void StartAnimationHitLayer(int animationNameHash, float CrossfadeDuration, float normalizedTime)
        {
            if (hitLayerHash < 0)
            {
                return;
            }
            Owner.StartLayerAnimation(hitLayerHash, animationNameHash, CrossfadeDuration, normalizedTime);
        }

        public virtual void StartHitEmptyAnimation(float CrossfadeDuration = 0, float normalizedTime = 0)
        {
            StartAnimationHitLayer(GameCharacter.ANIMATION_HIT_EMPTY_HASH, CrossfadeDuration, normalizedTime);
        }

        public virtual void StartHitAnimation()
        {
            if (hitHash.Length == 0)
            {
                return;
            }
            // The integer overload of Random.Range excludes its upper bound, so with three hit
            // animations the index is 0, 1 or 2.
            int animationHash = hitHash[UnityEngine.Random.Range(0, hitHash.Length)];
            StartAnimationHitLayer(animationHash, 0, 0);
        }


        [SerializeField]
        protected SkinnedMeshRenderer rend;
        [SerializeField]
        protected int materialId;
        [SerializeField]
        protected MaterialPerHp[] MaterialsPerHp;
        /// <summary>
        /// Index into MaterialsPerHp of the material last applied; starting at 0 means entry 0 is
        /// treated as already on the renderer and is not reassigned.
        /// </summary>
        int currentDestructionState = 0;

        [System.Serializable]
        public struct MaterialPerHp
        {
            [Range(0, 1)]
            public float HP;
            public Material sharedMaterial;
        }

        /// <summary>
        /// Picks the first entry whose threshold is at or below the HP fraction, so entries are
        /// meant to be ordered from high to low thresholds. Example: thresholds 1.0, 0.5, 0.0 with
        /// 30 of 100 HP give 0.3, entries 0 and 1 fail and entry 2 is applied. If no entry matches,
        /// the material stays as it is.
        /// </summary>
        public virtual void UpdateDestruction()
        {
            float normHp = HP / MaxHP;
            for (int i = 0; i < MaterialsPerHp.Length; i++)
            {
                if (MaterialsPerHp[i].HP <= normHp)
                {
                    if (i != currentDestructionState)
                    {
                        // Renderer.sharedMaterials hands back a copy of the array, so the slot is
                        // edited on the copy and the whole array is assigned back.
                        Material[] materials = rend.sharedMaterials;
                        materials[materialId] = MaterialsPerHp[i].sharedMaterial;
                        rend.sharedMaterials = materials;
                        currentDestructionState = i;
                    }
                    // Stopping at the first match keeps lower thresholds further down the list
                    // from overriding it.
                    break;
                }
            }
        }

        /// <summary>
        /// Starts from 1 and lets buffs adjust it; the leg only counts as damageable while the
        /// result stays above zero.
        /// </summary>
        bool IsDamageAvailable()
        {
            float damageModifier = buffComponent.ModifyFloatParameter(this, BuffParameter.Damage, 1, this);
            return (damageModifier > 0);
        }

        public override bool IsActive()
        {
            if ((Owner == null) || (!Owner.IsActive()) || (!IsDamageAvailable()))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// The leg counts as dead as soon as its boss is dead, whatever HP it has left.
        /// </summary>
        public override bool IsAlive()
        {
            if ((!Owner.IsAlive()) || (HP <= 0))
            {
                return false;
            }
            return true;
        }

        #region HUD
        /// <summary>
        /// An id outside hudOffsets gives Vector3.zero; without a pivot, the offset is added to the
        /// leg's own position.
        /// </summary>
        public Vector3 GetHudOffset(int offsetId)
        {
            if ((hudOffsets == null) || (offsetId < 0) || (offsetId >= hudOffsets.Length))
            {
                return Vector3.zero;
            }
            if (hudOffsets[offsetId].offsetPivot == null)
            {
                return transform.position + hudOffsets[offsetId].offset;
            }
            return hudOffsets[offsetId].offsetPivot.position + hudOffsets[offsetId].offset;
        }

        [System.Serializable]
        public class DynamicHudConfig
        {
            public GameObject prefabGameObject;
            public int layer;
            public int priority;
            public int offsetId;
            public Vector3 offsetPosition;
        }
        [SerializeField]
        [Tooltip("Config dynamicznego huda dla shielda")]
        protected DynamicHudConfig dynamicHudConfig;
        #endregion HUD

        #region Health

        [Tooltip("Score Per Health - tyle score za maksymalną ilość życia")]
        public int scorePerHealth = 100;
        public float HP;
        public float MaxHP;
        /// <summary>
        /// Health listeners; each receives the new HP and the kind of change.
        /// </summary>
        System.Action<float, HpChangeTypes> actionSetHealth_;

        void ResetHealth()
        {
            HP = MaxHP;
            ActionSetHealth(HP, HpChangeTypes.Reset);
        }

        public float GetHp()
        {
            return HP;
        }
        public float GetMaxHp()
        {
            return MaxHP;
        }
        public bool CanShowHp()
        {
            return IsAlive() && IsActive();
        }
        /// <summary>
        /// Truncates toward zero: 100 points with a buff result of 1.5 gives 150, and with 0.999
        /// gives 99.
        /// </summary>
        public int ScorePerHealth()
        {
            return (int)((float)scorePerHealth * buffComponent.ModifyFloatParameter(BuffParameter.ScorePerHealth, 1, this, this));
        }

        /// <summary>
        /// The material is updated before listeners run, so they see the leg already in its new
        /// destruction stage.
        /// </summary>
        void ActionSetHealth(float health, HpChangeTypes HpChangeType = HpChangeTypes.Standard)
        {
            UpdateDestruction();
            actionSetHealth_?.Invoke(health, HpChangeType);
        }
        /// <summary>
        /// Removing before adding means registering the same delegate twice still leaves only one
        /// subscription.
        /// </summary>
        public void RegisterActionSetHealth(Action<float, HpChangeTypes> _event)
        {
            actionSetHealth_ -= _event;
            actionSetHealth_ += _event;
        }
        public void UnregisterActionSetHealth(Action<float, HpChangeTypes> _event)
        {
            actionSetHealth_ -= _event;
        }

        #endregion Health

        #region SetUp
        protected override void DoOnEnable()
        {
            base.DoOnEnable();
        }

        /// <summary>
        /// The HUD entry is dropped both on disable and on destroy, and EnableHud in ResetPart adds
        /// it back.
        /// </summary>
        protected override void DoOnDisable()
        {
            base.DoOnDisable();
            DisableHud();
        }

        protected override void DoOnDestroy()
        {
            base.DoOnDestroy();
            DisableHud();
        }

        #endregion Setup

        #region Hud

        public void EnableHud()
        {
            Hud.ActionAddHudTargetable(this);
        }
        public void DisableHud()
        {
            Hud.ActionRemoveHudTargetable(this);
        }

        /// <summary>
        /// Places the configured dynamic HUD element on this leg's transform, using the prefab,
        /// offset, layer, priority and offset id from dynamicHudConfig.
        /// </summary>
        public void AddHudTargetable(Hud hud)
        {
            Hud.CreateDynamicHudElement(gameObject.transform,
                dynamicHudConfig.prefabGameObject, dynamicHudConfig.offsetPosition,
                dynamicHudConfig.layer, dynamicHudConfig.priority,
                dynamicHudConfig.offsetId, null);
        }

        public void RemoveHudTargetable(Hud hud)
        {

        }


        System.Action actionRemoveCurrentHudTargetable_;

        public void ActionRemoveCurrentHudTargetable()
        {
            actionRemoveCurrentHudTargetable_?.Invoke();
        }

        public void RegisterActionRemoveCurrentHudTargetable(System.Action _event)
        {
            actionRemoveCurrentHudTargetable_ -= _event;
            actionRemoveCurrentHudTargetable_ += _event;
        }
        public void UnregisterActionRemoveCurrentHudTargetable(System.Action _event)
        {
            actionRemoveCurrentHudTargetable_ -= _event;
        }
        #endregion Hud

        #region Hit and Add Damage

        /// <summary>
        /// A negative blood id or the blood setting being off returns early, and this also skips
        /// the hit sound further down.
        /// </summary>
        public void ShowHitFxBlood(WeaponHitbox LastDamageHitbox)
        {
            if (LastDamageHitbox.HitFxBloodId < 0)
            {
                return;
            }

            if (!Settings.Values.Gameplay_Blood)
            {
                return;
            }

            int bloodId = LastDamageHitbox.HitFxBloodId;

            // After a killing blow HP is already clamped to 0, so that hit already uses the
            // destroyed blood group.
            int bloodGroup = HP > 0 ? BloodGroup : BloodGroupDestroyed;
            Vector3 bloodPosition = SkinCut.GetHitboxHitPoint(LastDamageHitbox, BloodPivot.position);
            Quaternion bloodRotation = Quaternion.LookRotation(LastDamageHitbox.gameObject.transform.forward, Vector3.up);
            bool bloodIsForward = LastDamageHitbox.gameObject.transform.forward.z >= 0;
            // For spherical attacks the hitbox's forward direction is not used; the blood instead
            // points from the hitbox toward the blood pivot.
            if (LastDamageHitbox.SphericalAttack)
            {
                Vector3 bloodForward = BloodPivot.position - LastDamageHitbox.gameObject.transform.position;
                // Flattening to the horizontal plane keeps the blood rotation upright, and the z
                // sign of this direction decides the forward flag.
                bloodForward.y = 0;
                bloodIsForward = bloodForward.z >= 0;
                bloodRotation = Quaternion.LookRotation(bloodForward, Vector3.up);
            }

            PlayBloodParticle(bloodId, bloodGroup, bloodPosition, bloodRotation, bloodIsForward);

            int hitSFX = LastDamageHitbox.HitSFX(this);
            // Values of 0 or below mean the hitbox has no hit sound.
            if (hitSFX > 0)
            {
                SFXManager.PlaySfxAtPosition(SFXManager.SfxType.Hit, hitSFX, bloodPosition);
            }
        }

        public void PlayBloodParticle(int _bloodId, int _bloodGroup,
           Vector3 _bloodPosition, Quaternion _bloodRotation, bool _bloodIsForward)
        {
            if (_bloodId < 0)
            {
                return;
            }

            FXManager.PlayBloodParticle(_bloodId, _bloodGroup, _bloodPosition, _bloodRotation, _bloodIsForward);
        }

        /// <summary>
        /// Only positive damage is synchronized, locally when offline and through the server
        /// otherwise. The hit-target event below is sent even when the damage is zero.
        /// </summary>
        public override void AddDamage(WeaponHitbox LastDamageHitbox)
        {
            float damage = BuffComponent.GetHealthDamage(this, LastDamageHitbox);
            if (damage > 0)
            {
                FreeBladesNetworkPlayer.FinalTerraformerLegSynchronizeAddDamage(IsOffline() ? SynchronizationType.local : SynchronizationType.server, this, damage, LastDamageHitbox);
            }
            // Chcemy zawsze żeby owner mógł obsłużyć
            FreeBladesNetworkPlayer.WeaponHitboxOwnerEventHitTarget(IsOffline() ? SynchronizationType.local : SynchronizationType.server, this, damage, LastDamageHitbox);
        }
        /// <summary>
        /// Once HP is at 0, later hits are ignored, so the owner's leg-destroyed state starts only
        /// once. Example: HP 20 and damage 35 give -15, which is clamped to 0 before the owner is
        /// told.
        /// </summary>
        public void SynchronizeAddDamage(float _damage, WeaponHitbox LastDamageHitbox)
        {
            if (HP <= 0)
            {
                return;
            }

            HP -= _damage;
            StartHitAnimation();
            if (HP <= 0)
            {
                HP = 0;
                Owner.StartStateLegDestroyed(this);
            }

            ShowHitFxBlood(LastDamageHitbox);

            ActionSetHealth(HP);
        }
        #endregion Hit and Add Damage

        #region Mirror Synchronize

        /// <summary>
        /// HP is written after the base data, and OnChildDeserializeAll reads it back in the same
        /// order.
        /// </summary>
        public override void OnChildSerializeAll(NetworkWriter writer)
        {
            base.OnChildSerializeAll(writer);
            writer.WriteSingle(HP);
        }
        /// <summary>
        /// The received HP is reported as a Reset change, so listeners can tell a network sync from
        /// a hit.
        /// </summary>
        public override void OnChildDeserializeAll(NetworkReader reader)
        {
            base.OnChildDeserializeAll(reader);
            HP = reader.ReadSingle();
            ActionSetHealth(HP, HpChangeTypes.Reset);
            UpdateDestruction();
        }

        #endregion Mirror Synchronize
    }
}

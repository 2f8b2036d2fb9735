/*
 * A Unity component that owns an entity's buff array and forwards updates, parameter queries and
 * add or remove requests to it, using the IBuffTarget on the same GameObject. On Awake it takes a
 * copy of the configured buffs, so that OnRestart can rebuild the array to that starting state.
 * Static helpers compute hit damage per damage type by passing a value through the hitbox's skill
 * buffs, the attacker's buffs and then the target's resistance parameters, and they trigger
 * on-damage buffs. It also reports its network role and dirty state to a NetworkChild, and exposes
 * callbacks for buff adds, removals and updates.
 */
using System;
using UnityEngine;
using Mirror;
using SolvaVo.Networking;

namespace SolvaVo.FreeBlades
{
    [DisallowMultipleComponent]
    public partial class BuffComponent : MonoBehaviour, INetworkChildBehaviour
    {
        /// <summary>
        /// Resolved lazily from the same GameObject on first access and cached. A null result is
        /// looked up again on the next access.
        /// </summary>
        [NonSerialized]
        [DontSaveField]
        private IBuffTarget buffTarget_;
        public IBuffTarget buffTarget
        {
            get
            {
                if (buffTarget_ == null)
                {
                    buffTarget_ = this.GetComponent<IBuffTarget>();
                }
                return buffTarget_;
            }
        }
        /// <summary>
        /// Live buffs. On restart the leading slots are restored from startBuffArray, and any extra
        /// slots are cleared by setting their type to 0.
        /// </summary>
        public BuffElementArray buffArray;
        /// <summary>
        /// Per-element copies of buffArray as configured, made with the BuffElement copy
        /// constructor. Excluded from Unity serialization and from saving.
        /// </summary>
        [NonSerialized]
        [DontSaveField]
        private BuffElementArray startBuffArray;
        /// <summary>
        /// Guards CreateStartBuffArray so the copy is taken at most once, even if both Awake and a
        /// restart request it.
        /// </summary>
        bool created = false;

        /// <summary>
        /// Indexes into the PARAMETER_*_DAMAGE tables below. DAMAGE_TYPE_MAX is their length and
        /// also the size of temporaryDamage.
        /// </summary>
        public const int DAMAGE_TYPE_CUT = 0;
        public const int DAMAGE_TYPE_ENERGY = 1;
        public const int DAMAGE_TYPE_POISON = 2;
        public const int DAMAGE_TYPE_FIRE = 3;
        public const int DAMAGE_TYPE_ICE = 4;
        public const int DAMAGE_TYPE_STONE = 5;
        public const int DAMAGE_TYPE_WIND = 6;
        public const int DAMAGE_TYPE_WATER = 7;
        public const int DAMAGE_TYPE_CUT_HEAVY = 8;
        public const int DAMAGE_TYPE_MAX = 9;

        /// <summary>
        /// Aliases of BuffElement parameter ids, so callers can reach them through BuffComponent.
        /// </summary>
        public const int PARAMETER_FLOAT_CUT_DAMAGE_BONUS = BuffElement.PARAMETER_FLOAT_CUT_DAMAGE_BONUS;
        public const int PARAMETER_FLOAT_CUT_DAMAGE_RESISTANCE = BuffElement.PARAMETER_FLOAT_CUT_DAMAGE_RESISTANCE;
        public const int PARAMETER_BOOL_CUT_DAMAGE = BuffElement.PARAMETER_BOOL_CUT_DAMAGE;
        public const int PARAMETER_FLOAT_CUT_TIME_DAMAGE = BuffElement.PARAMETER_FLOAT_CUT_DAMAGE_DOT;
        public const int PARAMETER_FLOAT_ENERGY_DAMAGE_BONUS = BuffElement.PARAMETER_FLOAT_ENERGY_DAMAGE_BONUS;
        public const int PARAMETER_FLOAT_ENERGY_DAMAGE_RESISTANCE = BuffElement.PARAMETER_FLOAT_ENERGY_DAMAGE_RESISTANCE;
        public const int PARAMETER_BOOL_ENERGY_DAMAGE = BuffElement.PARAMETER_BOOL_ENERGY_DAMAGE;
        public const int PARAMETER_FLOAT_ENERGY_TIME_DAMAGE = BuffElement.PARAMETER_FLOAT_ENERGY_DAMAGE_DOT;
        public const int PARAMETER_FLOAT_FIRE_DAMAGE_BONUS = BuffElement.PARAMETER_FLOAT_FIRE_DAMAGE_BONUS;
        public const int PARAMETER_BOOL_FIRE_DAMAGE = BuffElement.PARAMETER_BOOL_FIRE_DAMAGE;
        public const int PARAMETER_FLOAT_CUT_HEAVY_DAMAGE_BONUS = BuffElement.PARAMETER_FLOAT_CUT_HEAVY_DAMAGE_BONUS;
        public const int PARAMETER_FLOAT_CUT_HEAVY_DAMAGE_RESISTANCE = BuffElement.PARAMETER_FLOAT_CUT_HEAVY_DAMAGE_RESISTANCE;
        public const int PARAMETER_BOOL_CUT_HEAVY_DAMAGE = BuffElement.PARAMETER_BOOL_CUT_HEAVY_DAMAGE;
        public const int PARAMETER_FLOAT_CUT_HEAVY_TIME_DAMAGE = BuffElement.PARAMETER_FLOAT_CUT_HEAVY_DAMAGE_DOT;

        #region Awake
        void Awake()
        {
            CreateStartBuffArray();
        }

        /// <summary>
        /// Requires buffArray.Buffs to be set. It copies every slot, so the copy has the same
        /// length as the configured array.
        /// </summary>
        void CreateStartBuffArray()
        {
            if(!created)
            {
                created = true;
                startBuffArray = new BuffElementArray();
                startBuffArray.Buffs = new BuffElement[buffArray.Buffs.Length];
                for (int i = 0; i < startBuffArray.Buffs.Length; i++)
                {
                    startBuffArray.Buffs[i] = new BuffElement(buffArray.Buffs[i]);
                }
            }
        }

        void RestartBuffArray(bool onEnable)
        {
            // With a copy already present, all cached buffs are removed before the slots are
            // reset. Otherwise the copy is taken now from the current contents.
            if (startBuffArray != null)
                RemoveAllBuffCached();
            else
                CreateStartBuffArray();
            // The rebuild runs only when the live array has at least as many slots as the copy;
            // otherwise slots are left untouched and only the cache is reset. Example: a copy of 3
            // and a live array of 5 restores slots 0 to 2, and slots 3 and 4 get type 0.
            if (startBuffArray != null && startBuffArray.Buffs.Length <= buffArray.Buffs.Length)
            {
                FXManager.Initialize();
                for (int i = 0; i < startBuffArray.Buffs.Length; i++)
                {
                    // Null slots get a new copy. Existing objects are reset in place from the
                    // copy, so references to them stay valid.
                    if (buffArray.Buffs[i] == null)
                    {
                        buffArray.Buffs[i] = new BuffElement(startBuffArray.Buffs[i]);
                    }
                    else
                    {
                        buffArray.Buffs[i].Reset(startBuffArray.Buffs[i]);
                    }

                    // Only a restart on enable starts buffs on the target, and only those whose
                    // type is not 0, the value the trailing loop writes into unused slots.
                    if (onEnable)
                    {
                        if (buffArray.Buffs[i].type != 0)
                        {
                            buffArray.Buffs[i].DoStart(buffTarget);
                        }
                    }
                }
                for (int i = startBuffArray.Buffs.Length; i < buffArray.Buffs.Length; i++)
                {
                    buffArray.Buffs[i].type = 0;
                }
            }

            // Runs on every path, including when the rebuild was skipped.
            buffArray.ResetCache();
        }
        #endregion

        public void OnRestart(bool onEnable)
        {
            RestartBuffArray(onEnable);
        }

        #region DoUpdate
        /// <summary>
        /// This is not a Unity message, so the owner has to call it. The component is passed along
        /// so the array can call back into it.
        /// </summary>
        public void DoUpdate(float time)
        {
            this.buffArray.DoUpdate(time, this.buffTarget, this);
        }
        #endregion

        #region DoFixedUpdate
        public void DoFixedUpdate(float fixedTime)
        {
            this.buffArray.DoFixedUpdate(fixedTime, this.buffTarget, this);
        }
        #endregion

        #region ModifyBoolParameter
        /// <summary>
        /// Returns startValue as changed by the buffs. The second overload passes no target.
        /// </summary>
        public bool ModifyBoolParameter(IBuffTarget target, int parameterType, bool startValue)
        {
            return this.buffArray.ModifyBoolParameter(target, parameterType, startValue);
        }

        public bool ModifyBoolParameter(int parameterType, bool startValue)
        {
            return this.buffArray.ModifyBoolParameter(parameterType, startValue);
        }
        #endregion

        #region ModifyIntParameter
        /// <summary>
        /// Same folding for int parameters. The owner is passed through to the array along with the
        /// start value.
        /// </summary>
        public int ModifyIntParameter(IBuffTarget target, int parameterType, int startValue, IBuffTarget owner)
        {
            return this.buffArray.ModifyIntParameter(target, parameterType, startValue, owner);
        }

        public int ModifyIntParameter(int parameterType, int startValue, IBuffTarget owner)
        {
            return this.buffArray.ModifyIntParameter(parameterType, startValue, owner);
        }
        #endregion

        #region ModifyFloatParameter
        public float ModifyFloatParameter(IBuffTarget target, int parameterType, float startValue, IBuffTarget owner)
        {
            return this.buffArray.ModifyFloatParameter(target, parameterType, startValue, owner);
        }

        /// <summary>
        /// Same as the overload above, but with target after startValue. The argument order differs
        /// between the two.
        /// </summary>
        public float ModifyFloatParameter(int parameterType, float startValue, IBuffTarget target, IBuffTarget owner)
        {
            return this.buffArray.ModifyFloatParameter(parameterType, startValue, target, owner);
        }

        /// <summary>
        /// Batch form. The damage helpers read startValue back afterwards and rely on each entry
        /// being updated in place for the matching parameterType entry.
        /// </summary>
        public void ModifyFloatParameter(ref int[] parameterType, ref float[] startValue, int size, IBuffTarget target, IBuffTarget owner)
        {
            this.buffArray.ModifyFloatParameter(ref parameterType, ref startValue, size, target, owner);
        }
        #endregion

        #region AddBuffCached / RemoveBuff

        /// <summary>
        /// The network replace path treats a null result as meaning the buff is absent and adds a
        /// new one.
        /// </summary>
        public BuffElement GetBuffCached(int buffType)
        {
            return this.buffArray.GetBuffCached(buffType);
        }

		public void ActionUpdateBuff(BuffElement buffElement)
		{
            // Does nothing when no listener is registered.
            actionUpdateBuff_?.Invoke(buffElement);
		}

        private System.Action<BuffElement> actionUpdateBuff_;
        /// <summary>
        /// Removing before adding keeps a handler registered at most once, so repeated registration
        /// does not cause double calls.
        /// </summary>
        public void RegisterActionUpdateBuff(Action<BuffElement> _event)
        {
            actionUpdateBuff_ -= _event;
            actionUpdateBuff_ += _event;
        }
        public void UnregisterActionUpdateBuff(Action<BuffElement> _event)
        {
            actionUpdateBuff_ -= _event;
        }

        /// <summary>
        /// Static, so it fires for every BuffComponent. Handlers receive the component to tell the
        /// sources apart, and they stay referenced until unregistered.
        /// </summary>
        private static System.Action<BuffComponent, int> actionAddBuffCached_;
		private static void ActionAddBuffCached(BuffComponent buffComponent, int buffId)
		{
            actionAddBuffCached_?.Invoke(buffComponent, buffId);
		}

		public static void RegisterActionAddBuffCached(Action<BuffComponent, int> _event)
		{
			actionAddBuffCached_ -= _event;
			actionAddBuffCached_ += _event;
		}
		public static void UnregisterActionAddBuffCached(Action<BuffComponent, int> _event)
		{
			actionAddBuffCached_ -= _event;
		}

		private static System.Action<BuffComponent, int> actionRemoveBuffCached_;
		/// <summary>
		/// Public, unlike the add notifier, so code outside this class can raise the removal
		/// notification.
		/// </summary>
		public static void ActionRemoveBuffCached(BuffComponent buffComponent, int buffId)
		{
            actionRemoveBuffCached_?.Invoke(buffComponent, buffId);
		}

		public static void RegisterActionRemoveBuffCached(Action<BuffComponent, int> _event)
		{
			actionRemoveBuffCached_ -= _event;
			actionRemoveBuffCached_ += _event;
		}
		public static void UnregisterActionRemoveBuffCached(Action<BuffComponent, int> _event)
		{
			actionRemoveBuffCached_ -= _event;
		}

		/// <summary>
		/// Add listeners fire only when the array actually returned an element.
		/// </summary>
		public BuffElement AddBuffCached(int buffType)
        {
            BuffElement buffElement = this.buffArray.AddBuffCached(buffType, this.buffTarget);
            if (buffElement != null)
            {
                ActionAddBuffCached(this, buffType);
            }
            return buffElement;
        }

        /// <summary>
        /// Listeners fire only when added is true. When added is false no notification is sent,
        /// even if an element is returned.
        /// </summary>
        public BuffElement AddUniqueBuffCached(int buffType, out bool added)
        {
            BuffElement buffElement = this.buffArray.AddUniqueBuffCached(buffType, this.buffTarget, out added);
            if (added && buffElement != null)
            {
                ActionAddBuffCached(this, buffType);
            }
            return buffElement;
        }

        public void RemoveBuff(BuffElement buffElement)
        {
            this.buffArray.RemoveBuff(buffElement, this.buffTarget, this);
        }

        public void RemoveBuffCached(int buffType)
        {
            this.buffArray.RemoveBuffCached(buffType, this.buffTarget, this);
        }

        public void RemoveAllBuffCached()
        {
            this.buffArray.RemoveAllBuffCached(this.buffTarget, this);
        }
        #endregion

        #region Tag
        /// <summary>
        /// Treats a tag as a boolean buff parameter starting from false, so the result is false
        /// unless the active buffs set it.
        /// </summary>
        public bool WithTag(int buffTag)
        {
            return this.buffArray.ModifyBoolParameter(TagManager.GetBuffParameterTypeFromTagId(buffTag), false);
        }
        #endregion

        #region DamageType parameters

        /// <summary>
        /// Parallel tables indexed by DAMAGE_TYPE_*: entry i is the parameter id used for damage
        /// type i. Each table must keep DAMAGE_TYPE_MAX entries in the same order as those
        /// constants.
        /// </summary>
        public static int[] PARAMETER_FLOAT_DAMAGE_BONUS = new int[]
        {
            18,
            26,
            32,
            35,
            38,
            41,
            44,
            47,
            82
        };

        /// <summary>
        /// Damage-over-time rate parameters, which GetHealthDamageDoT multiplies by the elapsed
        /// time.
        /// </summary>
        public static int[] PARAMETER_FLOAT_DAMAGE_DOT = new int[]
        {
            71,
            72,
            73,
            74,
            75,
            76,
            77,
            78,
            85
        };

        /// <summary>
        /// Resistance parameters, applied on the target after the bonuses.
        /// </summary>
        public static int[] PARAMETER_FLOAT_DAMAGE_RESISTANCE = new int[]
        {
            19,
            27,
            33,
            36,
            39,
            42,
            45,
            48,
            83
        };

        /// <summary>
        /// Used both to recognise damage parameters and as the trigger id passed to ApplyBuffs for
        /// each damage type that still deals damage.
        /// </summary>
        public static int[] PARAMETER_BOOL_DAMAGE = new int[]
        {
            30,
            31,
            34,
            37,
            40,
            43,
            46,
            49,
            84
        };

        public static bool IsAnyDamageType(int parameter)
        {
            for (int i = PARAMETER_BOOL_DAMAGE.Length - 1; i >= 0; i--)
            {
                if (parameter == PARAMETER_BOOL_DAMAGE[i])
                    return true;
            }

            return false;
        }
        #endregion

        #region GetDamage

        /// <summary>
        /// Single-type wrappers. Each starts from 0, so all of the damage has to come from bonus
        /// parameters.
        /// </summary>
        public static float GetCutDamage(IBuffTarget target, WeaponHitbox LastDamageHitbox)
        {
            return GetDamageOfType(DAMAGE_TYPE_CUT, target, LastDamageHitbox);
        }

        public static float GetEnergyDamage(IBuffTarget target, WeaponHitbox LastDamageHitbox)
        {
            return GetDamageOfType(DAMAGE_TYPE_ENERGY, target, LastDamageHitbox);
        }
        public static float GetWindDamage(IBuffTarget target, WeaponHitbox LastDamageHitbox)
        {
            return GetDamageOfType(DAMAGE_TYPE_WIND, target, LastDamageHitbox);
        }
        public static float GetStoneDamage(IBuffTarget target, WeaponHitbox LastDamageHitbox)
        {
            return GetDamageOfType(DAMAGE_TYPE_STONE, target, LastDamageHitbox);
        }

        /// <summary>
        /// Example: if the skill's buffs raise 0 to 10 and the attacker's buffs raise that to 15,
        /// the target's resistance buffs then receive 15. If the bonuses leave 0 or less, 0 is
        /// returned and the target is not consulted.
        /// </summary>
        private static float GetDamageOfType(int damageType, IBuffTarget target, WeaponHitbox LastDamageHitbox)
        {
            float damage = 0;

            // LastDamageHitbox and its Owner are dereferenced without checks, so both must be
            // non-null.
            IBuffTarget damageDealer = LastDamageHitbox.Owner;
            //add damage modifiers to skill
            BuffElementArray buffArraySkill = LastDamageHitbox.BuffArray;
            if (buffArraySkill != null)
            {
                damage = buffArraySkill.ModifyFloatParameter(PARAMETER_FLOAT_DAMAGE_BONUS[damageType], damage, target, damageDealer);
            }
            //add damage modifiers to source (mount)
            BuffComponent damageSourceBuffComponent = LastDamageHitbox.Owner.buffComponent;
            if (damageSourceBuffComponent != null)
            {
                damage = damageSourceBuffComponent.ModifyFloatParameter(PARAMETER_FLOAT_DAMAGE_BONUS[damageType], damage, target, damageDealer);
            }
            // Only values at or below 0 before resistance are turned into 0. The value after
            // resistance is returned as computed.
            if (damage <= 0)
                return 0;

            //add resistance to target
            BuffComponent buffComponent = target.buffComponent;
            if (buffComponent != null)
            {
                damage = buffComponent.ModifyFloatParameter(PARAMETER_FLOAT_DAMAGE_RESISTANCE[damageType], damage, target, damageDealer);
            }

            return damage;
        }

        /// <summary>
        /// Reads each damage type's over-time rate from the target's own buffs, with the target
        /// also acting as owner. It scales the rates by time and then applies the target's
        /// resistance per type. Example: a cut rate of 2 and a fire rate of 3 with time 0.5 give 1
        /// and 1.5 before resistance. It overwrites the shared temporaryDamage buffer, so the
        /// contents stay valid only until the next call of either health-damage method.
        /// </summary>
        public static float GetHealthDamageDoT(IBuffTarget target, float time)
        {
            //add resistances to target
            for (int i = 0; i < DAMAGE_TYPE_MAX; i++)
            {
                // Cleared first because the buffer still holds the previous call's values.
                temporaryDamage[i] = 0;
            }
            BuffComponent buffComponent = target.buffComponent;
            if (buffComponent != null)
            {
                buffComponent.ModifyFloatParameter(ref PARAMETER_FLOAT_DAMAGE_DOT, ref temporaryDamage, DAMAGE_TYPE_MAX, target, target);
            }
            float damage = 0;
            for (int i = 0; i < DAMAGE_TYPE_MAX; i++)
            {
                damage += temporaryDamage[i];
            }
            // Returns before scaling and resistance when the rates sum to 0.
            if (damage == 0)
                return 0;

            for (int i = 0; i < DAMAGE_TYPE_MAX; i++)
            {
                temporaryDamage[i] *= time;
            }
            for (int i = 0; i < DAMAGE_TYPE_MAX; i++)
            {
                // Resistance goes through target.GetBuffModifyFloatParameter rather than
                // buffComponent, so it runs even when the target has no BuffComponent.
                temporaryDamage[i] = target.GetBuffModifyFloatParameter(PARAMETER_FLOAT_DAMAGE_RESISTANCE[i], temporaryDamage[i], target, target);
            }
            damage = 0;
            for (int i = 0; i < DAMAGE_TYPE_MAX; i++)
            {
                damage += temporaryDamage[i];
            }
            if (damage == 0)
                return 0;

            return damage;
        }

        /// <summary>
        /// Shared scratch buffer of DAMAGE_TYPE_MAX entries, indexed by damage type.
        /// </summary>
        private static float[] temporaryDamage = new float[DAMAGE_TYPE_MAX];
        /// <summary>
        /// Puts the hitbox's base Damage in the cut slot (index 0) and 0 in the others. Skill and
        /// attacker bonus buffs may then change any slot, and resistances apply per slot. Each slot
        /// still non-zero triggers that type's on-damage buffs from the skill array and the
        /// attacker's array.
        /// </summary>
        public static float GetHealthDamage(IBuffTarget target, WeaponHitbox LastDamageHitbox)
        {
            temporaryDamage[0] = LastDamageHitbox.Damage;
            for (int i = 1; i < DAMAGE_TYPE_MAX; i++)
            {
                temporaryDamage[i] = 0;
            }

            IBuffTarget damageDealer = LastDamageHitbox.Owner;
            //add damage modifiers to skill
            BuffElementArray buffArraySkill = LastDamageHitbox.BuffArray;
            if (buffArraySkill != null)
            {
                buffArraySkill.ModifyFloatParameter(ref PARAMETER_FLOAT_DAMAGE_BONUS, ref temporaryDamage, DAMAGE_TYPE_MAX, target, damageDealer);
            }
            //add damage modifiers to source (mount)
            BuffComponent damageSourceBuffComponent = LastDamageHitbox.Owner.buffComponent;
            if (damageSourceBuffComponent != null)
            {
                damageSourceBuffComponent.ModifyFloatParameter(ref PARAMETER_FLOAT_DAMAGE_BONUS, ref temporaryDamage, DAMAGE_TYPE_MAX, target, damageDealer);
            }
            float damage = 0;
            for (int i = 0; i < DAMAGE_TYPE_MAX; i++)
            {
                damage += temporaryDamage[i];
            }
            // A zero total after the bonuses returns before resistance and before any buffs are
            // applied.
            if (damage == 0)
                return 0;

            //add resistances to target
            BuffComponent buffComponent = target.buffComponent;
            // Resistance is queried through the target, so it applies whether or not
            // target.buffComponent is set.
            for (int i = 0; i < DAMAGE_TYPE_MAX; i++)
            {
                temporaryDamage[i] = target.GetBuffModifyFloatParameter(PARAMETER_FLOAT_DAMAGE_RESISTANCE[i], temporaryDamage[i], target, damageDealer);
            }
            damage = 0;
            for (int i = 0; i < DAMAGE_TYPE_MAX; i++)
            {
                damage += temporaryDamage[i];
            }
            if (damage == 0)
                return 0;

            BuffElementArray bufferElementCacheToApply = null;
            BuffElementArray buffArrayToApply = null;
            // On-damage buffs are applied only when the target has a BuffComponent to receive
            // them. The skill array and the attacker's array are applied separately, skill first.
            if (buffComponent != null)
            {
                if (buffArraySkill != null)
                {
                    bufferElementCacheToApply = buffArraySkill;
                }
                if (damageSourceBuffComponent != null && damageSourceBuffComponent.buffArray != null)
                {
                    buffArrayToApply = damageSourceBuffComponent.buffArray;
                }
            }
            if (bufferElementCacheToApply != null)
            {
                for (int i = 0; i < DAMAGE_TYPE_MAX; ++i)
                {
                    // Triggers one entry per damage type that still deals damage. Example: cut 10
                    // and fire 0 applies only the cut trigger.
                    if (temporaryDamage[i] != 0)
                    {
                        bufferElementCacheToApply.ApplyBuffs(PARAMETER_BOOL_DAMAGE[i], buffComponent, damageDealer, 0);
                    }
                }
            }
            if (buffArrayToApply != null)
            {
                for (int i = 0; i < DAMAGE_TYPE_MAX; ++i)
                {
                    if (temporaryDamage[i] != 0)
                    {
                        buffArrayToApply.ApplyBuffs(PARAMETER_BOOL_DAMAGE[i], buffComponent, damageDealer, 0);
                    }
                }
            }

            return damage;
        }

        /// <summary>
        /// Starts from the hitbox's guard damage. Unlike the typed helpers, the bonus buffs are
        /// queried through the target-first overload with a fixed parameter id. A zero result
        /// returns early both before and after resistance.
        /// </summary>
        public static float GetGuardDamage(IBuffTarget target, WeaponHitbox LastDamageHitbox)
        {
            float damage = LastDamageHitbox.GuardDmg;

            IBuffTarget damageDealer = LastDamageHitbox.Owner;
            //add damage modifiers to skill
            BuffElementArray buffArraySkill = LastDamageHitbox.BuffArray;
            if (buffArraySkill != null)
            {
                damage = buffArraySkill.ModifyFloatParameter(target, 103, damage, damageDealer);
            }
            //add damage modifiers to source (mount)
            BuffComponent damageSourceBuffComponent = LastDamageHitbox.Owner.buffComponent;
            if (damageSourceBuffComponent != null)
            {
                damage = damageSourceBuffComponent.ModifyFloatParameter(target, 103, damage, damageDealer);
            }
            if (damage == 0)
                return 0;

            //add resistance to target
            BuffComponent buffComponent = target.buffComponent;
            // Applied through the target, so it runs whether or not target.buffComponent is set.
            damage = target.GetBuffModifyFloatParameter(BuffElement.PARAMETER_FLOAT_GUARD_DAMAGE_RESISTANCE, damage, target, damageDealer);
            if (damage == 0)
                return 0;

            return damage;
        }
        #endregion

        private NetworkChild networkChild_;
        /// <summary>
        /// Resolved lazily from the same GameObject and cached once found.
        /// </summary>
        public NetworkChild NetworkChild
        {
            get
            {
                if (networkChild_ == null)
                {
                    networkChild_ = this.GetComponent<NetworkChild>();
                }
                return networkChild_;
            }
        }

        /// <summary>
        /// Set by the network callbacks below. When both roles are false, IsOffline reports true.
        /// </summary>
        private bool netDirty = false;
        private bool netServer = false;
        private bool netClient = false;

        public bool IsOffline()
        {
            return !netServer && !netClient;
        }

        public void OnChildNetworkDestroy()
        {
            // Clears both roles, so IsOffline becomes true again.
            netServer = false;
            netClient = false;
        }

        public void OnChildStartServer()
        {
            netServer = true;
        }

        public void OnChildStartClient()
        {
            netClient = true;
        }

        /// <summary>
        /// No-op: the component does not react to local player or authority changes.
        /// </summary>
        public void OnChildStartLocalPlayer()
        {
        }

        public void OnChildStartAuthority()
        {
        }

        public void OnChildStopAuthority()
        {
        }

        public bool IsChildDirty()
        {
            return netDirty;
        }
        public void ClearChildDirty()
        {
            netDirty = false;
        }
        /// <summary>
        /// Also marks the parent through NetworkChild, which requires a NetworkChild component on
        /// the same GameObject.
        /// </summary>
        public void SetChildDirty()
        {
            netDirty = true;
            NetworkChild.SetParentDirty();
        }

        /// <summary>
        /// These serialization callbacks write and read nothing, so this child adds no bytes to the
        /// stream.
        /// </summary>
        public void OnChildSerializeAll(NetworkWriter writer)
        {
        }

        public void OnChildSerializeDelta(NetworkWriter writer)
        {
        }

        public void OnChildDeserializeAll(NetworkReader reader)
        {
        }

        public void OnChildDeserializeDelta(NetworkReader reader)
        {
        }
    }
}

/*
 * Models one destructible leg with its own health, HUD entry, hit animations, blood effects and
 * material changes driven by HP. Damage computed in AddDamage goes to the network player;
 * SynchronizeAddDamage then lowers HP, plays a random hit animation and, when HP reaches zero,
 * calls the owner's StartStateLegDestroyed. Every health change goes through ActionSetHealth,
 * which refreshes the material stage and notifies registered listeners. ResetPart must run before
 * use, because it sets the owner that animator hashing, the activity checks and the hit animations
 * depend on. HP travels in full serialization.
 */
using System;
using Mirror;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
	public class GameEnemyDrillbotLeg : GameCharacterPart<GameEnemyDrillbot>, IHudOffset, IHpOwnerListener, IHPOwnerScore, IHpOwner, IHudTargetable
	{
		[SerializeField]
		private HitEffect HitEffectConfig_Destroyed;
		[SerializeField]
		private int BloodGroup;
		[SerializeField]
		private int BloodGroupDestroyed;
		[SerializeField]
		private Transform BloodPivot;
		[SerializeField]
		[Tooltip("Warstwa animacji hita nóg")]
		private string hitLayer;
		[SerializeField]
		[Tooltip("Animacje hita nóg")]
		private string[] hit;
		/// <summary>
		/// Animator hashes of the hit clip names, built in InitAnimationParametersHash; if the
		/// array is empty, StartHitAnimation does nothing.
		/// </summary>
		protected int[] hitHash;
		[SerializeField]
		[Tooltip("Parametr w animatorze dla destroy leg")]
		private string legDestroyParameter;
		protected int legDestroyParameterHash;
		[SerializeField]
		private SkinnedMeshRenderer rend;
		[SerializeField]
		private int materialId;
		[SerializeField]
		private MaterialPerHp[] MaterialsPerHp;
		/// <summary>
		/// Index into MaterialsPerHp of the material currently set on the renderer; it starts at 0.
		/// </summary>
		private int currentDestructionState;
		[SerializeField]
		private CutsceneTimeline CutsceneDestroy;

		[Tooltip("Offsety dla Huda do podpinania np. dynamic hud elements")]
		public GameCharacter.HudOffset[] hudOffsets = new GameCharacter.HudOffset[1];
		public float HP;
		public float MaxHP;
		private Action<float, HpChangeTypes> actionSetHealth_;
		[SerializeField]
		[Tooltip("Config dynamicznego huda dla shielda")]
		private DynamicHudConfig dynamicHudConfig;
		private Action actionRemoveCurrentHudTargetable_;
		[Tooltip("Score Per Health - tyle score za maksymalną ilość życia")]
		public int scorePerHealth = 100;
		private GameCharacter.RecordHit recordHit;

		/// <summary>
		/// SetOwner must come first, because InitAnimationParametersHash asks the owner for the hit
		/// layer hash. ResetHealth also refreshes the material stage and sends a Reset
		/// notification.
		/// </summary>
		public void ResetPart(GameEnemyDrillbot Owner)
		{
			SetOwner(Owner);
			EnableHud();
			ResetHealth();
			InitAnimationParametersHash();
		}

		public int GetLegDestroyParameterHash()
		{
			return legDestroyParameterHash;
		}

		private void InitAnimationParametersHash()
		{
			hitHash = new int[hit.Length];
			for (int i = 0; i < hitHash.Length; i++)
			{
				hitHash[i] = GameCharacter.GetAnimatorAnimationNameHash(hit[i]);
			}
			legDestroyParameterHash = GameCharacter.GetAnimatorParameterHash(legDestroyParameter);
			hitLayerHash = Owner.GetAnimatorLayerHash(hitLayer);
		}

		/// <summary>
		/// A negative layer hash, such as the -1 default, makes every hit animation a no-op.
		/// </summary>
		public void StartAnimationHitLayer(int animationNameHash, float CrossfadeDuration, float normalizedTime)
		{
			if (hitLayerHash < 0)
				return;
			Owner.StartLayerAnimation(hitLayerHash, animationNameHash, CrossfadeDuration, normalizedTime);
		}

		public void OnLegDestroyed()
		{
			CutsceneBase.StartCutscene(CutsceneDestroy, this.gameObject);
		}

		protected int hitLayerHash = -1;
		public virtual void StartHitEmptyAnimation(float CrossfadeDuration = 0f, float normalizedTime = 0f)
		{
			StartAnimationHitLayer(GameCharacter.ANIMATION_HIT_EMPTY_HASH, CrossfadeDuration, normalizedTime);
		}

		/// <summary>
		/// Random.Range with integer bounds excludes the upper bound, so any index from 0 to
		/// Length-1 can be picked.
		/// </summary>
		public virtual void StartHitAnimation()
		{
			if (hitHash.Length > 0)
			{
				StartAnimationHitLayer(hitHash[UnityEngine.Random.Range(0, hitHash.Length)], 0f, 0f);
			}
		}

		/// <summary>
		/// Scans from the last entry down to index 1 and takes the first entry whose threshold is
		/// at or above the HP fraction; if none matches, index 0 is used. Example: thresholds [1,
		/// 0.5, 0.2] and HP 30 of 100 (0.3): 0.3 &lt;= 0.2 fails, 0.3 &lt;= 0.5 matches, so entry 1
		/// is used. At 0.1 entry 2 is used, and at 0.8 entry 0 is used.
		/// </summary>
		public virtual void UpdateDestruction()
		{
			float hpPercent = HP / MaxHP;
			for (int index = MaterialsPerHp.Length - 1; index > 0; index--)
			{
				if (hpPercent <= MaterialsPerHp[index].HP)
				{
					if (currentDestructionState != index)
					{
						// sharedMaterials returns a copy of the array, so the edited copy has to
						// be assigned back for the swap to take effect.
						var materials = rend.sharedMaterials;
						materials[materialId] = MaterialsPerHp[index].sharedMaterial;
						rend.sharedMaterials = materials;
						currentDestructionState = index;
					}
					return;
				}
			}
			if (currentDestructionState != 0)
			{
				var materials = rend.sharedMaterials;
				materials[materialId] = MaterialsPerHp[0].sharedMaterial;
				rend.sharedMaterials = materials;
				currentDestructionState = 0;
			}
		}

		/// <summary>
		/// A leg counts as inactive while the owner is Dizzy, which also hides its HP through
		/// CanShowHp.
		/// </summary>
		public override bool IsActive()
		{
			return Owner.IsActive() && Owner.GetState() != GameEnemyDrillbot.State.Dizzy;
		}

		public override bool IsAlive()
		{
			// The leg is dead once its own HP reaches 0, even while the owner is still alive.
			return Owner.IsAlive() && HP > 0f;
		}

		public Vector3 GetHudOffset(int offsetId)
		{
			// A null array or an out-of-range id yields Vector3.zero; an entry without a pivot is
			// offset from the leg's own position.
			if (hudOffsets == null || offsetId < 0 || offsetId >= hudOffsets.Length)
			{
				return Vector3.zero;
			}
			if (hudOffsets[offsetId].offsetPivot == null)
			{
				return transform.position + hudOffsets[offsetId].offset;
			}
			return hudOffsets[offsetId].offsetPivot.position + hudOffsets[offsetId].offset;
		}

		//------------------------------------------------------------------
		// Health
		//------------------------------------------------------------------

		private void ResetHealth()
		{
			// Refills HP and sends a Reset-type notification, which also refreshes the material
			// stage for full health.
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

		public int ScorePerHealth()
		{
			// The base score is multiplied by the buff modifier (default 1) and truncated, e.g.
			// 100 * 1.5 = 150 and 100 * 0.333 = 33.
			return (int)(scorePerHealth * buffComponent.ModifyFloatParameter((int)Buffs.ScorePerHealth, 1f, this, this));
		}

		public bool CanShowHp()
		{
			return (IsAlive() && IsActive());
		}

		private void ActionSetHealth(float health, HpChangeTypes HpChangeType = HpChangeTypes.Standard)
		{
			// The material stage is refreshed before the listeners are called.
			UpdateDestruction();
			if (actionSetHealth_ != null)
			{
				actionSetHealth_(health, HpChangeType);
			}
		}

		public void RegisterActionSetHealth(Action<float, HpChangeTypes> _event)
		{
			// Removing first keeps a handler from being added twice; registering the same handler
			// again still leaves one subscription.
			actionSetHealth_ -= _event;
			actionSetHealth_ += _event;
		}

		public void UnregisterActionSetHealth(Action<float, HpChangeTypes> _event)
		{
			actionSetHealth_ -= _event;
		}

		//--------------------------------------------------------------------
		// Hud
		//-------------------------------------------------------------------

		protected override void DoOnEnable()
		{
			base.DoOnEnable();
		}

		protected override void DoOnDisable()
		{
			base.DoOnDisable();
			// Disabling or destroying the leg removes it from the HUD targetables; EnableHud in
			// ResetPart adds it back.
			DisableHud();
		}

		protected override void DoOnDestroy()
		{
			base.DoOnDestroy();
			DisableHud();
		}

		public void EnableHud()
		{
			Hud.ActionAddHudTargetable(this);
		}

		public void DisableHud()
		{
			Hud.ActionRemoveHudTargetable(this);
		}

		public void AddHudTargetable(Hud hud)
		{
			var l_HudElement = Hud.CreateDynamicHudElement(this.gameObject.transform, dynamicHudConfig.prefabGameObject, dynamicHudConfig.offsetPosition, dynamicHudConfig.layer, dynamicHudConfig.priority, dynamicHudConfig.offsetId);
		}

		public void RemoveHudTargetable(Hud hud)
		{
		}

		public void ActionRemoveCurrentHudTargetable()
		{
			if (actionRemoveCurrentHudTargetable_ != null)
			{
				actionRemoveCurrentHudTargetable_();
			}
		}

		public void RegisterActionRemoveCurrentHudTargetable(Action _event)
		{
			actionRemoveCurrentHudTargetable_ -= _event;
			actionRemoveCurrentHudTargetable_ += _event;
		}

		public void UnregisterActionRemoveCurrentHudTargetable(Action _event)
		{
			actionRemoveCurrentHudTargetable_ -= _event;
		}

		protected override HitEffect GetHitEffectConfig()
		{
			// Once HP is 0, hits use the destroyed hit effect.
			if (this.HP <= 0f)
			{
				return this.HitEffectConfig_Destroyed;
			}
			return HitEffectConfig;
		}

		//================================================================
		// TAKING HITS
		//================================================================

		[System.Serializable]
		public class DynamicHudConfig
		{
			public GameObject prefabGameObject;
			public int layer = 0;
			public int priority = 0;
			public int offsetId = 0;
			public Vector3 offsetPosition = Vector3.zero;
		}

		[System.Serializable]
		public struct MaterialPerHp
		{
			/// <summary>
			/// Fraction of MaxHP at or below which this material applies; entry 0 is the fallback
			/// used above every threshold.
			/// </summary>
			[Range(0f, 1f)]
			public float HP;
			public Material sharedMaterial;
		}

		public void ShowHitFxBlood(WeaponHitbox LastDamageHitbox)
		{
			// No blood or sound is produced when the hitbox has a negative blood id or the blood
			// gameplay setting is off.
			if (LastDamageHitbox.HitFxBloodId < 0)
				return;
			if (!Settings.Values.Gameplay_Blood)
				return;
			int bloodId = LastDamageHitbox.HitFxBloodId;
			// The HP check happens after the damage has been applied, so the hit that kills the
			// leg already uses the destroyed blood group.
			int bloodGroup = (this.HP > 0f) ? this.BloodGroup : this.BloodGroupDestroyed;
			Vector3 bloodPosition = SkinCut.GetHitboxHitPoint(LastDamageHitbox, this.BloodPivot.position);
			Quaternion bloodRotation = Quaternion.LookRotation(LastDamageHitbox.gameObject.transform.forward, Vector3.up);
			bool bloodIsForward = LastDamageHitbox.gameObject.transform.forward.z >= 0;
			// Spherical attacks aim the blood along the horizontal direction from the hitbox to
			// the blood pivot, not along the hitbox's forward axis.
			if (LastDamageHitbox.SphericalAttack)
			{
				Vector3 dir = this.BloodPivot.position - LastDamageHitbox.gameObject.transform.position;
				dir.y = 0;
				bloodIsForward = dir.z >= 0;
				bloodRotation = Quaternion.LookRotation(dir, Vector3.up);
			}
			PlayBloodParticle(bloodId, bloodGroup, bloodPosition, bloodRotation, bloodIsForward);
			int hitSFX = LastDamageHitbox.HitSFX(this);
			// A hit sound plays only for a positive id.
			if (hitSFX > 0)
				SFXManager.PlaySfxAtPosition(SFXManager.SfxType.Hit, hitSFX, bloodPosition);
		}

		public void PlayBloodParticle(int _bloodId, int _bloodGroup, Vector3 _bloodPosition, Quaternion _bloodRotation, bool _bloodIsForward)
		{
			if (_bloodId >= 0)
				FXManager.PlayBloodParticle(_bloodId, _bloodGroup, _bloodPosition, _bloodRotation, _bloodIsForward);
		}

		/// <summary>
		/// The damage is synchronized only when it is above 0, locally when offline and server-only
		/// otherwise. The hit-target event is sent in every case, including zero damage.
		/// </summary>
		public override void AddDamage(WeaponHitbox LastDamageHitbox)
		{
			float healthDamage = BuffComponent.GetHealthDamage(this, LastDamageHitbox);
			if (healthDamage > 0f)
			{
				FreeBladesNetworkPlayer.DrillbotLegSynchronizeAddDamage(IsOffline() ? SynchronizationType.Local : SynchronizationType.FromServerOnly, this, healthDamage, LastDamageHitbox);
			}
			FreeBladesNetworkPlayer.WeaponHitboxOwnerEventHitTarget(IsOffline() ? SynchronizationType.Local : SynchronizationType.FromServerOnly, this, healthDamage, LastDamageHitbox);
		}

		public void SynchronizeAddDamage(float _damage, WeaponHitbox LastDamageHitbox)
		{
			// A leg already at 0 HP takes no further damage and triggers no hit animation or
			// second destroy, but it still shows blood.
			if (HP > 0f)
			{
				HP -= _damage;
				StartHitAnimation();
				// HP is clamped at 0, e.g. 10 - 25 = -15 becomes 0. The material stage is updated
				// before the owner's destroy handling runs.
				if (HP <= 0)
				{
					HP = 0f;
					UpdateDestruction();
					Owner.StartStateLegDestroyed(this);
				}
				ActionSetHealth(HP);
			}
			ShowHitFxBlood(LastDamageHitbox);
		}

		public override void OnChildSerializeAll(NetworkWriter writer)
		{
			base.OnChildSerializeAll(writer);
			// HP is written as a single float after the base data, the same order in which
			// OnChildDeserializeAll reads it.
			writer.WriteSingle(HP);
		}

		public override void OnChildDeserializeAll(NetworkReader reader)
		{
			base.OnChildDeserializeAll(reader);
			// The received HP overwrites the local value without a hit animation or destroy
			// handling; listeners get a Reset-type notification.
			this.HP = reader.ReadSingle();
			ActionSetHealth(HP, HpChangeTypes.Reset);
			UpdateDestruction();
		}
	}
}

/*
 * Spawns configured projectiles and stands in as their parent, so it has to act as a hit-box
 * owner, hit target, faction member and buff target, mostly through neutral stubs. SpawnProjectile
 * takes a pooled instance and starts it with this spawner as owner. It then places the instance,
 * sets its facing and speed, and only then spawns it on the network. Components are looked up once
 * and cached, and GetNetworkObject, buffComponent and NetworkChild all share that cache. The
 * network-child callbacks set two flags that decide offline-versus-server destruction and whether
 * the PlayMaker FSM runs. Initialize registers a custom-prefab callback with the network manager
 * and numbers the projectile configs, and OnDestroy unregisters that callback.
 */
#pragma warning disable 618
using Mirror;
using UnityEngine;
using SolvaVo.Networking;

namespace SolvaVo.FreeBlades
{
	public class ProjectileSpawner : MonoBehaviour, IWeaponHitboxOwner, IWeaponHitTarget, IFactionMember, IBuffTarget, INetworkChildBehaviour, IInitializer, AttacksConfig.IProjectileConfigOwner
	{
		public AttacksConfig.Projectile[] projectileConfigs = new AttacksConfig.Projectile[] {};
		
		/// <summary>
		/// An out-of-range index returns false before the array is read. Otherwise the static
		/// overload runs with this spawner as the owner.
		/// </summary>
		public bool SpawnProjectile(int projectileId, Transform startPosition, float distance)
		{
			return projectileId >= 0 && projectileId < projectileConfigs.Length && SpawnProjectile(projectileConfigs[ projectileId ], startPosition, distance, this);
		}
		
		/// <summary>
		/// Returns false when the config has no prefab or Projectile.CanSpawnProjectile refuses. In
		/// that case nothing is taken from the pool.
		/// </summary>
		public static bool SpawnProjectile(AttacksConfig.Projectile _projectileConfig, Transform startPosition, float distance, IWeaponHitboxOwner parent)
		{
			if(_projectileConfig.Prefab == null || !Projectile.CanSpawnProjectile())
			{
				return false;
			}
			GameObject projectileObject = PreloadManager.Spawn(_projectileConfig.Prefab);
			Projectile projectile = projectileObject.GetComponent<Projectile>();

			// A pooled object with no Projectile component is destroyed at once rather than left
			// alive unused.
			if(projectile == null)
			{
				InitializerUtils.Destroy(projectileObject, false);
				return false;
            }

			projectile.StartProjectile(_projectileConfig, parent);

			// The spawn point is the start position plus distance times its forward vector. For
			// example, distance 2 with forward (0,0,1) from (1,0,0) gives (1,0,2).
			Vector3 position = startPosition.transform.forward;
			projectile.transform.position = startPosition.transform.position + distance*position;	//NOTE: distance - jak daleko od startPosition ma zostać stworzony projektyl

            // localEulerAngles reports 0 to 360, so a small tilt of the start transform arrives as
            // either a small value or one near 360 before negation.
            float yAxis = -startPosition.transform.localEulerAngles.x;
			float speed = _projectileConfig.Speed;
			// Positive forward z counts as facing right, matching IsOnRightSide, which also treats
			// z as the horizontal axis.
			bool isFacingRight = position.z > 0;
			projectile.SetFacingRight(isFacingRight);
			projectile.ChangeSpeed(speed, yAxis);
			// The network spawn comes last, so the object goes out with its position, facing and
			// speed already set.
			FreeBladesNetworkPlayer.SpawnGameObject(projectileObject);
			return true;
		}

		public virtual bool CheckHit(WeaponHitbox WeaponHitBox, int checkNumber)
		{
			return true;
		}

		/// <summary>
		/// The cache is filled by InitializeComponents on first access. After that, the accessors
		/// return whatever was found, including null.
		/// </summary>
		private NetworkObject networkObject_ = null;
		private BuffComponent buffComponent_ = null;
		private SolvaVo.Networking.NetworkChild networkChild_ = null;
		private bool initializedComponents = false;

		public NetworkObject GetNetworkObject()
		{
			if (!initializedComponents)
				InitializeComponents();
			return networkObject_;
		}

		/// <summary>
		/// In this class the combo, parry, stagger and facing hooks have no effect: queries return
		/// false or zero and events do nothing.
		/// </summary>
		public virtual void SetWeaponHitboxOwner()
		{
		}

		public virtual bool DestroyOwner()
		{
			return false;
		}

		public virtual void EnablePlayerComboStateHit()
		{
		}

		public virtual void SynchronizeEnablePlayerComboStateHit()
		{
		}

		public virtual float GetAttackTimerFromAttackStart()
		{
			return 0f;
		}

		public virtual bool CanStartParryStandardStagger(IWeaponHitboxOwner DamageDealer)
        {
			return false;
		}

		public virtual bool StartParryStandardStagger(IWeaponHitboxOwner DamageDealer)
		{
			return false;
		}

		public virtual bool CanStartParryFinisherStagger(IWeaponHitboxOwner DamageDealer)
		{
			return false;
		}

		public virtual bool StartParryFinisherStagger(IWeaponHitboxOwner DamageDealer)
		{
			return false;
		}

		/// <summary>
		/// The spawner reports its own transform, with transform.up used as the hit normal.
		/// </summary>
		public virtual Vector3 GetPosition()
		{
			return this.transform.position;
		}

		public virtual Vector3 GetForward()
		{
			return this.transform.forward;
		}

		public virtual Vector3 GetRight()
		{
			return this.transform.right;
		}

		public virtual Vector3 GetHitNormal()
		{
			return this.transform.up;
		}

		public virtual bool FaceTarget(IWeaponHitboxOwner Target)
		{
			return false;
		}

		public float FinisherHealthPerKill()
		{
			return 0f;
		}

		public float RagePerDamageMultiplier()
		{
			return 1f;
		}

		public virtual void EventHitTarget(IWeaponHitboxOwner Target, float damage)
		{
		}

		public void GameCharacterOwnerEventHitTarget(IWeaponHitboxOwner Target, float damage)
        {
		}

		public virtual bool IsAlive()
		{
			return true;
		}

		public virtual bool IsActive()
		{
			return true;
		}

		public virtual void EventGuardHitTarget(IWeaponHitboxOwner Target, float guardDamage)
		{
		}

		/// <summary>
		/// A hit is allowed when the target's relation matches the hitbox flags. For example, an
		/// enemy target with HitEnemy true passes, and an ally target with HitAlly false fails.
		/// Target must implement IFactionMember, or the cast throws.
		/// </summary>
		public virtual bool CanBeHitByWeaponHitbox(IWeaponHitboxOwner Target, WeaponHitbox WeaponHitBox)
		{
			bool isEnemyTarget = GameCharacter.IsEnemy(Mood, (IFactionMember)Target);
			if ((isEnemyTarget && WeaponHitBox.HitEnemy) || (!isEnemyTarget && WeaponHitBox.HitAlly))
				return true;
			
			return false;
		}

		/// <summary>
		/// Only z is compared, and an equal z does not count as the right side.
		/// </summary>
		public bool IsOnRightSide(Vector3 _position)
		{
			Vector3 projectilePosition = GetPosition();
			return _position.z > projectilePosition.z;
		}

		public bool IsOnRightSide(Vector3 _position, Vector3 _targetPosition)
		{
			return _position.z > _targetPosition.z;
		}

		public virtual bool IsEnemy(IFactionMember _factionMember)
		{
			return GameCharacter.IsEnemy(Mood, _factionMember);
		}


		//NOTE: START INTERFACE   FactionMember
		public GameCharacter.PlayerMood Faction()
		{
			// The faction always comes from the Mood field set in the inspector.
			return Mood;
		}
		//NOTE: END INTERFACE   FactionMember


		//NOTE: START INTERFACE   SolvaVo.FreeBlades.IBuffTarget
		public BuffComponent buffComponent
		{
			get
			{
				if (!initializedComponents)
					InitializeComponents();

				return buffComponent_;
			}
		}

		public void InitBuffs()
		{
			// Every buff method goes through the lazily cached BuffComponent and does nothing when
			// the object has none. InitBuffs restarts it with true, and DestroyBuffs with false.
			BuffComponent _buffComponent = this.buffComponent;
			if (_buffComponent != null)
				_buffComponent.OnRestart(true);
		}

		public void DoUpdateBuffs(float _time)
		{
			BuffComponent _buffComponent = this.buffComponent;
			if (_buffComponent != null)
				_buffComponent.DoUpdate(_time);
		}

		public void DoFixedUpdateBuffs(float _fixedTime)
		{
			BuffComponent _buffComponent = this.buffComponent;
			if (_buffComponent != null)
				_buffComponent.DoFixedUpdate(_fixedTime);
		}

		public void DestroyBuffs()
		{
			BuffComponent _buffComponent = this.buffComponent;
			if (_buffComponent != null)
				_buffComponent.OnRestart(false);
		}

		public float GetBuffModifyFloatParameter(int parameterId, float parameter, IBuffTarget target, IBuffTarget owner)
		{
			// Without a BuffComponent, the incoming parameter comes back unchanged.
			float returnValue = parameter;
			BuffComponent _buffComponent = this.buffComponent;
			if (_buffComponent != null)
				returnValue = _buffComponent.ModifyFloatParameter(parameterId, returnValue, target, owner);
			return returnValue;
		}

		public void StartBuff(int buffId)
		{
		}

		public void StopBuff(int buffId)
		{
		}

		public int AddBuffEffect(FXManager.BuffEffectConfig EffectData, SFXManager.BuffSoundConfig SoundData)
		{
			// Buff visuals and sounds are not supported here, and -1 is returned instead of an
			// effect id.
			return -1;
		}

		public void RemoveBuffEffect(int ID, bool IsFinish = true)
		{
		}

		public void SetCountBuffFx(int ID, int Value)
		{
		}

		public void RemoveAllBuffEffects(FXManager.BuffEffectConfig EffectData)
		{
		}
		//NOTE: END INTERFACE   SolvaVo.FreeBlades.IBuffTarget


		//NOTE: POCZĄTEK INTERFAJSU   SolvaVo.FreeBlades.IWeaponHitTarget

		//	Effects

		public virtual void GetHitEffect_SlashFX(string key, ref int Priority, ref int Value)
		{
		}

		public virtual void GetHitEffect_HitFX(string key, ref int Priority, ref int Value)
		{
		}

		public virtual void GetHitEffect_GuardFX(string key, ref int Priority, ref int Value)
		{
		}

		public virtual void GetHitEffect_ParryFX(string key, ref int Priority, ref int Value)
		{
		}
		
		public virtual void GetHitEffect_SlashSFX(string key, ref int Priority, ref int Value)
		{
		}

		public virtual void GetHitEffect_HitSFX(string key, ref int Priority, ref int Value)
		{
		}

		public virtual void GetHitEffect_GuardSFX(string key, ref int Priority, ref int Value)
		{
		}

		public virtual void GetHitEffect_ParrySFX(string key, ref int Priority, ref int Value)
        {

        }

		//NOTE: KONIEC INTERFAJSU   SolvaVo.FreeBlades.IWeaponHitTarget

		public void Preload()
		{
			// Preload only hooks the prefab callback. Initialize also numbers the projectile
			// configs.
			RegisterEvents();
		}
		
		//NOTE: START INTERFACE   SolvaVo.Networking IInitializer
		public virtual void Initialize()
		{
			RegisterEvents();
			InitProjectileConfig();
		}

		public void DestroyGameObject(bool immediate)
		{
			// The network destroy is attempted first. When it returns false, the object is
			// released locally instead.
			SynchronizationType synchronizationType = IsOffline() ? SynchronizationType.Offline : SynchronizationType.Server;
			if (!FreeBladesNetworkPlayer.NetworkDestroyGameObject(synchronizationType, gameObject, immediate, true))
				SynchronizeDestroyGameObject(immediate);
		}

		public bool IsReleasedOnce { get; set; } = false;

		public void SynchronizeDestroyGameObject(bool immediate)
		{
			// Unity's overloaded equality treats a destroyed component as null, so a call after
			// destruction returns here.
			if (this == null)
			{
				return;
			}
			
			// Buffs are reset before the object goes back to the preload manager, so a reused
			// instance starts without them.
			DestroyBuffs();
			
			if(gameObject == null)
			{
				return;
			}

			InitializerUtils.PreloadManagerRelease(this, gameObject, immediate);
		}

		private void OnDestroy()
		{
			// Unregistering here stops the network manager from calling SetCustomPrefabs on a
			// destroyed spawner.
			PreloadManager.DestroyReference(gameObject);
			UnregisterEvents();
		}
		//NOTE: END INTERFACE   SolvaVo.Networking IInitializer


		public virtual string Id()
		{
			return "";
		}

		public virtual int Lod()
		{
			return 0;
		}

		public virtual string DisplayCategory()
		{
			return "";
		}

		private bool isProjectileConfigInitialized = false;
		public void InitProjectileConfig()
		{
			// The guard keeps the numbering to a single run even though Initialize may be called
			// again.
			if (isProjectileConfigInitialized)
				return;
			isProjectileConfigInitialized = true;
			for (int i = 0; i < projectileConfigs.Length; i++)
			{
				// Each config gets the id pair (0, index), with the index cast to byte. Indices
				// above 255 therefore wrap.
				projectileConfigs[i].InitProjectileConfig(this, 0, (byte)i);
			}
		}

		public AttacksConfig.Projectile GetProjectile(byte netId1, byte netId2)
		{
			// Only netId2 is used, as the array index assigned in InitProjectileConfig. An
			// out-of-range id yields null.
			if (netId2 >= 0 && netId2 < projectileConfigs.Length)
				return projectileConfigs[netId2];
			return null;
		}

		//NOTE: START INTERFACE   SolvaVo.Networking.INetworkChild
		private bool netServer = false;
		/// <summary>
		/// Both flags false means offline. A host has both flags set.
		/// </summary>
		private bool netClient = false;

		public bool IsOffline()
		{
			return (!netServer && !netClient);
		}

		public void OnChildNetworkDestroy()
		{
			// After a network destroy the object counts as offline again and its FSM is
			// re-enabled.
			netServer = false;
			netClient = false;
			EnableFsm(true);
		}

		public void OnChildStartServer()
		{
			netServer = true;
		}

		public void OnChildStartClient()
		{
			netClient = true;
			// A pure client, which has not seen OnChildStartServer, disables the FSM. A host that
			// already started the server keeps it running.
			if (!netServer)
			{
				EnableFsm(false);
			}
		}

		public void OnChildStartLocalPlayer()
		{
		}

		public void OnChildStartAuthority()
		{
		}

		public void OnChildStopAuthority()
		{
		}

		private void EnableFsm(bool enable)
		{
			// The enabled flag is only written when it actually changes.
			if (gameObject == null)
				return;
			PlayMakerFSM playMakerFsm = GetComponent<PlayMakerFSM>();
			if(playMakerFsm != null && playMakerFsm.enabled != enable)
			{
				playMakerFsm.enabled = enable;
			}
		}

		public virtual bool IsChildDirty()
		{
			// The spawner carries no synchronized child state, so the dirty and serialize hooks
			// are empty.
			return false;
		}

		public void ClearChildDirty()
		{
		}

		public void SetChildDirty()
		{
		}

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

		public NetworkChild NetworkChild
		{
			get
			{
				if (!initializedComponents)
					InitializeComponents();
				return networkChild_;
			}
		}

		public void InitializeComponents()
		{
			// Only null slots are looked up again, and the flag is set even when a component is
			// missing.
			if (buffComponent_ == null)
                buffComponent_ = gameObject.GetComponent<BuffComponent>();

			if (networkObject_ == null)
				networkObject_ = gameObject.GetComponent<NetworkObject>();

			if (networkChild_ == null)
				networkChild_ = gameObject.GetComponent<NetworkChild>();

			initializedComponents = true;
		}
		
		/// <summary>
		/// Registers one prefab with Mirror's client spawn handlers. Pooled prefabs also cascade
		/// registration to a nested custom spawner and a grenade's explosion config. Instantiated
		/// ones don't. UnSpawnObject does nothing, so the client keeps despawned objects.
		/// </summary>
		[System.Serializable]
		public class PrefabSpawner
        {
			public GameObject prefab = null;
			public bool usePreloadManager = false;

			public void SetCustomPrefabs()
			{
				if (prefab != null)
				{
					if (usePreloadManager)
					{
						ClientScene.RegisterPrefab(prefab, SpawnObject, UnSpawnObject);
						ICustomNetworkSpawner customNetworkSpawner = prefab.GetComponent<ICustomNetworkSpawner>();
						if (customNetworkSpawner != null)
						{
							customNetworkSpawner.SetCustomPrefabs();
						}
						Grenade grenade = prefab.GetComponent<Grenade>();
						if(grenade != null)
                        {
							grenade.explosionConfig.SetCustomPrefabs();
						}
					}
					else
                    {
						ClientScene.RegisterPrefab(prefab, SpawnObjectInstantiate, UnSpawnObject);
                    }
				}
			}

			GameObject SpawnObject(SpawnMessage msg)
			{
				return PreloadManager.Spawn(prefab);
			}

			GameObject SpawnObjectInstantiate(SpawnMessage msg)
			{
				return UnityEngine.Object.Instantiate(prefab);
			}

			void UnSpawnObject(GameObject spawned)
			{
			}
		}


		/// <summary>
		/// Mood feeds Faction, IsEnemy and CanBeHitByWeaponHitbox.
		/// </summary>
		[TooltipAttribute("jakiego typu jest spawner")]
		public GameCharacter.PlayerMood Mood = GameCharacter.PlayerMood.Enemy;
		[TooltipAttribute("Lista prefabów do zarejestrowania dla networkingu, np. prefab celownika")]
		public PrefabSpawner[] prefabsArray = new PrefabSpawner[] {};

		private void RegisterEvents()
        {
			Mirror.BasicNetworkManager.RegisterSetCustomPrefabs(SetCustomPrefabs);
		}

		private void UnregisterEvents()
        {
			Mirror.BasicNetworkManager.UnregisterSetCustomPrefabs(SetCustomPrefabs);
		}

		/// <summary>
		/// Called by the network manager through the registered callback, once for each entry in
		/// prefabsArray.
		/// </summary>
		private void SetCustomPrefabs()
		{
			foreach(PrefabSpawner prefabSpawner in prefabsArray)
            {
				prefabSpawner.SetCustomPrefabs();
            }
		}
    }
}

/*
 * Fires one projectile, chosen by index, from the ProjectileSpawner on the FSM's GameObject. It
 * spawns at the SpawnPosition object's transform, offset by SpawnDistance, then reports
 * SuccessEvent or FailedEvent and finishes in the same frame.
 */
using SolvaVo.FreeBlades;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions {
	[ActionCategory("ProjectileSpawner")]
	[Tooltip("Spawnuje projectile z ProjectileSpawner.")]
	public class FsmProjectileSpawnerSpawn : FsmStateAction {
		[Tooltip("numer Projectile z listy w ProjectileSpawner")]
		public FsmInt ProjectileId;
		
		[RequiredField]
		[Tooltip("pozycja spawnu")]
		public FsmGameObject SpawnPosition;
		
		[Tooltip("dystans od pozycji spawnu w kierunku jego forward")]
		public FsmFloat SpawnDistance;
		
		[RequiredField]
		[Tooltip("odpala się gdy projectile success")]
		public FsmEvent SuccessEvent;

		[RequiredField]
		[Tooltip("odpala się gdy nie można odpalić projectile")]
		public FsmEvent FailedEvent;
		
		private ProjectileSpawner ProjectileSpawner = null;

		public override void Reset() {
			this.ProjectileId = 0;
			this.SuccessEvent = null;
			this.FailedEvent = null;
		}

		private void StartFsm(FsmEvent _event) {
			if (_event != null) {
				base.Fsm.Event(_event);
			}
		}

		public override void OnEnter() {
			// Looked up again on every entry rather than cached across entries.
			this.ProjectileSpawner = base.Fsm.GameObject.GetComponent<ProjectileSpawner>();
			this.CheckSpawnProjectile();
		}

		/// <summary>
		/// FailedEvent is sent both when the spawner or spawn object is missing and when
		/// SpawnProjectile returns false, so the FSM cannot tell these cases apart.
		/// </summary>
		private void CheckSpawnProjectile() {
			if (this.ProjectileSpawner != null && this.SpawnPosition.Value != null) {
				if (this.ProjectileSpawner.SpawnProjectile(this.ProjectileId.Value, this.SpawnPosition.Value.transform, this.SpawnDistance.Value)) {
					this.StartFsm(this.SuccessEvent);
				} else {
					this.StartFsm(this.FailedEvent);
				}
			} else {
				this.StartFsm(this.FailedEvent);
			}
			base.Finish();
		}
	}
}

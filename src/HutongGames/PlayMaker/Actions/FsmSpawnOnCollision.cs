/*
 * Casts a ray along the SpawnPosition object's forward direction against the chosen layers and
 * spawns the prefab where the ray hits, either from the preload manager or by instantiation. The
 * new object is unparented, placed with identity rotation, activated and passed to the network
 * player. A missing input, a missed ray or a refused spawn sends FailedEvent, and the action
 * always finishes in the same frame.
 */
using SolvaVo.FreeBlades;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions {
	[ActionCategory("Spawn")]
	[Tooltip("Spawnuje prefab w miejscu kolizji z daną warstwą")]
	public class FsmSpawnOnCollision : FsmStateAction {
		[RequiredField]
		[Tooltip("prefab do spawnowania")]
		public FsmGameObject Prefab;
		
		[Tooltip("do spawnowania używa preload managera")]
		public FsmBool UsePreloadManager;
		
		[UIHint(UIHint.Layer)]
		[Tooltip("z jakimi warstwami ma liczyć kolizje")]
		public FsmInt[] layerMask;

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
		
		public override void Reset() {
			this.UsePreloadManager = true;
			this.layerMask = new FsmInt[0];
			this.SuccessEvent = null;
			this.FailedEvent = null;
		}

		private void StartFsm(FsmEvent _event) {
			if (_event != null) {
				base.Fsm.Event(_event);
			}
		}

		public override void OnEnter() {
			this.CheckSpawn();
		}

		private void CheckSpawn() {
			if (this.Prefab.Value != null && this.SpawnPosition.Value != null) {
				Transform spawnPosition = this.SpawnPosition.Value.transform;
				Vector3 start = spawnPosition.position;
				Vector3 dir = spawnPosition.forward;
				
				// The ray starts SpawnDistance ahead and reaches abs(SpawnDistance) + 100 further;
				// for example, distance 2 from (0, 0, 0) facing +z casts from (0, 0, 2) up to (0,
				// 0, 104).
				Vector3 end = start + this.SpawnDistance.Value * dir;
				float maxDistance = Mathf.Abs(this.SpawnDistance.Value) + 100.0f;
				
				RaycastHit hit;
				// Triggers are ignored, so only non-trigger colliders on the listed layers count
				// as a hit.
				if (Physics.Raycast(end, dir, out hit, maxDistance, ActionHelpers.LayerArrayToLayerMask(this.layerMask, false), QueryTriggerInteraction.Ignore)) {
					if (Projectile.CanSpawnProjectile()) {
						Vector3 spawnpoint = hit.point;
						Quaternion spawnrotation = Quaternion.identity;
						GameObject projectile;
						if (this.UsePreloadManager.Value == true) {
							projectile = PreloadManager.Spawn(this.Prefab.Value);
						} else {
							projectile = GameObject.Instantiate(this.Prefab.Value);
						}
						projectile.transform.SetParent(null);
						projectile.transform.SetPositionAndRotation(spawnpoint, spawnrotation);
						MassUtils.SetActive(projectile, true);
						FreeBladesNetworkPlayer.SpawnGameObject(projectile);
						this.StartFsm(this.SuccessEvent);
					} else {
						this.StartFsm(this.FailedEvent);
					}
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

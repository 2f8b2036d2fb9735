/*
 * Picks a random walk type between begin and end and starts it on the owner's GameEnemyKappa with
 * the given blend time. The action finishes in the same frame even when the owner has no such
 * component.
 */
using SolvaVo.FreeBlades;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions {
	[ActionCategory("AI")]
	[Tooltip("KappaStartRandomWalkType: losuje random walk type dla Kappa")]
	public class KappaStartRandomWalkType : FsmStateAction {
		[Tooltip("od tej wartości losuje")]
		public FsmFloat begin;
		
		[Tooltip("do tej wartości losuje")]
		public FsmFloat end;
	
		[Tooltip("czas blendowania do danego typu")]
		public FsmFloat blendTime;
		
		public override void Reset() {
			this.begin = 0.0f;
			this.end = 1.0f;
			this.blendTime = 0.0f;
		}

		public override void OnEnter() {
			this.StartRandomWalkType();	
		}

		private void StartRandomWalkType() {
			GameEnemyKappa gameEnemyKappa = base.Owner.GetComponent<GameEnemyKappa>();
			if (gameEnemyKappa != null) {
				// With the Reset defaults this is a float from 0 to 1, both ends included.
				float walkType = UnityEngine.Random.Range(this.begin.Value, this.end.Value);
				gameEnemyKappa.StartWalkType(walkType, this.blendTime.Value);
			}
			base.Finish();
		}

	}
}

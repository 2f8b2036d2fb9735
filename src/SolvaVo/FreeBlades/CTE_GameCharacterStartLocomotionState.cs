/*
 * Puts a character into a locomotion state picked from
 * CutsceneTimeline.GameCharacterLocomotionState. The state is applied inside Init, so StartEvent
 * changes it immediately. The event then ends unless its length is positive; no per-tick work is
 * done. Every listed case first interrupts any attack that is active.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
	// Token: 0x02000265 RID: 613
	public class CTE_GameCharacterStartLocomotionState : CutsceneTimelineEvent
	{
		// Token: 0x06000C90 RID: 3216 RVA: 0x000444E7 File Offset: 0x000426E7
		public CTE_GameCharacterStartLocomotionState(CutsceneTimeline.GameCharacterLocomotionState locomotionState)
		{
			this.locomotionState = locomotionState;
		}

		// Token: 0x06000C91 RID: 3217 RVA: 0x000444F6 File Offset: 0x000426F6
		public override void ResetEvent(GameObject ownerGameObject)
		{
			this.gameObject = null;
			this.gameCharacter = null;
		}

		// Token: 0x06000C92 RID: 3218 RVA: 0x00044506 File Offset: 0x00042706
		public override bool StartEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, float start, float length)
		{
			base.ResetTimer(start, length);
			// Init both finds the character and applies the state, so a successful start has
			// already changed it.
			return this.Init(cutsceneTimeline, timeline) || length <= 0f;
		}

		// Token: 0x06000C93 RID: 3219 RVA: 0x00044524 File Offset: 0x00042724
		public override string Info()
		{
			return "CTE_GameCharacterStartLocomotionState locomotionState: " + this.locomotionState;
		}

		// Token: 0x06000C94 RID: 3220 RVA: 0x00044538 File Offset: 0x00042738
		private bool Init(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline)
		{
			this.gameObject = timeline.GetTimelineGameObject(cutsceneTimeline);
			if (this.gameObject == null)
			{
				return true;
			}
			this.gameCharacter = this.gameObject.GetComponent<GameCharacter>();
			if (this.gameCharacter == null)
			{
				return true;
			}
			switch (this.locomotionState)
			{
			// Each case checks IsAttackActive and interrupts the attack before calling the state
			// method.
			case CutsceneTimeline.GameCharacterLocomotionState.None:
				if (this.gameCharacter.IsAttackActive())
				{
					this.gameCharacter.InterruptActiveAttack();
				}
				this.gameCharacter.StartLocomotionStateNone();
				break;
			case CutsceneTimeline.GameCharacterLocomotionState.Walk:
				if (this.gameCharacter.IsAttackActive())
				{
					this.gameCharacter.InterruptActiveAttack();
				}
				// Walk and WalkNoAnimation differ only in the integer passed: -10 here and 0 in
				// the next case.
				this.gameCharacter.StartLocomotionStateWalk(-10);
				break;
			case CutsceneTimeline.GameCharacterLocomotionState.WalkNoAnimation:
				if (this.gameCharacter.IsAttackActive())
				{
					this.gameCharacter.InterruptActiveAttack();
				}
				this.gameCharacter.StartLocomotionStateWalk(0);
				break;
			case CutsceneTimeline.GameCharacterLocomotionState.Jump:
				if (this.gameCharacter.IsAttackActive())
				{
					this.gameCharacter.InterruptActiveAttack();
				}
				this.gameCharacter.StartLocomotionStateJump();
				break;
			}
			// A state value outside the listed cases changes nothing but still counts as success.
			return false;
		}

		// Token: 0x06000C95 RID: 3221 RVA: 0x0004461F File Offset: 0x0004281F
		public override bool SkipEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, bool IsRunning)
		{
			// Init runs when the event has not started yet. For Walk it also runs while the event
			// is running, so skipping applies the walk state again.
			if (!IsRunning || this.locomotionState == CutsceneTimeline.GameCharacterLocomotionState.Walk)
			{
				this.Init(cutsceneTimeline, timeline);
			}
			return true;
		}

		private GameObject gameObject;

		private CutsceneTimeline.GameCharacterLocomotionState locomotionState;

		private GameCharacter gameCharacter;
	}
}

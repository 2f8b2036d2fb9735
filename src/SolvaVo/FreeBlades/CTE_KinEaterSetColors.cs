/*
 * Blends a kin eater enemy's rage and poison color weights from their current values to targets
 * over the event length, using a MassBlendType curve. Init finds the GameEnemyKinEater on the
 * timeline's game object. StartEvent records the starting weights, and RunEvent blends from them
 * on each tick. A zero or negative length, or a skip that finds the enemy, sets the targets
 * directly.
 */
using BrinoVel.Utils;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
	public class CTE_KinEaterSetColors : CutsceneTimelineEvent
	{
		private GameObject gameObject;

		private float weightRage;

		private float startWeightRage;

		private float weightPoison;

		private float startWeightPoison;

		private MassBlendType blend;

		private GameEnemyKinEater gameEnemyKinEater;

		public CTE_KinEaterSetColors(float weightRage, float weightPoison, MassBlendType blend)
		{
			this.weightRage = weightRage;
			this.weightPoison = weightPoison;
			this.blend = blend;
		}

		public override void ResetEvent(GameObject ownerGameObject)
		{
			gameObject = null;
			gameEnemyKinEater = null;
		}

		public override bool StartEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, float start, float length)
		{
			ResetTimer(start, length);
			if (Init(cutsceneTimeline, timeline))
			{
				return true;
			}
			// With no duration there is nothing to blend, so the targets are set directly and the
			// true return below ends the event.
			if (length <= 0f)
			{
				gameEnemyKinEater.SetColors(weightRage, weightPoison);
			}
			else
			{
				// These are captured only for timed events, as the blend origin that RunEvent
				// needs.
				startWeightRage = gameEnemyKinEater.GetActiveRageColor();
				startWeightPoison = gameEnemyKinEater.GetActivePoisonColor();
			}
			return length <= 0f;
		}

		public override string Info()
		{
			return "CTE_GameCharacterSetAnimationWeight weightRage: " + weightRage + " weightPoison: " + weightPoison + " blend: " + blend;
		}

		private bool Init(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline)
		{
			gameObject = timeline.GetTimelineGameObject(cutsceneTimeline);
			if (gameObject == null)
			{
				return true;
			}
			gameEnemyKinEater = gameObject.GetComponent<GameEnemyKinEater>();
			if (gameEnemyKinEater == null)
			{
				return true;
			}
			return false;
		}

		public override bool IsValid()
		{
			if (!(gameObject != null))
			{
				return false;
			}
			if (!(gameEnemyKinEater != null))
			{
				return false;
			}
			return true;
		}

		public override bool RunEvent(float _timer, float time)
		{
			// This is the time elapsed since the event's start. For example, start 2, length 4 and
			// _timer 3 give timer 1, a blend fraction of 0.25 for both weights.
			timer = _timer - start;
			gameEnemyKinEater.SetColors(MassBlendTypeUtils.Blend(startWeightRage, weightRage, timer / length, blend), MassBlendTypeUtils.Blend(startWeightPoison, weightPoison, timer / length, blend));
			return timer >= length;
		}

		public override bool SkipEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, bool IsRunning)
		{
			// A running event already resolved gameEnemyKinEater in StartEvent. Only a
			// never-started one looks it up here, and the skip gives up if that fails.
			if (!IsRunning && Init(cutsceneTimeline, timeline))
			{
				return true;
			}
			gameEnemyKinEater.SetColors(weightRage, weightPoison);
			return true;
		}
	}
}

/*
 * Cutscene timeline event that finds the timeline's game object and sends its Hazard to a fixed
 * state. The factory builds it with the first integer value of the timeline event, cast to
 * Hazard.State.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
	public class CTE_HazardGoToState : CutsceneTimelineEvent
	{
		private GameObject gameObject;

		private Hazard.State state;

		public CTE_HazardGoToState( Hazard.State state)
		{
			this.state = state;
		}

		public override void ResetEvent( GameObject ownerGameObject)
		{
			gameObject = null;
		}

		public override bool StartEvent( CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, float start, float length)
		{
			ResetTimer( start, length);
			// Returns false after a successful state change. It returns true when there is no
			// object or hazard, or when the length is zero or less.
			if (Init( cutsceneTimeline, timeline))
			{
				return true;
			}
			return length <= 0;
		}

		public override string Info()
		{
			return "CTE_HazardGoToState state: " + state;
		}

		/// <summary>
		/// Returns true when there is nothing to drive, and false once the state has been applied.
		/// </summary>
		private bool Init( CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline)
        {
            // Inicjacja
            gameObject = timeline.GetTimelineGameObject( cutsceneTimeline);

            if (gameObject == null)
            {
                return true;
            }

            Hazard hazard = gameObject.GetComponent< Hazard>();

            if (hazard == null)
            {
                return true;
            }

            // Stan początkowy
            hazard.GoToState( state);

            return false;
        }

		public override bool SkipEvent( CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, bool IsRunning)
		{
			// The state is applied only if the event has not started yet, so a running event is
			// not applied twice; the skip always reports true.
			if (IsRunning == false)
			{
				Init( cutsceneTimeline, timeline);
			}
			return true;
		
		}
	}

	public class CTE_HazardGoToState_Factory : CutsceneTimeline.CutsceneTimelineEventFactory
	{
		public const int ID = 2350;

		 public override CutsceneTimelineEvent Create( CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent)
		{
			// intValues[0] must hold a Hazard.State value.
			return new CTE_HazardGoToState( (Hazard.State)timelineEvent.intValues[0]);
		}
	}
	
}

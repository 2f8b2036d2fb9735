/*
 * Stops the cutscene on a timeline's game object. StartEvent and SkipEvent both go through
 * StopCutscene, which finds this timeline's object and its CutsceneBase and hands it to
 * CutsceneBase.StopCutscene. The factory needs no data from the timeline event.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class CTE_CutsceneStop : CutsceneTimelineEvent
    {
        GameObject gameObject;

        public CTE_CutsceneStop()
        {
        }

        public override void ResetEvent(GameObject ownerGameObject)
        {
            gameObject = null;
        }

        public override bool StartEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, float start, float length)
        {
            ResetTimer(start, length);

            // A true result from StopCutscene means there was nothing to stop; after a stop,
            // StartEvent returns true only for a length of zero or less.
            if (StopCutscene(cutsceneTimeline, timeline)) return true;

            if (length <= 0) return true;

            return false;
        }

        public override string Info()
        {
            return "CTE_CutsceneStop";
        }

        bool StopCutscene(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline)
        {
            gameObject = timeline.GetTimelineGameObject(cutsceneTimeline);
            if (gameObject == null) return true;

            CutsceneBase cutscene = gameObject.GetComponent<CutsceneBase>();
            if (cutscene == null) return true;

            CutsceneBase.StopCutscene(cutscene);
            return false;
        }

        public override bool SkipEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, bool IsRunning)
        {
            // Only an event that had not started stops the cutscene on skip, since a running one
            // already stopped it in StartEvent.
            if (!IsRunning) StopCutscene(cutsceneTimeline, timeline);

            return true;
        }
    }

    public class CTE_CutsceneStop_Factory : CutsceneTimeline.CutsceneTimelineEventFactory
    {
        public const int ID = 200;

        public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent)
        {
            return new CTE_CutsceneStop();
        }
    }
}

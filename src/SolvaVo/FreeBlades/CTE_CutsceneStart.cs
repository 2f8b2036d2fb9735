/*
 * Starts the cutscene found on a timeline's game object, passing along the owner recorded at
 * construction or at the last reset. The factory builds each event from the timeline's owner, and
 * ResetEvent can replace that owner. StartEvent and SkipEvent both go through the same private
 * lookup, so a skipped event that had not yet run still starts its cutscene.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class CTE_CutsceneStart : CutsceneTimelineEvent
    {
        GameObject gameObject;
        GameObject ownerGameObject;

        public CTE_CutsceneStart(GameObject ownerGameObject)
        {
            this.ownerGameObject = ownerGameObject;
        }

        public override void ResetEvent(GameObject ownerGameObject)
        {
            this.ownerGameObject = ownerGameObject;

            gameObject = null;
        }

        public override bool StartEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, float start, float length)
        {
            ResetTimer(start, length);

            // StartCutscene returns true when no object or no CutsceneBase is found, and
            // StartEvent then returns true at once; once a cutscene is started, StartEvent returns
            // true only for a length of zero or less.
            if (StartCutscene(cutsceneTimeline, timeline)) return true;

            if (length <= 0) return true;

            return false;
        }

        public override string Info()
        {
            return "CTE_CutsceneStart";
        }

        bool StartCutscene(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline)
        {
            gameObject = timeline.GetTimelineGameObject(cutsceneTimeline);
            if (gameObject == null) return true;

            CutsceneBase cutscene = gameObject.GetComponent<CutsceneBase>();
            if (cutscene == null) return true;

            CutsceneBase.StartCutscene(cutscene, ownerGameObject);
            return false;
        }

        public override bool SkipEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, bool IsRunning)
        {
            // Only a not-yet-running event starts the cutscene here, because a running one already
            // started it in StartEvent, so the cutscene is not started twice.
            if (!IsRunning) StartCutscene(cutsceneTimeline, timeline);

            return true;
        }
    }

    public class CTE_CutsceneStart_Factory : CutsceneTimeline.CutsceneTimelineEventFactory
    {
        public const int ID = 190;

        public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent)
        {
            return new CTE_CutsceneStart(cutsceneTimeline.owner);
        }
    }
}

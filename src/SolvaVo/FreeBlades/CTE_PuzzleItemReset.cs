/*
 * A timeline event that finds the timeline's game object, gets its PuzzleItemBase component and
 * tells that item to reset. Init does the lookup and the call in one step, and it returns true on
 * failure, as the start and skip paths expect. A skip applies the reset only if the event never
 * started, so each path resets the item once.
 */
using SolvaVo.FreeBlades;
using UnityEngine;


namespace SolvaVo.FreeBlades
{
    public class CTE_PuzzleItemReset : CutsceneTimelineEvent
    {
        GameObject gameObject;

        public CTE_PuzzleItemReset()
        {
        }

        public override void ResetEvent(GameObject ownerGameObject)
        {
            this.gameObject = null;
        }

        public override bool StartEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, float start, float length)
        {
            // The timer is reset before Init so that it is already set when Init fails and the
            // event reports completion.
            ResetTimer(start, length);
            if(Init(cutsceneTimeline, timeline))
            {
                return true;
            }

            if (length <= 0)
            {
                return true;
            }
            return false;
        }

        public override string Info()
        {
            return "CTE_PuzzleItemReset";
        }

        /// <summary>
        /// Returns true when the object or its PuzzleItemBase component is missing, which ends the
        /// event at once. It returns false after ResetItem has been called.
        /// </summary>
        private bool Init(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline)
        {
            gameObject = timeline.GetTimelineGameObject(cutsceneTimeline);
            if( gameObject == null)
            {
                return true;
            }

            PuzzleItemBase item = gameObject.GetComponent<PuzzleItemBase>();
            if (item == null)
            {
                return true;
            }

            item.ResetItem();

            return false;
        }

        /// <summary>
        /// If the event was already running, the item was reset in StartEvent. Otherwise it is
        /// reset here, and any lookup failure is ignored because a skip always completes.
        /// </summary>
        public override bool SkipEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, bool IsRunning)
        {
            if (!IsRunning)
            {
                Init(cutsceneTimeline, timeline);
            }
            return true;
        }
    }


    public class CTE_PuzzleItemReset_Factory : CutsceneTimeline.CutsceneTimelineEventFactory
    {
        public const int ID = 0x00000168;

        public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent)
        {
            return new CTE_PuzzleItemReset();
        }
    }
}

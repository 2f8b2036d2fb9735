/*
 * Calls HideEnd on the ICustomMenu component of the timeline's target. Init does both the lookup
 * and the call. StartEvent runs Init directly, and SkipEvent runs it only when IsRunning is false.
 * The factory reads no values from the timeline event.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class CTE_CustomMenuHideEnd : CutsceneTimelineEvent
    {
        /// <summary>
        /// Set by Init and cleared by ResetEvent; only Init reads it.
        /// </summary>
        private GameObject gameObject;

        public CTE_CustomMenuHideEnd()
        {

        }


        public override void ResetEvent(GameObject ownerGameObject) {
            gameObject = null;
        }

        /// <summary>
        /// Returns true when the target or its ICustomMenu is missing. Otherwise it returns true
        /// only for zero or negative length, with HideEnd already called.
        /// </summary>
        public override bool StartEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, float start, float length) {

            ResetTimer(start, length);
            if (Init(cutsceneTimeline, timeline))
            {
                return true;
            }


            return length <= 0;
        }

        public override string Info() {

            return "CTE_CustomMenuHideEnd";
        }

        bool Init(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline)
        {
            gameObject = timeline.GetTimelineGameObject(cutsceneTimeline);
            if (gameObject == null)
            {
                return true;
            }

            var iCustomMenu = gameObject.GetComponent<ICustomMenu>();
            if(iCustomMenu == null)
            {
                return true;
            }

            iCustomMenu.HideEnd();
            return false;
        }



   

        /// <summary>
        /// Always returns true; a running event makes no call here.
        /// </summary>
        public override bool SkipEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, bool IsRunning) {
 
            if (!IsRunning)
            {
               Init(cutsceneTimeline, timeline);
            }


            return true;
        }



    }


    public class CTE_CustomMenuHideEnd_Factory : CutsceneTimeline.CutsceneTimelineEventFactory
    {
        public const int ID = 390;



        public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent)
        {
            return new CTE_CustomMenuHideEnd();
        }
    }
}

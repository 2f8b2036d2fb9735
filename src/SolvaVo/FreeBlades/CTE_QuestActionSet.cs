/*
 * A timeline event that turns a named quest action on or off through QuestManager. The name and
 * the flag come from the entry's first string and first bool. The change is made once, either when
 * the event starts or, if the event is skipped before it started, during the skip.
 */
using SolvaVo.FreeBlades;
using UnityEngine;


namespace SolvaVo.FreeBlades
{
    public class CTE_QuestActionSet : CutsceneTimelineEvent
    {
        public string actionName;
        public bool actionEnable;


        public CTE_QuestActionSet(string actionName, bool actionEnable)
        {
            this.actionName = actionName;
            this.actionEnable = actionEnable;
        }

        public override string Info()
        {
            return "CTE_QuestActionSet actionName: " + actionName + " actionEnable: " + actionEnable;
        }

        /// <summary>
        /// The action is set before the length check, so a zero-length event still applies it. A
        /// positive length only keeps the event alive under the base timing.
        /// </summary>
        public override bool StartEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, float start, float length)
        {
            SetAction(cutsceneTimeline);

            if (length <= 0)
            {
                return true;
            }
            return false;
        }

        private void SetAction(CutsceneTimeline cutsceneTimeline)
        {
            QuestManager.SetAction(actionName, actionEnable);
        }

        /// <summary>
        /// Applies the setting only when the event had not started. A running event already applied
        /// it in StartEvent, and calling it twice is not needed.
        /// </summary>
        public override bool SkipEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, bool IsRunning)
        {
            if (!IsRunning)
            {
                SetAction(cutsceneTimeline);
            }
            return true;
        }
    }


    public class CTE_QuestActionSet_Factory : CutsceneTimeline.CutsceneTimelineEventFactory
    {
        public const int ID = 0x00000802;

        public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent)
        {
            return new CTE_QuestActionSet(timelineEvent.stringValues[0], timelineEvent.boolValues[0]);
        }
    }

}

/*
 * A timeline event with no effect that only carries a label string, which Info reports. Its
 * factory takes the label from the entry's first string value.
 */
using System;
using UnityEngine;


namespace SolvaVo.FreeBlades
{

    [Serializable]
    public class CTE_Placeholder : CutsceneTimelineEvent
    {
        public string text;

        public CTE_Placeholder(string text)
        {
            this.text = text;
        }

        public override string Info()
        {
            return "CTE_Placeholder text: " + text;
        }

        /// <summary>
        /// Does nothing but report completion: a zero or negative length finishes at once,
        /// otherwise the base class's timing runs the event for its length.
        /// </summary>
        public override bool StartEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, float start, float length)
        {
            if (length <= 0)
            {
                return true;
            }
            return false;
        }
    }


    public class CTE_Placeholder_Factory : CutsceneTimeline.CutsceneTimelineEventFactory
    {
        /// <summary>
        /// Unlike the other factories here, this event-type key is negative.
        /// </summary>
        public const int ID = -100;

        public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent)
        {
            // Requires at least one string value on the entry, otherwise the index throws.
            return new CTE_Placeholder(timelineEvent.stringValues[0]);
        }
    }

}

/*
 * A timeline event that sets a named quest's progress value through QuestManager, once at start or
 * during a skip if the event had not started. The factory reads the quest name from the entry's
 * first string and the progress from its first int.
 */
using SolvaVo.FreeBlades;
using UnityEngine;


namespace SolvaVo.FreeBlades
{
    public class CTE_QuestProgressSet : CutsceneTimelineEvent
    {
        public string questName;
        public byte questProgress;


        /// <summary>
        /// The int is narrowed to a byte. In C#'s default unchecked context, values outside 0 to
        /// 255 wrap: 300 becomes 44 and -1 becomes 255.
        /// </summary>
        public CTE_QuestProgressSet(string questName, int questProgress)
        {
            this.questName = questName;
            this.questProgress = (byte)questProgress;
        }

        public override string Info()
        {
            return "CTE_QuestProgressSet questName: " + questName + " questProgress: " + questProgress;
        }

        /// <summary>
        /// Progress is written before the length check, so a zero-length event still applies it.
        /// </summary>
        public override bool StartEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, float start, float length)
        {
            SetQuestProgress(cutsceneTimeline);

            if (length <= 0)
            {
                return true;
            }
            return false;
        }

        private void SetQuestProgress(CutsceneTimeline cutsceneTimeline)
        {
            QuestManager.SetQuestProgress(questName, questProgress);
        }

        /// <summary>
        /// Writes the progress only if the event had not started yet, because a running event
        /// already wrote it in StartEvent.
        /// </summary>
        public override bool SkipEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, bool IsRunning)
        {
            if (!IsRunning)
            {
                SetQuestProgress(cutsceneTimeline);
            }
            return true;
        }
    }


    public class CTE_QuestProgressSet_Factory : CutsceneTimeline.CutsceneTimelineEventFactory
    {
        public const int ID = 0x000001E0;

        public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent)
        {
            return new CTE_QuestProgressSet(timelineEvent.stringValues[0], timelineEvent.intValues[0]);
        }
    }

}

/*
 * A timeline event that shows one localized subtitle line for the event's length. Init turns the
 * pack and text name strings into numeric ids through MassText. StartEvent shows the resolved text
 * through SubtitlesText. A skip hides the subtitle only if the event was running, because an event
 * that never started showed nothing.
 */
using SolvaVo.FreeBlades;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class CTE_ShowSubtitlesText : CutsceneTimelineEvent
    {
        public string packId;
        public string textId;

        /// <summary>
        /// Numeric ids resolved on every start. A negative result means the lookup failed.
        /// </summary>
        private int _packId;
        private int _textId;

        public CTE_ShowSubtitlesText(string packId, string textId)
        {
            this.packId = packId;
            this.textId = textId;
        }

        public override string Info()
        {
            return "CTE_ShowSubtitlesText packId: " + packId + " textId: " + textId;
        }

        /// <summary>
        /// Returns true on failure. The text id is looked up only after the pack id is valid, since
        /// it needs the pack.
        /// </summary>
        private bool Init(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline)
        {
            _packId = MassText.GetPackId(packId, true);
            if (_packId < 0)
            {
                return true;
            }

            _textId = MassText.GetTextId(_packId, textId, true);
            if (_textId < 0)
            {
                return true;
            }

            return false;
        }

        public override bool StartEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, float start, float length)
        {
            ResetTimer(start, length);
            if (Init(cutsceneTimeline, timeline))
            {
                return true;
            }
            // The event's length is passed as the display duration, so a zero-length event still
            // calls Show with a zero duration.
            SubtitlesText.Show(null, null, length, MassText.Text(_packId, _textId));

            if (length <= 0)
            {
                return true;
            }
            return false;
        }

        public override bool SkipEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, bool IsRunning)
        {
            if (IsRunning)
            {
                SubtitlesText.Hide(null);
            }
            return true;
        }
    }


    public class CTE_ShowSubtitlesText_Factory : CutsceneTimeline.CutsceneTimelineEventFactory
    {
        public const int ID = 0x00000032;

        public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent)
        {
            // The pack name is the entry's second string and the text name is its first, which is
            // the reverse of the constructor's order.
            return new CTE_ShowSubtitlesText(timelineEvent.stringValues[1], timelineEvent.stringValues[0]);
        }
    }
}

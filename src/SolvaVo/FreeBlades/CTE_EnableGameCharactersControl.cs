/*
 * Turns player control of all game characters on or off through GameManager when the event starts.
 * Two factories share this one event class and differ only in the flag they pass: true for ID 70
 * and false for ID 80. StartEvent and SkipEvent share Init, which never reports a failure, so the
 * event's result depends only on length.
 */
namespace SolvaVo.FreeBlades
{
    public class CTE_EnableGameCharactersControl : CutsceneTimelineEvent
    {
        bool enable;

        public CTE_EnableGameCharactersControl(bool enable)
        {
            this.enable = enable;
        }

        public override bool StartEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, float start, float length)
        {
            ResetTimer(start, length);

            if (Init(cutsceneTimeline, timeline)) return true;

            if (length <= 0) return true;

            return false;
        }

        public override string Info()
        {
            return "CTE_EnableGameCharactersControl enable: " + enable.ToString();
        }

        bool Init(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline)
        {
            // No object is looked up for this switch; it applies to every game character at once.
            if (enable) GameManager.EnableControlForAllGameCharacters();
            else GameManager.DisableControlForAllGameCharacters();

            return false;
        }

        public override bool SkipEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, bool IsRunning)
        {
            // Only a not-yet-running event applies the switch on skip, so the change is made once
            // whether the event was played or skipped.
            if (!IsRunning) Init(cutsceneTimeline, timeline);

            return true;
        }
    }

    public class CTE_EnableGameCharactersControl_Factory : CutsceneTimeline.CutsceneTimelineEventFactory
    {
        public const int ID = 70;

        public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent)
        {
            return new CTE_EnableGameCharactersControl(true);
        }
    }

    public class CTE_DisableGameCharactersControl_Factory : CutsceneTimeline.CutsceneTimelineEventFactory
    {
        public const int ID = 80;

        public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent)
        {
            return new CTE_EnableGameCharactersControl(false);
        }
    }
}

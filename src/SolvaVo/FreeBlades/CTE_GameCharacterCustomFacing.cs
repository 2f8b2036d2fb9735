/*
 * Applies a facing mode to the game character on a timeline's object through
 * CutsceneTimeline.StartGameCharacterFacing. The mode comes from intValues[0], cast to
 * GameCharacterFacing by the factory. Init looks up the object and its GameCharacter before
 * applying the mode, and returns true if either is missing. StartEvent and SkipEvent share Init,
 * and the skip path uses it only when the event had not yet run.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class CTE_GameCharacterCustomFacing : CutsceneTimelineEvent
    {
        GameObject gameObject;
        private CutsceneTimeline.GameCharacterFacing facing;

        public CTE_GameCharacterCustomFacing(CutsceneTimeline.GameCharacterFacing facing)
        {
            this.facing = facing;
        }

        public override void ResetEvent(GameObject ownerGameObject)
        {
            gameObject = null;
        }

        public override bool StartEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, float start, float length)
        {
            ResetTimer(start, length);

            // A failed lookup makes StartEvent return true before length is checked; otherwise it
            // returns true only for a length of zero or less.
            if (Init(cutsceneTimeline, timeline)) return true;

            if (length <= 0) return true;

            return false;
        }

        public override string Info()
        {
            return "CTE_GameCharacterCustomFacing facing: " + facing;
        }

        bool Init(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline)
        {
            gameObject = timeline.GetTimelineGameObject(cutsceneTimeline);
            if (gameObject == null) return true;

            // The GameCharacter is kept only in a local, so gameObject is the one field that
            // ResetEvent needs to clear.
            GameCharacter gameCharacter = gameObject.GetComponent<GameCharacter>();
            if (gameCharacter == null) return true;

            CutsceneTimeline.StartGameCharacterFacing(gameCharacter, facing);

            return false;
        }

        public override bool SkipEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, bool IsRunning)
        {
            if (!IsRunning)
            {
                // Only a not-yet-running event applies the facing on skip, since a running one
                // applied it in StartEvent.
                Init(cutsceneTimeline, timeline);
            }

            return true;
        }
    }

    public class CTE_GameCharacterCustomFacing_Factory : CutsceneTimeline.CutsceneTimelineEventFactory
    {
        public const int ID = 271;

        public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent)
        {
            CutsceneTimeline.GameCharacterFacing facing = (CutsceneTimeline.GameCharacterFacing)timelineEvent.intValues[0];

            return new CTE_GameCharacterCustomFacing(facing);
        }
    }
}

/*
 * Clears a game character's movement and rigid body velocity when a cutscene event starts or is
 * skipped. The reset happens inside Init, so finding the character and resetting it are a single
 * step.
 */
using UnityEngine;
using static CutsceneTimeline;

namespace SolvaVo.FreeBlades
{
    public class CTE_GameCharacterResetMove : CutsceneTimelineEvent
    {
        public CTE_GameCharacterResetMove()
        {
            // Empty
        }

        override public void ResetEvent(GameObject ownerGameObject)
        {
            gameObject = null;
        }

        override public bool StartEvent(CutsceneTimeline cutsceneTimeline, Timeline timeline, float start, float length)
        {
            ResetTimer(start, length);
            if (Init(cutsceneTimeline, timeline))
            {
                return true;
            }
            // Zero or negative length ends the event at once; otherwise it stays active for its
            // length with no per-frame work in this class.
            return (length <= 0);
        }

        override public string Info()
        {
            return "CTE_GameCharacterResetMove";
        }

        private bool Init(CutsceneTimeline cutsceneTimeline, Timeline timeline)
        {
            gameObject = timeline.GetTimelineGameObject(cutsceneTimeline);
            if (gameObject == null)
            {
                return true;
            }

            GameCharacter gameCharacter = gameObject.GetComponent<GameCharacter>();
            if (gameCharacter == null)
            {
                return true;
            }

            // Runs only once both the object and its GameCharacter were found.
            gameCharacter.ResetMove();
            gameCharacter.ResetRigidBodyVelocity();

            return false;
        }

        override public bool SkipEvent(CutsceneTimeline cutsceneTimeline, Timeline timeline, bool IsRunning)
        {
            // When already running, StartEvent has done the reset, so only a skip before start
            // performs it; a failed Init is ignored and the skip still ends.
            if (!IsRunning)
            {
                Init(cutsceneTimeline, timeline);
            }
            return true;
        }

        private GameObject gameObject = null;
    } // class CTE_GameCharacterResetMove 
} // namespace SolvaVo.FreeBlades

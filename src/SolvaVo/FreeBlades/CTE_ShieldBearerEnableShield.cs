/*
 * A cutscene timeline event that switches each of up to three shields on a shield-bearer enemy on
 * or off. It applies when the event starts, or when it is skipped before running. The factory
 * builds it from the first three bool values of the timeline event entry. Init finds the
 * timeline's GameObject and its GameEnemyPmzShieldBearer, then calls EnableShield or DisableShield
 * for each flag.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class CTE_ShieldBearerEnableShield : CutsceneTimelineEvent
    {
        /// <summary>
        /// Caps how many shields this event touches, matching the three stored flags.
        /// </summary>
        public const int SHIELD_NUMBER_MAX = 3;
        bool shield0;
        bool shield1;
        bool shield2;

        public CTE_ShieldBearerEnableShield(bool shield0, bool shield1, bool shield2)
        {
            this.shield0 = shield0;
            this.shield1 = shield1;
            this.shield2 = shield2;
        }

        public override void ResetEvent(GameObject ownerGameObject)
        {

        }

        /// <summary>
        /// Returns true when Init found no object or bearer component. Otherwise it returns true
        /// only when length is zero or negative.
        /// </summary>
        public override bool StartEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, float start, float length)
        {
            ResetTimer(start, length);
            if(Init(cutsceneTimeline, timeline))
            {
                return true;
            }
            return length <= 0.0f;
        }

        public override string Info()
        {
            return "CTE_ShieldBearerEnableShield shield0: " + shield0.ToString() + " shield1: " + shield1.ToString() + " shield2: " + shield2.ToString();
        }

        /// <summary>
        /// Returns true when nothing could be applied, and false once the shields were set.
        /// </summary>
        private bool Init(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline)
        {
            GameObject gameObject = timeline.GetTimelineGameObject(cutsceneTimeline);
            if (gameObject == null)
                return true;
            GameEnemyPmzShieldBearer GEPSB = gameObject.GetComponent<GameEnemyPmzShieldBearer>();

            if (GEPSB == null)
                return true;

            // With five shields, only indices 0–2 are set; with two shields, shield2 is ignored.
            var shieldnumberMax = Mathf.Min(GEPSB.shields.Length, SHIELD_NUMBER_MAX);
            for (int i = 0; i < shieldnumberMax; i++)
            {
                var shieldActive = false;
                switch (i)
                {
                    case 0:
                        shieldActive = shield0;
                        break;
                    case 1:
                        shieldActive = shield1;
                        break;
                    case 2:
                        shieldActive = shield2;
                        break;
                }
                if (shieldActive)
                {
                    GEPSB.shields[i].shield.EnableShield();
                }
                else
                {
                    GEPSB.shields[i].shield.DisableShield();
                }
            }

            return false;
        }

        /// <summary>
        /// Only an event that has not run yet applies the shield states here, since a running one
        /// already did so in StartEvent. Both branches return true.
        /// </summary>
        public override bool SkipEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, bool IsRunning)
        {
            if (!IsRunning)
            {
                Init(cutsceneTimeline, timeline);
                return true;
            }
            return true;
        }
    }

    public class CTE_ShieldBearerEnableShield_Factory : CutsceneTimeline.CutsceneTimelineEventFactory
    {
        public const int ID = 2420;
        public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent)
        {
            // Reads boolValues[0..2], so the timeline entry must carry at least three bool values.
            return new CTE_ShieldBearerEnableShield(timelineEvent.boolValues[0], timelineEvent.boolValues[1], timelineEvent.boolValues[2]);
        }
    }
}

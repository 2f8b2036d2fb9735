/*
 * PlayMaker state action that, on entering its state, reads the current config type from
 * LevelFlowConfig and sends the one FSM event assigned to that type. It then finishes at once.
 * Each event goes through StartFsm, which skips unassigned events, so a missing assignment lets
 * the state finish without a transition.
 */
using UnityEngine;
using HutongGames.PlayMaker;

#region PlayMaker
#endregion PlayMaker

namespace SolvaVo.FreeBlades
{
    [ActionCategory("Level Flow")]
    [Tooltip("Get Active Game Flow Config Type")]
    public class FsmGetActiveLevelConfigType : FsmStateAction
    {
        [RequiredField]
        [Tooltip("Story")]
        public FsmEvent Story;
        [RequiredField]
        [Tooltip("Lore")]
        public FsmEvent Lore;
        [RequiredField]
        [Tooltip("Challenge")]
        public FsmEvent Challenge;
        [RequiredField]
        [Tooltip("Survival")]
        public FsmEvent Survival;
        [RequiredField]
        [Tooltip("TimeAttack")]
        public FsmEvent TimeAttack;
        [RequiredField]
        [Tooltip("Invalid")]
        public FsmEvent Invalid;

        /// <summary>
        /// Sends the event only when one is assigned; a null event is ignored rather than passed to
        /// Fsm.Event.
        /// </summary>
        void StartFsm(FsmEvent _event)
        {
            if (_event != null)
            {
                Fsm.Event(_event);
            }
        }

        public override void OnEnter()
        {
            switch (LevelFlowConfig.GetConfigType())
            {
                case LevelFlowConfig.ConfigType.Story:
                    StartFsm(Story);
                    break;
                case LevelFlowConfig.ConfigType.Lore:
                    StartFsm(Lore);
                    break;
                case LevelFlowConfig.ConfigType.Challenge:
                    StartFsm(Challenge);
                    break;
                case LevelFlowConfig.ConfigType.Survival:
                    StartFsm(Survival);
                    break;
                case LevelFlowConfig.ConfigType.TimeAttack:
                    StartFsm(TimeAttack);
                    break;
                // Any config type value not matched by the cases above lands here and sends the
                // Invalid event.
                default:
                    StartFsm(Invalid);
                    break;
            };

            // Finish runs after the event in every branch, so the action does its work once per
            // state entry and does not stay active.
            Finish();
        }

    }
}

/*
 * PlayMaker FSM action that asks the AiController on the FSM's GameObject whether an attack is
 * active, sending isAttack if so and isAttackfinished if not. With everyFrame set, the check
 * repeats on each OnUpdate while the state stays active. Without everyFrame, or without a
 * controller, the action finishes after entry.
 */
using UnityEngine;
using SolvaVo.FreeBlades;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("AI")]
    [Tooltip("sprawdza czy jest w attack state")]
    public class AiIsInAttackState : FsmStateAction
    {
        [Tooltip("odpala gdy trwa atak")]
        public FsmEvent isAttack;
        [Tooltip("odpala gdy atak się skończył")]
        public FsmEvent isAttackfinished;
        [Tooltip("Repeat every frame while the state is active.")]
        public bool everyFrame;

        AiController AiController;

        public override void Reset()
        {
            isAttack = null;
            isAttackfinished = null;
            everyFrame = false;
        }

        public override void OnEnter()
        {
            AiController = Fsm.GameObject.GetComponent<AiController>();
            if (AiController)
            {
                CheckAttack();
            }

            // Finishing when no controller was found also stops OnUpdate from calling CheckAttack
            // on a null controller.
            if (!everyFrame || AiController == null)
                Finish();
        }

        /// <summary>
        /// Needs AiController to be set; it is only called after OnEnter has found a controller.
        /// </summary>
        void CheckAttack()
        {
            //attack jest prawie cała animacja ataku
            Fsm.Event((AiController.IsAttackActive() ) ? isAttack : isAttackfinished);
        }

        public override void OnUpdate()
        {
            CheckAttack();
        }
    }
}

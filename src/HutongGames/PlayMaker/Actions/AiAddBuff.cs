/*
 * PlayMaker action base for AI states: on entering, it looks up the owner's BuffComponent, calls
 * the subclass's AddBuff only when one is found, and always finishes at once.
 */
using SolvaVo.FreeBlades;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("AI")]
    [Tooltip("AI ")]
    public abstract class AiAddBuff: FsmStateAction
    {
        public override void Reset()
        {
            this.BuffComponent = null;
        }

        public override void OnEnter()
        {
            BuffComponent = base.Fsm.GameObject.GetComponent<BuffComponent>();
            if (BuffComponent != null)
            {
                AddBuff();
            }

            this.Finish();
        }

        public abstract void AddBuff();

        private BuffComponent BuffComponent;
    }
}

/*
 * PlayMaker action that waits until the global scene talk mode drops below a priority threshold.
 * It checks in OnEnter and then on every update, and finishes on the first passing check.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using UnityEngine.EventSystems;

namespace SolvaVo.FreeBlades
{
    [ActionCategory("Level Flow")]
    [Tooltip("Czeka aż będzie można zacząć banter")]
    public class FsmWaitForBanterStart : FsmStateAction
    {
        /// <summary>
        /// True compares against SCENE_ONE_SHOTS, false against SCENE_BANTER. Reset defaults it to
        /// true.
        /// </summary>
        public FsmBool checkOneShot;

        public override void Reset()
        {
            checkOneShot = true;
        }

        public override void OnEnter()
        {
            // Checks on entry so the action can finish in the same frame without waiting for an
            // update.
            if (DoAction())
            {
                Finish();
            }
        }

        public override void OnUpdate()
        {
            if (DoAction())
            {
                Finish();
            }
        }

        private bool DoAction()
        {
            // Read fresh on each call, so any change in talk mode is seen on the next update.
            var talk = SceneTalkManager.GetGlobalTalkMode();
            if (checkOneShot.Value)
            {
                // This is an enum comparison by underlying value, so only modes ordered below
                // SCENE_ONE_SHOTS let the action finish.
                if (talk < TalkPriority.SCENE_ONE_SHOTS)
                {
                    return true;
                }
            }
            else
            {
                // The same rule applies with SCENE_BANTER as the threshold.
                if (talk < TalkPriority.SCENE_BANTER)
                {
                    return true;
                }
            }

            return false;
        }
    }
}

/*
 * Stops the owner's aiming through the networked IAiming call and finishes in the same frame; an
 * owner without an IAiming component finishes without any call.
 */
using SolvaVo.FreeBlades;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{

    [ActionCategory("AI")]
    [Tooltip("Kończy celowanie")]
    public class AiStopAiming : FsmStateAction
    {

        public override void OnEnter()
        {
            GameObject go = Fsm.GameObject;
            IAiming targeting = go.GetComponent<IAiming>();
            if (targeting != null)
            {
                // Tylko serwer
                FreeBladesNetworkPlayer.IAimingStopAiming(
                    SynchronizationType.FromServerOnly,
                    go,
                    targeting);
            }

            Finish();
        }
    }
}

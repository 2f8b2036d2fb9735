/*
 * Starts aiming the owner at its target at the configured angular speed through the networked
 * IAiming call, then finishes at once. An owner without an IAiming component gets no call, but the
 * action still finishes.
 */
using SolvaVo.FreeBlades;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{

    [ActionCategory("AI")]
    [Tooltip("Zaczyna celowanie w target")]
    public class AiStartAimingTarget : FsmStateAction
    {

        [Tooltip("Prędkość kątowa celowania; kąty w stopniach na sekundę")]
        public FsmFloat aimingAngleSpeedPerSecond;

        public override void Reset()
        {
            // Default 30 degrees per second; a 90-degree turn then takes 3 seconds.
            this.aimingAngleSpeedPerSecond = 30f;
        }

        public override void OnEnter()
        {
            GameObject go = Fsm.GameObject;
            IAiming targeting = go.GetComponent<IAiming>();
            if (targeting != null)
            {
                // Tylko serwer
                FreeBladesNetworkPlayer.IAimingStartAiming(
                    SynchronizationType.FromServerOnly,
                    go,
                    targeting,
                    this.aimingAngleSpeedPerSecond.Value);
            }

            Finish();
        }
    }
}

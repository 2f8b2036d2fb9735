/*
 * Starts aiming the owner at a fixed angle, at a given angular speed, through the networked
 * IAiming call. It then finishes in the same frame without waiting for the aim to settle. Owners
 * without an IAiming component are skipped, though the action still finishes.
 */
using SolvaVo.FreeBlades;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{

    [ActionCategory("AI")]
    [Tooltip("Zaczyna celowanie w target")]
    public class AiStartAimingAngle : FsmStateAction
    {

        [Tooltip("Kąt celowania; kąty w stopniach: 0 - do przodu, -90 - w dół, 90 - w górę")]
        public FsmFloat aimingAngle;
        
        [Tooltip("Prędkość kątowa celowania; kąty w stopniach na sekundę")]
        public FsmFloat aimingAngleSpeedPerSecond;

        public override void Reset()
        {
            // Only the speed gets a default; at 30 degrees per second a sweep from forward (0) to
            // straight up (90) takes 3 seconds.
            this.aimingAngleSpeedPerSecond = 30f;
        }

        public override void OnEnter()
        {
            GameObject go = Fsm.GameObject;
            IAiming targeting = go.GetComponent<IAiming>();
            if (targeting != null)
            {
                // Tylko serwer
                FreeBladesNetworkPlayer.IAimingStartAngleAiming(
                    SynchronizationType.FromServerOnly,
                    go,
                    targeting,
                    this.aimingAngle.Value,
                    this.aimingAngleSpeedPerSecond.Value);
            }
            
            Finish();
        }
    }
}

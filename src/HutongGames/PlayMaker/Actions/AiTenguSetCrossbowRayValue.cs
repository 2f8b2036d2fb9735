/*
 * Moves the Tengu enemy's crossbow ray width parameter toward a target value over a blend time,
 * using the chosen blend curve, through a networked call. The action looks up GameEnemyTengu on
 * the FSM's own GameObject. It finishes without a call when the GameObject or the component is
 * missing, and otherwise finishes right after the call.
 */
using BrinoVel.Utils;
using SolvaVo.FreeBlades;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("AI")]
    [Tooltip("Ustawia parametr dla Tengu clossbow ray na daną wartość")]
    public class AiTenguSetCrossbowRayValue : FsmStateAction
    {
        [RequiredField]
        [Tooltip("Wartość parametru dla ray width")]
        public FsmFloat parameterValue;
        [RequiredField]
        [Tooltip("Czas blendowania, może być 0")]
        public FsmFloat blendTime;
        [RequiredField]
        [Tooltip("Typ Blendowania parametru")]
        [ObjectType(typeof(MassBlendType))]
        public FsmEnum blend;


        public override void Reset()
        {
            // Only the blend type gets a default; parameterValue and blendTime are required fields
            // set in the editor.
            this.blend = MassBlendType.Linear;
        }
        
        public override void OnEnter()
        {
            GameObject ownerTargetInstance = this.Fsm.GameObject;
            if (ownerTargetInstance == null)
            {
                this.Finish();
                return;
            }
            
            GameEnemyTengu tengu = ownerTargetInstance.GetComponent<GameEnemyTengu>();
            if (tengu == null)
            {
                this.Finish();
                return;
            }
            
            FreeBladesNetworkPlayer.TenguStartSetCrossbowRayValue(
                SynchronizationType.FromServerOnly,
                tengu,
                this.parameterValue.Value,
                this.blendTime.Value,
                (MassBlendType) this.blend.Value);
            this.Finish();
        }
    }
}

/*
 * PlayMaker action that does nothing on entry, then on its first update finishes, resets
 * TilledRiver and fires sendEvent on its own FSM.
 */
using HutongGames.PlayMaker;

namespace SolvaVo.FreeBlades
{
[ActionCategory("Level Flow")]
[Tooltip("Reset tilled river to current camera")]
public class FsmTilledRiverReset : FsmStateAction
{
    [RequiredField]
    public FsmEvent sendEvent;
    
    public override void Reset()
    {
        sendEvent = null;
    }

    public override void OnEnter()
    {

    }

    public override void OnUpdate()
    {
        Finish();
        TilledRiver.Reset();
        Fsm.Event(sendEvent);
    }
}
}

/*
 * PlayMaker action that, on entering its state, hands its layer and config names to
 * TilledRiver.ForceNextTille and then finishes at once.
 */
using HutongGames.PlayMaker;

namespace SolvaVo.FreeBlades
{
[ActionCategory("Level Flow")]
[Tooltip("Set TilledRiver configs")]
public class FsmTilledRiverForceNextConfigs : FsmStateAction
{
    public string[] configs;
    public TilledRiver.TilleLayers TilleLayer;

    public override void OnEnter()
    {
        TilledRiver.ForceNextTille(TilleLayer, configs);
        Finish();
    }
}
}

/*
 * PlayMaker action that, on entering its state, passes its layer, config names and Instant flag to
 * TilledRiver.SetConfigs, then finishes at once.
 */
using HutongGames.PlayMaker;

namespace SolvaVo.FreeBlades
{
[ActionCategory("Level Flow")]
[Tooltip("Set TilledRiver configs")]
public class FsmTilledRiverSetConfigs : FsmStateAction
{
    public string[] configs;
    public TilledRiver.TilleLayers TilleLayer;
    public FsmBool Instant;

    public override void OnEnter()
    {
        TilledRiver.SetConfigs(TilleLayer, configs, Instant.Value);
        Finish();
    }
}
}

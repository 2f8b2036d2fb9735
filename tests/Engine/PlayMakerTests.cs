using System.Collections.Generic;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using Xunit;

public class PlayMakerTests : EngineTest
{
    static PlayMakerFSM NewFsm(string name)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        var fsm = go.AddComponent<PlayMakerFSM>();
        fsm.FsmName = name;
        return fsm;
    }

    [Fact]
    public void AiRandomPicksEventsInProportionToTheirWeights()
    {
        var ai = new AiRandom3
        {
            Weight1 = 100, Weight2 = 100, Weight3 = 200,
            Event1 = FsmEvent.GetFsmEvent("ATTACK"), Event2 = FsmEvent.GetFsmEvent("BLOCK"), Event3 = FsmEvent.GetFsmEvent("DASH"),
        };
        var fsm = NewFsm("enemy");
        fsm.Fsm.AddState("Decide", ai).AddTransition("ATTACK", "Attack").AddTransition("BLOCK", "Block").AddTransition("DASH", "Dash");
        fsm.Fsm.AddState("Attack");
        fsm.Fsm.AddState("Block");
        fsm.Fsm.AddState("Dash");
        fsm.gameObject.SetActive(true);
        Random.InitState(7);
        var counts = new Dictionary<string, int> { { "Attack", 0 }, { "Block", 0 }, { "Dash", 0 } };
        for (int i = 0; i < 400; i++)
        {
            fsm.SetState("Decide");
            counts[fsm.ActiveStateName]++;
        }
        Assert.InRange(counts["Attack"], 70, 130);
        Assert.InRange(counts["Block"], 70, 130);
        Assert.InRange(counts["Dash"], 170, 230);

        ai.Weight1 = ai.Weight2 = ai.Weight3 = 0;
        fsm.SetState("Decide");
        Assert.Equal("Attack", fsm.ActiveStateName);
    }
}

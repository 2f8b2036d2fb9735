using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using SolvaVo.FreeBlades;
using UnityEngine;
using Xunit;

// The rules the gameplay jobs rest on: prefab copies, pools and level flow.
public class RuleTests : GameplayTest
{
    [Fact]
    public void EachEnemySpawnedFromAPrefabRunsItsOwnCopyOfThePrefabsGraph()
    {
        var kappa = Character<GameEnemyKappa>("Kappa", GameCharacter.PlayerMood.Enemy, Vector3.zero, prefab: true);
        var eyes = new GameObject("Eyes");
        eyes.transform.SetParent(kappa.transform, false);
        kappa.FSM.Fsm.AddState("Idle", new AiWait { IdleTime = 0.1f, FinishEvent = FsmEvent.GetFsmEvent("DONE") }).AddTransition("DONE", "Roam");
        kappa.FSM.Fsm.AddState("Roam", new FsmActivateGameObject
        {
            gameObject = new FsmOwnerDefault { OwnerOption = OwnerDefaultOption.SpecifyGameObject, GameObject = eyes }, activate = false,
        });

        GameObject first = PreloadManager.Spawn(kappa.gameObject), second = PreloadManager.Spawn(kappa.gameObject);
        first.SetActive(true);
        second.SetActive(true);
        Assert.True(EngineLoop.RunUntil(() => first.GetComponent<PlayMakerFSM>().ActiveStateName == "Roam", 30));
        Assert.Equal("Roam", second.GetComponent<PlayMakerFSM>().ActiveStateName);
        Assert.Equal("", kappa.FSM.ActiveStateName);
        Assert.False(first.transform.Find("Eyes").gameObject.activeSelf);
        Assert.True(eyes.activeSelf);
    }
}

/*
 * Runs PlayMaker actions inside real FSMs built in code and checks their effects. The cases are
 * weighted random branching, reading a hero attribute into an FSM variable, one FSM's quest
 * progress releasing another FSM that waits on it, and story checkpoints saving and restoring
 * quest progress. Each FSM is built inactive so its states and transitions exist before it starts,
 * and EngineLoop frames give the actions their updates.
 */
using System.Collections.Generic;
using BrataDor.Utils;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using SolvaVo.FreeBlades;
using UnityEngine;
using Xunit;

public class PlayMakerTests : EngineTest
{
    /// <summary>
    /// The object is left inactive; callers add states and transitions, then activate it to start
    /// the FSM.
    /// </summary>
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
        // A fixed seed makes the 400 draws repeatable.
        Random.InitState(7);
        var counts = new Dictionary<string, int> { { "Attack", 0 }, { "Block", 0 }, { "Dash", 0 } };
        // Weights 100, 100 and 200 sum to 400, so 400 draws expect about 100 ATTACK, 100 BLOCK and
        // 200 DASH, and each range allows ±30. The decision has already run when ActiveStateName
        // is read, so the active state is the chosen target.
        for (int i = 0; i < 400; i++)
        {
            fsm.SetState("Decide");
            counts[fsm.ActiveStateName]++;
        }
        Assert.InRange(counts["Attack"], 70, 130);
        Assert.InRange(counts["Block"], 70, 130);
        Assert.InRange(counts["Dash"], 170, 230);

        // With every weight at zero, the first event is chosen and the FSM lands in Attack.
        ai.Weight1 = ai.Weight2 = ai.Weight3 = 0;
        fsm.SetState("Decide");
        Assert.Equal("Attack", fsm.ActiveStateName);
    }

    [Fact]
    public void AttributeReadLetsItsStateFinish()
    {
        var fsm = NewFsm("enemy");
        fsm.gameObject.AddComponent<AttributeMatrix>().Strength = 7;
        var strength = new FsmInt("strength");
        // The action copies the AttributeMatrix strength of 7 into the FsmInt, then FINISHED moves
        // the FSM to Fight within one frame.
        fsm.Fsm.AddState("Read", new AiGetAttribute { attribute = AttributeMatrix.AttributeType.Strength, value = strength }).AddTransition("FINISHED", "Fight");
        fsm.Fsm.AddState("Fight");
        fsm.gameObject.SetActive(true);
        EngineLoop.Frame();
        Assert.Equal(7, strength.Value);
        Assert.Equal("Fight", fsm.ActiveStateName);
    }

    static FsmSetQuestProgress SetQuest(string quest, FsmSetQuestProgress.QuestProgress progress)
    {
        // Builds an action that sets the named quest to the given progress; both states of the
        // quest FSM use it.
        return new FsmSetQuestProgress { questName = quest, questProgress = progress, synchronization = SynchronizationType.FromServerOnly };
    }

    [Fact]
    public void QuestFinishedInOneFsmReleasesTheFsmWaitingForIt()
    {
        var gate = NewFsm("gate");
        gate.Fsm.AddState("Closed", new FsmWaitForQuestFinish { questName = "bridge", IsQuestFinishedEvent = FsmEvent.GetFsmEvent("OPEN") })
            .AddTransition("OPEN", "Open");
        gate.Fsm.AddState("Open");
        var quest = NewFsm("quest");
        quest.Fsm.AddState("Run", SetQuest("bridge", FsmSetQuestProgress.QuestProgress.Running));
        quest.Fsm.AddState("Done", SetQuest("bridge", FsmSetQuestProgress.QuestProgress.Finished));
        quest.Fsm.GetState("Run").AddTransition("LEVER", "Done");
        quest.gameObject.SetActive(true);
        gate.gameObject.SetActive(true);

        // A few frames let the quest FSM mark the bridge quest as running while the gate keeps
        // waiting.
        Run(5);
        Assert.True(QuestManager.IsQuestRunning("bridge"));
        Assert.Equal("Closed", gate.ActiveStateName);

        // LEVER moves the quest FSM to Done, which finishes the quest; one frame later the gate's
        // wait action has seen this and fired OPEN.
        quest.SendEvent("LEVER");
        EngineLoop.Frame();
        Assert.True(QuestManager.IsQuestFinished("bridge"));
        Assert.Equal("Open", gate.ActiveStateName);
    }

    static LevelFlowConfig.LevelConfig Part(string quest)
    {
        // Each part's scene set uses the quest name as its flow name too, giving one quest per
        // part.
        var set = ScriptableObject.CreateInstance<SceneSet>();
        set.flowName = quest;
        set.questName = quest;
        return new LevelFlowConfig.LevelConfig { sceneSet = set };
    }

    [Fact]
    public void StoryCheckpointBringsBackTheQuestsFinishedBeforeIt()
    {
        Level.Party();
        FlowScene.Levels();
        // The story level gets three parts in order, gate, bridge and tower, and the checkpoint
        // actions work against these.
        GameConfigManager.GetStoryLevelConfig("Chapter1Level1").LevelFlow.levelConfig = new[] { Part("gate"), Part("bridge"), Part("tower") };
        StoryData.UnlockLevel("Chapter1Level1", true);
        GameConfig.SetActiveGameMode(GameMode.Story);
        StoryData.SetStoryLevel("Chapter1Level1");

        var level = NewFsm("level");
        level.Fsm.AddState("Play").AddTransition("CHECKPOINT", "Save").AddTransition("DIED", "Load");
        level.Fsm.AddState("Save", new FsmSaveGameStoryCheckpoint()).AddTransition("FINISHED", "Play");
        level.Fsm.AddState("Load", new FsmLoadGameStoryCheckpoint()).AddTransition("FINISHED", "Play");
        level.gameObject.SetActive(true);
        EngineLoop.Frame();

        QuestManager.SetQuestProgress("gate", QuestManager.QUEST_FINISHED);
        QuestManager.SetQuestProgress("bridge", QuestManager.QUEST_FINISHED);
        // The checkpoint is taken while gate and bridge are finished; the later changes to tower
        // and bridge are what the load must undo.
        level.SendEvent("CHECKPOINT");
        QuestManager.SetQuestProgress("tower", QuestManager.QUEST_RUNNING);
        QuestManager.SetQuestProgress("bridge", QuestManager.QUEST_RESTARTING);
        level.SendEvent("DIED");

        // Both FINISHED transitions return the FSM to Play. The load restores gate and bridge as
        // finished and tower as not started, and the saved checkpoint names bridge as the last
        // finished quest.
        Assert.Equal("Play", level.ActiveStateName);
        Assert.True(QuestManager.IsQuestFinished("gate"));
        Assert.True(QuestManager.IsQuestFinished("bridge"));
        Assert.True(QuestManager.IsQuestNotStarted("tower"));
        Assert.Contains("\"lastQuestFinished\":\"bridge\"", ZalteVio.GetCloudString(StoryData.CHECKPOINT_DATA_SAVE_NAME, ""));
    }
}

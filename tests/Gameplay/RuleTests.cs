/*
 * Checks two death rules in a running level. A hero brought down by two enemy blows dies and
 * starts the switch-character hint cutscene, and the pad's right d-pad then hands control to the
 * other hero and ends the hint. A kappa felled by two hero blows keeps its body collider for its
 * death time and then drops it. Both tests wait out the first blow's stagger before the second
 * lands.
 */
using BrataDor.Utils;
using SolvaVo.FreeBlades;
using UnityEngine;
using Xunit;

// The rules the gameplay jobs rest on: how heroes and enemies die.
public class RuleTests : GameplayTest
{
    // A cutscene that runs for a few seconds.
    static CutsceneTimeline Hint(string name)
    {
        return CutsceneTest.NewCutscene(CutsceneTest.Track(CutsceneTest.GameObjectTrack, new GameObject(name), CutsceneTest.Event(CutsceneTest.Enable, 5f, 0f)));
    }

    [Fact]
    public void AHeroOutOfHealthDiesAndLeavesTheFieldSoTheSwitchHintShowsUntilThePlayerSwitches()
    {
        var tetsuo = Level.Hero(GamePlayer.PlayerName.Tetsuo, Vector3.zero);
        var aiko = Level.Hero(GamePlayer.PlayerName.Aiko, new Vector3(2f, 0f, 0f));
        GameHud(tetsuo, aiko);
        var enemy = Level.Character<GameCharacter>("Oni", GameCharacter.PlayerMood.Enemy, new Vector3(0f, 0f, 1f));
        CutsceneTimeline show = Hint("Switch hint"), hide = Hint("Switch hint end");
        FlowScene.Make<GamePlayerSwitchCharacterTutorialListener>("Switch tutorial", l =>
        {
            l.startCutscene = show;
            l.stopCutscene = hide;
        });
        EngineLoop.Frame();
        // the level's start cutscene parks the heroes nobody plays
        aiko.SwitchHideStart();
        aiko.SwitchHideEnd();

        // the last-hit rule leaves him one blow from death
        Hit(tetsuo, Weapon(enemy, 500f));
        // The second blow lands only after the stagger from the first has ended.
        RunUntil(() => !tetsuo.IsStagger(), 120);
        Hit(tetsuo, Weapon(enemy, 500f));
        Assert.False(tetsuo.IsAlive());
        Assert.True(CutsceneBase.IsCutsceneRunning(show));
        Pad.dpad.right.SetValue(1f);
        Run(2);
        // Right on the d-pad hands player 0's control to Aiko within two frames, and the show
        // cutscene stops as the hide one starts.
        Assert.Same(aiko, Game.GetPlayerInput(0).controlledCharacter);
        Assert.False(CutsceneBase.IsCutsceneRunning(show));
        Assert.True(CutsceneBase.IsCutsceneRunning(hide));
        // The tutorial is saved as completed in the cloud bool under the listener's key, read with
        // false as the default.
        Assert.True(ZalteVio.GetCloudBoolWithoutInit(GamePlayerSwitchCharacterTutorialListener.GamePlayerSwitchTutorialCompleted, false));
    }

    [Fact]
    public void AFallenEnemyLiesForItsDeathTimeThenStopsBlocking()
    {
        var hero = Level.Hero(GamePlayer.PlayerName.Tetsuo, new Vector3(0f, 0f, -3f));
        var kappa = Level.Character<GameEnemyKappa>("Kappa", GameCharacter.PlayerMood.Enemy, Vector3.zero);
        Run(3);
        Hit(kappa, Weapon(hero, 60f));
        RunUntil(() => !kappa.IsStagger(), 120);
        Hit(kappa, Weapon(hero, 60f));
        Assert.False(kappa.IsAlive());
        float fell = Time.time;

        Run(60);
        // Sixty frames after the fall, the body still blocks.
        Assert.True(kappa.BodyCollider.enabled);
        Assert.True(RunUntil(() => !kappa.BodyCollider.enabled, 300));
        // The collider turns off between DeadAfterTime and a tenth of a second later, counted from
        // the frame of the killing blow, and the rig body is kinematic by then.
        Assert.InRange(Time.time - fell, kappa.DeadAfterTime, kappa.DeadAfterTime + 0.1f);
        Assert.True(kappa.RigBody.isKinematic);
    }
}
